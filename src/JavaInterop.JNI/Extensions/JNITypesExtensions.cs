/*
 * Turns any JNIResult other than JNI_OK into a JavaVMException whose message carries the result's
 * enum name, for example JNI_ENOMEM.
 */
using System.Runtime.CompilerServices;

using JavaInterop.JNI.Exceptions;
using JavaInterop.JNI.JNITypes;

namespace JavaInterop.JNI.Extensions;

public static class JNITypesExtensions
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void ThrowOnError(
        this JNIResult result
        )
    {
        if (result != JNIResult.JNI_OK)
        {
            throw new JavaVMException($"JavaVM invocation function failed: {result}");
        }
    }
}
