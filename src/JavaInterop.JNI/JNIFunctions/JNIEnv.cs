/*
 * Wraps a native JNI environment pointer and offers helpers that check and handle pending Java
 * exceptions. The `Global` variants call the plain JNI functions and wrap the raw reference that
 * comes back in a safe handle type. `CheckException` relies on `ExceptionOccurredGlobal` to clear
 * the pending exception before it builds the managed error.
 */
using System;
using System.Runtime.CompilerServices;
using JavaInterop.Common.Exceptions;
using JavaInterop.JNI.Java.Proxies;
using JavaInterop.JNI.JNITypes;
using JavaInterop.JNI.JavaTypes;
using JavaInterop.JNI.SafeHandles;

namespace JavaInterop.JNI.JNIFunctions;

public partial class JNIEnv
{

    private const JNIArrayReleaseMode _arrayReleaseMode = JNIArrayReleaseMode.Copy;

    /// <summary>
    /// The pointer is dereferenced at once, so construction needs a non-null native environment.
    /// </summary>
    internal unsafe JNIEnv(JNIEnvNative* native)
    {
        _JNIEnvNative = native;
        functions = *(*native).functions;
    }

    public bool DescribeExceptionIfOccurred()
    {
        // Prints the pending Java exception and then clears it, so later JNI calls can run. The
        // result tells whether one was pending.
        if (ExceptionCheck())
        {
            ExceptionDescribe();
            ExceptionClear();
            return true;
        }
        return false;
    }

    public void CheckException()
    {
        // Turns a pending Java exception into a `JavaInteropException` whose message carries the
        // throwable's Java `toString` text. When no throwable reference comes back, nothing is
        // thrown.
        if (ExceptionCheck())
        {
            var ex = ExceptionOccurredGlobal();
            if(ex != null)
            {
                var javaThrowable = new JavaThrowable(ex);
                var exceptionMessage = javaThrowable.JavaToString();
                throw new JavaInteropException("Java throw an exception: " + exceptionMessage);
            }
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal JniThrowableSafeHandle? ExceptionOccurredGlobal()
    {
        var localRef = ExceptionOccurred();
        // The exception is cleared only when a throwable was actually obtained, so the returned
        // handle is what carries it onward.
        if (!localRef.IsDefault)
        {
            ExceptionClear();
            return new JniThrowableSafeHandle(localRef);
        }
        return null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal JniClassSafeHandle FindClassGlobal(string className)
    {
        return new JniClassSafeHandle(FindClass(className), className);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal JniObjectSafeHandle NewObjectGlobal(JniClassSafeHandle typeOfObject, JniMethod ctor, Span<JniValue> ctorArgs)
    {
        return new JniObjectSafeHandle(NewObject(typeOfObject, ctor, ctorArgs));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal JniStringSafeHandle? NewStringGlobal(string value)
    {
        return new JniStringSafeHandle(NewString(value));
    }

    private static readonly Lazy<JavaType> _javaLangClassType = new(() => new JavaType("java/lang/Class"));
    private static readonly Lazy<JniMethod> _getNameMethodId = new(() => _javaLangClassType.Value.GetMethodID("getName", "()Ljava/lang/String;")!);

}
