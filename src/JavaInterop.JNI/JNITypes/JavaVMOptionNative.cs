using System.Runtime.CompilerServices;

namespace JavaInterop.JNI.JNITypes;

// https://docs.oracle.com/en/java/javase/11/docs/specs/jni/invocation.html#jni_createjavavm
// Using namespace: JNI Invocation API
[NativeCppClass]
internal struct JavaVMOptionNative
{
    /// <summary>
    /// Points to a null-terminated native string that must stay valid for the whole JVM creation
    /// call.
    /// </summary>
    public nint optionString; //string, can not use IntPtr here because the unsafe class, [MarshalAs(UnmanagedType.LPStr)]
    public nint extraInfo; //IntPtr - this needs to be void* but can not use pointer inside of generic type,
}
