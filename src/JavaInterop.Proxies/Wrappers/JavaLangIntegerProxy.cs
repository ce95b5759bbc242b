/*
 * Wraps a java.lang.Integer object as a .NET int; both are 32-bit signed, so values map one to
 * one. Proxies are built from a JNI local reference or from an existing JavaObject, and all of
 * them use one shared JavaType for java/lang/Integer. The intValue and valueOf method IDs are
 * resolved lazily on first use. Value calls intValue once per proxy and caches the result, and
 * ValueOf fills that cache with its argument.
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

[JavaClassProxy("java.lang.Integer")]
public sealed class JavaLangIntegerProxy : JavaLangObjectProxy,
    JavaInterop.JNI.Java.IJavaProxy<JavaLangIntegerProxy>
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    static JavaLangIntegerProxy global::JavaInterop.JNI.Java.IJavaProxy<JavaLangIntegerProxy>.
        CreateProxyInstance(JniInternalMarker marker, JniLocalRef javaObjectPtr)
    {
        // UnsafeCreateInstance, which is inherited, converts the local reference into a
        // JavaObject, and the proxy is created with no cached int.
        var jo = UnsafeCreateInstance(marker, javaObjectPtr);
        return new(marker, jo);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static JavaLangIntegerProxy
       CreateProxyInstanceForInterface(JniInternalMarker marker, JavaObject javaObject)
    {
        return new JavaLangIntegerProxy(marker, javaObject);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    static JavaInterop.JNI.JavaTypes.JavaType JavaInterop.JNI.Java.IJavaProxy<JavaLangIntegerProxy>.
       GetJavaType(JniInternalMarker marker)
    {
        return _javaType;
    }

    private int? _value;
    public int Value
    {
        get
        {
            // The check is on the nullable, so a cached 0 is not mistaken for "unknown" and
            // fetched again.
            if (_value.HasValue is false)
                _value = IntValue();
            return _value.Value;
        }
    }

    [JavaImport(null, false)]
    private int IntValue() =>
        Instance.CallIntMethod(jniintValue.Value, Span<JniValue>.Empty);

    [JavaImport("valueOf", false)]
    private static JavaLangIntegerProxy ValueOfProxy(int i) =>
        _javaType.CallStaticObjectMethod<JavaLangIntegerProxy>(jnivalueOf_I.Value, new JniValue[] { new JniValue(i) });

    public static JavaLangIntegerProxy ValueOf(int i)
    {
        var ret = ValueOfProxy(i);
        // For example, ValueOf(42).Value returns 42 from the cache. Only proxies made through
        // CreateProxyInstance or CreateProxyInstanceForInterface call intValue on their first
        // read.
        ret._value = i;
        return ret;
    }

    /// <summary>
    /// "()I" is the JNI descriptor for a method that takes no arguments and returns int. It is
    /// looked up only when Value first needs it.
    /// </summary>
    private static readonly Lazy<JniMethod> jniintValue =
        new(() => _javaType.GetMethodID("intValue", "()I"));

    private static readonly Lazy<JniStaticMethod> jnivalueOf_I =
        new(() => _javaType.GetStaticMethodID("valueOf", "(I)Ljava/lang/Integer;"));

    #region All of the below are the same for all types

    private static readonly JavaType _javaType = new("java/lang/Integer");

    public static string JavaTypeName => _javaType.TypeName;

    private readonly JavaObject? _instance;

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override JavaObject Instance =>
        _instance ?? throw new System.NullReferenceException("Cannot use this instance before its instance was initialized.");

    [EditorBrowsable(EditorBrowsableState.Never)]
    private JavaLangIntegerProxy(JniInternalMarker marker, JavaObject javaObject)
        : base(JniEmptyCtorMarker.Instance)
    {
        _instance = javaObject;
    }

    #endregion
}
