/*
 * Three import modes; AnnotatedOnly has value zero and so is the enum's default.
 */
namespace JavaInterop.Common.Attributes;

public enum JavaImportMode
{
    AnnotatedOnly,
    Declared,
    NonStaticOnly,
}
