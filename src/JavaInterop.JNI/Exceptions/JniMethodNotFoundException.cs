/*
 * Exception type for a Java method or constructor that cannot be found through JNI, internal to
 * this assembly.
 */
using JavaInterop.Common.Exceptions;

namespace JavaInterop.JNI.Exceptions;
internal class JniMethodNotFoundException : JavaInteropException
{
    public JniMethodNotFoundException() { }

    public JniMethodNotFoundException(string message) : base(message) { }

    public JniMethodNotFoundException(string message, Exception inner) : base(message, inner) { }
}
