/*
 * Exception raised when a JavaVM invocation function reports a result other than JNI_OK.
 */
using JavaInterop.Common.Exceptions;

namespace JavaInterop.JNI.Exceptions;

public class JavaVMException : JavaInteropException
{
    public JavaVMException() { }

    public JavaVMException(string message) : base(message) { }

    public JavaVMException(string message, Exception inner) : base(message, inner) { }
}
