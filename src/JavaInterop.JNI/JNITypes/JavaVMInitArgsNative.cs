using System.Runtime.CompilerServices;

namespace JavaInterop.JNI.JNITypes;

// https://docs.oracle.com/en/java/javase/11/docs/specs/jni/invocation.html#jni_createjavavm
// JavaVMInitArgsNative will be passed to native JNI_CreateJavaVM method
// version must denote at least JNI_VERSION_1_2
[NativeCppClass]
internal unsafe struct JavaVMInitArgsNative
{
    public int version;
    /// <summary>
    /// Must equal the number of entries options points to; field order must stay as is for native
    /// layout.
    /// </summary>
    public int nOptions;
    public JavaVMOptionNative* options;
    public byte ignoreUnrecognized;
}
