/*
 * Exception type for a Java field that cannot be found through JNI, internal to this assembly.
 */
using JavaInterop.Common.Exceptions;

namespace JavaInterop.JNI.Exceptions;
internal class JniFieldNotFoundException : JavaInteropException
{
    public JniFieldNotFoundException() { }

    public JniFieldNotFoundException(string message) : base(message) { }

    public JniFieldNotFoundException(string message, Exception inner) : base(message, inner) { }
}
