/*
 * Exception type with the usual constructors: none, a message, or a message plus an inner
 * exception, each passed to the base.
 */
namespace JavaInterop.Common.Exceptions;

public class JavaInteropException : Exception
{
    public JavaInteropException()
    {
    }

    public JavaInteropException(string message)
        : base(message)
    {
    }

    public JavaInteropException(string message, Exception inner)
        : base(message, inner)
    {
    }
}
