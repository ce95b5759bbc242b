/*
 * Wraps a java.lang.Float object as a .NET float; both are 32-bit IEEE 754 values, so no
 * conversion happens. A proxy comes from a JNI local reference or from an existing JavaObject.
 * Calls go through a single static JavaType whose floatValue and valueOf method IDs are looked up
 * on first use. Value fetches from Java once per proxy and caches the number, while ValueOf caches
 * the float it was given.
 */
using System;
using System.ComponentModel;
using JavaInterop.Common.Attributes;
using JavaInterop.JNI;
using JavaInterop.JNI.JavaTypes;
using JavaInterop.JNI.Java.JavaTypes;
using JavaInterop.JNI.Java.Proxies;
using JavaInterop.JNI.JNITypes;

namespace JavaInterop.Proxies.Wrappers;

[JavaClassProxy("java.lang.Float")]
public sealed class JavaLangFloatProxy : JavaLangObjectProxy,
    JavaInterop.JNI.Java.IJavaProxy<JavaLangFloatProxy>
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    static JavaLangFloatProxy global::JavaInterop.JNI.Java.IJavaProxy<JavaLangFloatProxy>.
        CreateProxyInstance(JniInternalMarker marker, JniLocalRef javaObjectPtr)
    {
        var jo = UnsafeCreateInstance(marker, javaObjectPtr);
        return new(marker, jo);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static JavaLangFloatProxy
       CreateProxyInstanceForInterface(JniInternalMarker marker, JavaObject javaObject)
    {
        return new JavaLangFloatProxy(marker, javaObject);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    static JavaInterop.JNI.JavaTypes.JavaType JavaInterop.JNI.Java.IJavaProxy<JavaLangFloatProxy>.
       GetJavaType(JniInternalMarker marker)
    {
        return _javaType;
    }

    /// <summary>
    /// Null means not yet fetched. Any stored float, including 0f or NaN, is returned without
    /// another JNI call.
    /// </summary>
    private float? _value;
    public float Value
    {
        get
        {
            if (_value.HasValue is false)
                _value = FloatValue();
            return _value.Value;
        }
    }

    [JavaImport(null, false)]
    private float FloatValue() =>
        Instance.CallFloatMethod(jnifloatValue.Value, Span<JniValue>.Empty);

    /// <summary>
    /// Passes the float unchanged in a JniValue to valueOf(float), the overload named by
    /// "(F)Ljava/lang/Float;".
    /// </summary>
    [JavaImport("valueOf", false)]
    private static JavaLangFloatProxy ValueOfProxy(float i) =>
        _javaType.CallStaticObjectMethod<JavaLangFloatProxy>(jnivalueOf_F.Value, new JniValue[] { new JniValue(i) });

    public static JavaLangFloatProxy ValueOf(float i)
    {
        var ret = ValueOfProxy(i);
        // With this seed, ValueOf(1.5f).Value returns 1.5f directly from the cache.
        ret._value = i;
        return ret;
    }

    private static readonly Lazy<JniMethod> jnifloatValue =
        new(() => _javaType.GetMethodID("floatValue", "()F"));

    private static readonly Lazy<JniStaticMethod> jnivalueOf_F =
        new(() => _javaType.GetStaticMethodID("valueOf", "(F)Ljava/lang/Float;"));

    #region All of the below are the same for all types

    /// <summary>
    /// This one descriptor is shared by all instances. GetJavaType and both lazy method lookups
    /// read it.
    /// </summary>
    private static readonly JavaType _javaType = new("java/lang/Float");

    public static string JavaTypeName => _javaType.TypeName;

    private readonly JavaObject? _instance;

    /// <summary>
    /// Throws a NullReferenceException when the proxy holds no JavaObject. FloatValue depends on
    /// it.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override JavaObject Instance =>
        _instance ?? throw new System.NullReferenceException("Cannot use this instance before its instance was initialized.");

    [EditorBrowsable(EditorBrowsableState.Never)]
    private JavaLangFloatProxy(JniInternalMarker marker, JavaObject javaObject)
        : base(JniEmptyCtorMarker.Instance)
    {
        _instance = javaObject;
    }

    #endregion
}
