/*
 * Byte-sized JNI boolean, where JNI_FALSE is 0 and JNI_TRUE is 1.
 */
namespace JavaInterop.JNI.JNITypes;

internal enum JNIBool : byte
{
    JNI_FALSE,
    JNI_TRUE
}
