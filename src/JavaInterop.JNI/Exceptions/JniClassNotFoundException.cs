/*
 * Exception type for a Java class that cannot be found through JNI, derived from
 * JavaInteropException.
 */
using JavaInterop.Common.Exceptions;

namespace JavaInterop.JNI.Exceptions;

public class JniClassNotFoundException : JavaInteropException
{
    public JniClassNotFoundException() { }

    public JniClassNotFoundException(string message) : base(message) { }

    public JniClassNotFoundException(string message, Exception inner) : base(message, inner) { }
}
