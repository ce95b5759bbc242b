/*
 * Wraps a java.lang.Double object as a .NET double; both are 64-bit IEEE 754 values. Proxies come
 * from a JNI local reference or from an existing JavaObject, and every JNI call uses one shared
 * JavaType for java/lang/Double. The doubleValue and valueOf method IDs are resolved lazily and
 * then reused. Value fetches the number once per proxy and caches it, and ValueOf stores its
 * argument directly so the first read needs no JNI call.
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

[JavaClassProxy("java.lang.Double")]
public sealed class JavaLangDoubleProxy : JavaLangObjectProxy,
    JavaInterop.JNI.Java.IJavaProxy<JavaLangDoubleProxy>
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    static JavaLangDoubleProxy global::JavaInterop.JNI.Java.IJavaProxy<JavaLangDoubleProxy>.
        CreateProxyInstance(JniInternalMarker marker, JniLocalRef javaObjectPtr)
    {
        // The inherited UnsafeCreateInstance turns the raw local reference into a JavaObject
        // before it is wrapped.
        var jo = UnsafeCreateInstance(marker, javaObjectPtr);
        return new(marker, jo);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static JavaLangDoubleProxy
       CreateProxyInstanceForInterface(JniInternalMarker marker, JavaObject javaObject)
    {
        return new JavaLangDoubleProxy(marker, javaObject);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    static JavaInterop.JNI.JavaTypes.JavaType JavaInterop.JNI.Java.IJavaProxy<JavaLangDoubleProxy>.
       GetJavaType(JniInternalMarker marker)
    {
        return _javaType;
    }

    /// <summary>
    /// HasValue separates "never fetched" from any stored double, so 0.0 and NaN are cached like
    /// any other value.
    /// </summary>
    private double? _value;
    public double Value
    {
        get
        {
            if (_value.HasValue is false)
                _value = DoubleValue();
            return _value.Value;
        }
    }

    /// <summary>
    /// Calls doubleValue with no arguments through the lazily resolved method ID. Value then keeps
    /// the result in _value.
    /// </summary>
    [JavaImport(null, false)]
    private double DoubleValue() =>
        Instance.CallDoubleMethod(jnidoubleValue.Value, Span<JniValue>.Empty);

    [JavaImport("valueOf", false)]
    private static JavaLangDoubleProxy ValueOfProxy(double i) =>
        _javaType.CallStaticObjectMethod<JavaLangDoubleProxy>(jnivalueOf_D.Value, new JniValue[] { new JniValue(i) });

    public static JavaLangDoubleProxy ValueOf(double i)
    {
        var ret = ValueOfProxy(i);
        // For example, ValueOf(2.5).Value returns 2.5 from the cache and never calls doubleValue.
        ret._value = i;
        return ret;
    }

    private static readonly Lazy<JniMethod> jnidoubleValue =
        new(() => _javaType.GetMethodID("doubleValue", "()D"));

    private static readonly Lazy<JniStaticMethod> jnivalueOf_D =
        new(() => _javaType.GetStaticMethodID("valueOf", "(D)Ljava/lang/Double;"));

    #region All of the below are the same for all types

    private static readonly JavaType _javaType = new("java/lang/Double");

    public static string JavaTypeName => _javaType.TypeName;

    private readonly JavaObject? _instance;

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override JavaObject Instance =>
        _instance ?? throw new System.NullReferenceException("Cannot use this instance before its instance was initialized.");

    [EditorBrowsable(EditorBrowsableState.Never)]
    private JavaLangDoubleProxy(JniInternalMarker marker, JavaObject javaObject)
        : base(JniEmptyCtorMarker.Instance)
    {
        _instance = javaObject;
    }

    #endregion
}
