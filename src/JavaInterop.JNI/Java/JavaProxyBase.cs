/*
 * Base class for C# proxies that wrap a Java object: each subclass supplies the wrapped JavaObject
 * through Instance, ProxyToJniValue turns it into a JNI argument, and Dispose releases it at most
 * once.
 */
using JavaInterop.JNI.JNITypes;
using System;
using System.ComponentModel;

namespace JavaInterop.JNI.Java;

public abstract class JavaProxyBase : IDisposable, IJavaType
{
    protected bool _disposed;

    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract JavaTypes.JavaObject Instance { get; }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static JniValue ProxyToJniValue<TProxy>(TProxy proxy) where TProxy : IJavaType
    {
        // The first Instance is the proxy's JavaObject and the second is the handle inside it,
        // which is converted to a JniValue for JNI calls.
        return proxy.Instance.Instance.AsJniValue();
    }

    public void Dispose()
    {
        Dispose(true);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (_disposed)
            return;

        if (disposing)
        {
            Instance.Dispose();
        }

        _disposed = true;
    }
}
