/*
 * Carries no data, so only its presence on a method matters.
 */
namespace JavaInterop.Common.Attributes;

[AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
public class JavaImportCtorAttribute : Attribute
{
}
