/*
 * Tags an interface, once and not inherited, with an optional Java type name and an import mode,
 * both read-only after construction.
 */
namespace JavaInterop.Common.Attributes;

[AttributeUsage(AttributeTargets.Interface, AllowMultiple = false, Inherited = false)]
public class JavaInterfaceProxyAttribute : Attribute
{
    public string? JavaTypeName { get; }
    public JavaImportMode JavaImportMode { get; }

    /// <summary>
    /// With no arguments the name stays null and the mode is AnnotatedOnly.
    /// </summary>
    public JavaInterfaceProxyAttribute(string? javaTypeFullName = null, JavaImportMode javaImportMode  = JavaImportMode.AnnotatedOnly)
    {
        JavaTypeName = javaTypeFullName;
        this.JavaImportMode = javaImportMode;
    }
}
