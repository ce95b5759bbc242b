/*
 * Why a type fails the supported-type check of a signature.
 */
namespace JavaInterop.SourceGenerator.Common.Enums;

public enum UnsupportedTypeReason
{
    UnsupportedType,
    LacksAnnotation,
}
