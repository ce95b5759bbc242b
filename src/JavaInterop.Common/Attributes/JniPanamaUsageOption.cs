/*
 * Lists the two ways of reaching Java code that can be chosen: JNI or Panama.
 */
namespace JavaInterop.Common.Attributes;

public enum JniPanamaUsageOption
{
    Jni,
    Panama,
}
