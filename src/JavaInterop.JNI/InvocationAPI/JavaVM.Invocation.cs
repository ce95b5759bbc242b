/*
 * Holds the JavaVM pointer and its invocation function table, and uses them to bind the calling
 * thread to the JVM as a normal or daemon thread, which yields a JNIEnv for that thread. The same
 * table also unbinds the thread. The table mirrors the native layout slot by slot, so its order
 * must not change. Detaching only goes through while _created is set.
 */
using JavaInterop.JNI.Extensions;
using JavaInterop.JNI.JNIFunctions;

namespace JavaInterop.JNI.InvocationAPI;

// Invocation half of JavaVM: the JavaVM* handed out by JNI_CreateJavaVM and its function table
// (JNIInvokeInterface_ in jni.h), used to attach and detach threads.
public static partial class JavaVM
{
    private static unsafe JavaVMNative* _javaVMnative;
    private static JNIInvokeInterface_ _invocationFunctions;

    internal enum JNIVersion
    {
        JNI_VERSION_1_8 = 0x00010008,
    }

    internal unsafe struct JavaVMNative
    {
        public JNIInvokeInterface_* functions;
    }

    internal unsafe struct JNIInvokeInterface_
    {
        public nint reserved0;
        public nint reserved1;
        public nint reserved2;
        public delegate* unmanaged<JavaVMNative*, JNITypes.JNIResult> DestroyJavaVM;
        public delegate* unmanaged<JavaVMNative*, JNIEnv.JNIEnvNative**, nint, JNITypes.JNIResult> AttachCurrentThread;
        public delegate* unmanaged<JavaVMNative*, JNITypes.JNIResult> DetachCurrentThread;
        public delegate* unmanaged<JavaVMNative*, JNIEnv.JNIEnvNative**, int, JNITypes.JNIResult> GetEnv;
        public delegate* unmanaged<JavaVMNative*, JNIEnv.JNIEnvNative**, nint, JNITypes.JNIResult> AttachCurrentThreadAsDaemon;
    }

    private static unsafe JNIEnv AttachCurrentThread()
    {
        JNIEnv.JNIEnvNative* jniEnvNative;
        // Passing 0 gives JNI no attach arguments, so the thread gets default settings. The
        // JNIResult goes through ThrowOnError before any JNIEnv is built.
        _invocationFunctions.AttachCurrentThread(_javaVMnative, &jniEnvNative, 0).ThrowOnError();
        return new JNIEnv(jniEnvNative);
    }

    /// <summary>
    /// A daemon thread does not hold the JVM open at shutdown.
    /// </summary>
    private static unsafe JNIEnv AttachCurrentThreadAsDaemon()
    {
        JNIEnv.JNIEnvNative* jniEnvNative;
        _invocationFunctions.AttachCurrentThreadAsDaemon(_javaVMnative, &jniEnvNative, 0).ThrowOnError();
        return new JNIEnv(jniEnvNative);
    }

    private static unsafe void DetachCurrentThread()
    {
        if (_created)
        {
            _invocationFunctions.DetachCurrentThread(_javaVMnative);
        }
    }
}
