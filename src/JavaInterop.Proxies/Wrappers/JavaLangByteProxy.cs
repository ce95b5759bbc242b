/*
 * Wraps a java.lang.Byte object as a .NET sbyte. Java's byte is signed, from -128 to 127, which
 * matches sbyte. Proxies are made from a JNI local reference or from an existing JavaObject, and
 * all of them share one static JavaType whose byteValue and valueOf method IDs are looked up
 * lazily. Value calls byteValue once per proxy and caches the result, while ValueOf stores its own
 * argument in the cache so no call back into Java is needed.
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

[JavaClassProxy("java.lang.Byte")]
public sealed class JavaLangByteProxy : JavaLangObjectProxy,
    JavaInterop.JNI.Java.IJavaProxy<JavaLangByteProxy>
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    static JavaLangByteProxy global::JavaInterop.JNI.Java.IJavaProxy<JavaLangByteProxy>.
        CreateProxyInstance(JniInternalMarker marker, JniLocalRef javaObjectPtr)
    {
        var jo = UnsafeCreateInstance(marker, javaObjectPtr);
        return new(marker, jo);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static JavaLangByteProxy
       CreateProxyInstanceForInterface(JniInternalMarker marker, JavaObject javaObject)
    {
        return new JavaLangByteProxy(marker, javaObject);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    static JavaInterop.JNI.JavaTypes.JavaType JavaInterop.JNI.Java.IJavaProxy<JavaLangByteProxy>.
       GetJavaType(JniInternalMarker marker)
    {
        return _javaType;
    }

    private sbyte? _value;
    public sbyte Value
    {
        get
        {
            // The check is on the nullable, so once any sbyte is stored, 0 included, it counts as
            // cached. Only a null _value triggers the JNI call.
            if (_value.HasValue is false)
                _value = ByteValue();
            return _value.Value;
        }
    }

    [JavaImport(null, false)]
    private sbyte ByteValue() =>
        Instance.CallByteMethod(jnibyteValue.Value, Span<JniValue>.Empty);

    /// <summary>
    /// The argument is widened to short for the JniValue. Widening keeps the sign, so -1 stays -1
    /// and does not become 255.
    /// </summary>
    [JavaImport("valueOf", false)]
    private static JavaLangByteProxy ValueOfProxy(sbyte i) =>
        _javaType.CallStaticObjectMethod<JavaLangByteProxy>(jnivalueOf_B.Value, new JniValue[] { new JniValue((short)i) });

    public static JavaLangByteProxy ValueOf(sbyte i)
    {
        var ret = ValueOfProxy(i);
        ret._value = i;
        return ret;
    }

    private static readonly Lazy<JniMethod> jnibyteValue =
        new(() => _javaType.GetMethodID("byteValue", "()B"));

    private static readonly Lazy<JniStaticMethod> jnivalueOf_B =
        new(() => _javaType.GetStaticMethodID("valueOf", "(B)Ljava/lang/Byte;"));

    #region All of the below are the same for all types

    private static readonly JavaType _javaType = new("java/lang/Byte");

    public static string JavaTypeName => _javaType.TypeName;

    private readonly JavaObject? _instance;

    /// <summary>
    /// Every JNI call above goes through this property, so a proxy that holds no JavaObject fails
    /// with a NullReferenceException on first use.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override JavaObject Instance =>
        _instance ?? throw new System.NullReferenceException("Cannot use this instance before its instance was initialized.");

    [EditorBrowsable(EditorBrowsableState.Never)]
    private JavaLangByteProxy(JniInternalMarker marker, JavaObject javaObject)
        : base(JniEmptyCtorMarker.Instance)
    {
        _instance = javaObject;
    }

    #endregion
}
