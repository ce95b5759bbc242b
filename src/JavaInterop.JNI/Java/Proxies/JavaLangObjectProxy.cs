/*
 * Proxies java.lang.Object. The static constructor resolves the Java class and its no-argument
 * constructor once for all instances. A proxy is built in one of three ways: from a raw local
 * reference wrapped in a safe handle, from an existing JavaObject, or by running the Java
 * constructor through AllocateNewJavaLangObject. Subclasses use the protected empty constructor,
 * leave the base _instance null and override Instance with their own field.
 */
using JavaInterop.Common.Attributes;
using JavaInterop.JNI.JavaTypes;
using JavaInterop.JNI.JNITypes;
using JavaInterop.JNI.SafeHandles;
using System;
using System.ComponentModel;

namespace JavaInterop.JNI.Java.Proxies;

[JavaClassProxy("java.lang.Object")]
public class JavaLangObjectProxy : JavaProxyBase, IJavaProxy<JavaLangObjectProxy>
{
    /// <summary>
    /// Shared by every instance and also returned as the proxy's Java type through the IJavaProxy
    /// interface.
    /// </summary>
    private static readonly JavaType _javaType;
    private readonly JavaTypes.JavaObject _instance;
    /// <summary>
    /// Method ID of the Java constructor, named "&lt;init&gt;" with signature "()V" for no
    /// arguments. It is resolved after _javaType because the lookup needs the class handle.
    /// </summary>
    private static JniMethod _jni_ctor;

    public static string JavaTypeName => _javaType.TypeName;

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override JavaTypes.JavaObject Instance
    {
        get
        {
            // _instance is null when a subclass was built through the protected empty constructor
            // and did not override Instance, so misuse fails here rather than inside a JNI call.
            if (_instance is null)
                throw new NullReferenceException($"Cannot use this {nameof(JavaLangObjectProxy)} before its instance was initialized.");

            return _instance;
        }
    }

    static JavaLangObjectProxy()
    {
        _javaType = new JavaType("java/lang/Object");
        _jni_ctor = _javaType.GetMethodID("<init>", "()V");
    }

    #region InternalJniFunctions

    [EditorBrowsable(EditorBrowsableState.Never)]
    private JavaLangObjectProxy(JniInternalMarker marker, JavaTypes.JavaObject javaObject)
    {
        _instance = javaObject;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    protected JavaLangObjectProxy(JniEmptyCtorMarker marker) { }

    [EditorBrowsable(EditorBrowsableState.Never)]
    protected static JavaTypes.JavaObject UnsafeCreateInstance(JniInternalMarker marker, JniLocalRef javaObjectPtr)
    {
        // The raw local reference is wrapped in a safe handle before the JavaObject is built
        // around it.
        var jniObject = new JniObjectSafeHandle(javaObjectPtr);
        return new JavaTypes.JavaObject(jniObject);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    static JavaLangObjectProxy IJavaProxy<JavaLangObjectProxy>.CreateProxyInstance(JniInternalMarker marker, JniLocalRef javaObjectPtr)
    {
        var javaObject = UnsafeCreateInstance(marker, javaObjectPtr);
        return new JavaLangObjectProxy(marker, javaObject);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static JavaLangObjectProxy CreateProxyInstanceForInterface(JniInternalMarker marker, JavaTypes.JavaObject javaObject)
    {
        return new JavaLangObjectProxy(marker, javaObject);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    static JavaType IJavaProxy<JavaLangObjectProxy>.GetJavaType(JniInternalMarker marker)
    {
        return _javaType;
    }

    #endregion

    #region StaticFunctions

    public static JavaLangObjectProxy AllocateNewJavaLangObject()
    {
        // The argument span is empty because _jni_ctor is the no-argument constructor.
        var javaObject = new JavaTypes.JavaObject(_javaType, _jni_ctor, Span<JniValue>.Empty);
        return new JavaLangObjectProxy(JniInternalMarker.Instance, javaObject);
    }
    #endregion

    #region Java Global Object Functions

    public bool IsSameJavaObject(JavaLangObjectProxy other)
    {
        // Compares the Java identity of the two wrapped objects, not the C# proxies. other must be
        // initialized, otherwise its Instance getter throws.
        return Instance.IsSameObject(other.Instance);
    }

    public bool IsNull()
    {
        return Instance.IsNull();
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public string GetJavaTypeName()
    {
        return Instance.GetJavaType().TypeName;
    }

    #endregion
}
