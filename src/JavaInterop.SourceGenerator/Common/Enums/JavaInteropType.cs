namespace JavaInterop.SourceGenerator.Common.Enums;

/// <summary>
/// Kind of a parameter or return type of a Java import method, as the code writers treat it.
/// </summary>
public enum JavaInteropType
{
    /// <summary>
    /// Void is valid only as a return type. The overload name encoder throws for it.
    /// </summary>
    Void,
    Bool,
    Char,
    SignedByte,
    Short,
    Int,
    Long,
    Float,
    Double,
    SystemString,
    StringProxy,
    ObjectProxy,
    Class,
    Interface,
    Enum,
    PrimitiveTypeArrayProxy,
    ObjectArrayProxy,
    Datetime,
    Decimal,
    Guid,
    IntPtr,
    UIntPtr,
    Nullable_T,
}
