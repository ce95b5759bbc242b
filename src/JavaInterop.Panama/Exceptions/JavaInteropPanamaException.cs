/*
 * Exception type for failures in the Panama interop layer; each constructor passes its arguments
 * to the common base exception.
 */
using System;
using JavaInterop.Common.Exceptions;

namespace JavaInterop.Panama.Exceptions;
public class JavaInteropPanamaException : JavaInteropException
{
    public JavaInteropPanamaException() { }

    public JavaInteropPanamaException(string message) : base(message) { }

    public JavaInteropPanamaException(string message, Exception inner) : base(message, inner) { }
}
