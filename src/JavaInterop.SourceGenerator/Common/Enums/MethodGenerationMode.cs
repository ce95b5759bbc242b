namespace JavaInterop.SourceGenerator.Common.Enums;

/// <summary>
/// Which technology the generated body of a Java import method calls Java with.
/// </summary>
public enum MethodGenerationMode
{
    JniOnly,
    PanamaOnly,
    PanamaAndJni,
}
