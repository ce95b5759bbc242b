using System.ComponentModel;
using JavaInterop.JNI.JNITypes;
using JavaInterop.JNI.SafeHandles;

namespace JavaInterop.JNI.Java;

/// <summary>
/// Wraps a Java object returned as an interface proxy in the proxy that the interface registers for the object's runtime Java class.
/// Called by generated interface proxies.
/// </summary>
[EditorBrowsable(EditorBrowsableState.Never)]
public static class InterfaceProxyFactory
{
    /// <summary>
    /// Wraps the raw local reference in a JniObjectSafeHandle, then resolves the proxy in the same
    /// way as the JavaObject overload.
    /// </summary>
    public static TInterface InvokeCreateInterfaceProxy<TInterface>(JniInternalMarker marker, JniLocalRef javaObjectPtr)
        where TInterface : IJavaInterface<TInterface>
        => InvokeCreateInterfaceProxy<TInterface>(marker, new JavaTypes.JavaObject(new JniObjectSafeHandle(javaObjectPtr)));

    public static TInterface InvokeCreateInterfaceProxy<TInterface>(JniInternalMarker marker, JavaTypes.JavaObject javaObject)
        where TInterface : IJavaInterface<TInterface>
    {
        // Only TypeName is read, and the type object is disposed once the proxy has been created.
        using var runtimeType = javaObject.GetJavaType();
        // The proxy is chosen from the object's runtime Java class name, not from TInterface. The
        // cast throws InvalidCastException if the registered creator returns something that is not
        // a TInterface.
        return (TInterface)TInterface.GetProxyTypeRecord(runtimeType.TypeName).Creator(marker, javaObject);
    }
}
