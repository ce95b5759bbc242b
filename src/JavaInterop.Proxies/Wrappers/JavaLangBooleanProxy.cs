/*
 * Wraps a Java java.lang.Boolean object so .NET code can read it as a bool or create one from a
 * bool. A proxy is built from a JNI local reference or from an existing JavaObject. Every call
 * goes through one shared JavaType for java/lang/Boolean, whose method IDs are looked up once, on
 * first use. The boolean is fetched from Java at most once per proxy and then cached, and ValueOf
 * fills that cache itself.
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

[JavaClassProxy("java.lang.Boolean")]
public sealed class JavaLangBooleanProxy : JavaLangObjectProxy,
    JavaInterop.JNI.Java.IJavaProxy<JavaLangBooleanProxy>
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    static JavaLangBooleanProxy global::JavaInterop.JNI.Java.IJavaProxy<JavaLangBooleanProxy>.
        CreateProxyInstance(JniInternalMarker marker, JniLocalRef javaObjectPtr)
    {
        // The inherited UnsafeCreateInstance turns the local reference into a JavaObject, and the
        // new proxy starts with nothing cached.
        var jo = UnsafeCreateInstance(marker, javaObjectPtr);
        return new(marker, jo);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static JavaLangBooleanProxy
       CreateProxyInstanceForInterface(JniInternalMarker marker, JavaObject javaObject)
    {
        return new JavaLangBooleanProxy(marker, javaObject);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    static JavaInterop.JNI.JavaTypes.JavaType JavaInterop.JNI.Java.IJavaProxy<JavaLangBooleanProxy>.
       GetJavaType(JniInternalMarker marker)
    {
        return _javaType;
    }

    /// <summary>
    /// Nullable so that "not yet fetched" differs from a cached false. It is set by the first Value
    /// read or by ValueOf.
    /// </summary>
    private bool? _value;
    public bool Value
    {
        get
        {
            if (_value.HasValue is false)
                _value = BoolValue();
            return _value.Value;
        }
    }

    [JavaImport("booleanValue", false)]
    private bool BoolValue() =>
        Instance.CallBooleanMethod(jnibooleanValue.Value, Span<JniValue>.Empty);

    [JavaImport("valueOf", false)]
    private static JavaLangBooleanProxy ValueOfProxy(bool i) =>
        _javaType.CallStaticObjectMethod<JavaLangBooleanProxy>(jnivalueOf_Z.Value, new JniValue[] { new JniValue(i) });

    public static JavaLangBooleanProxy ValueOf(bool i)
    {
        var ret = ValueOfProxy(i);
        // Seeding the cache means ValueOf(false).Value returns false without another call into
        // Java.
        ret._value = i;
        return ret;
    }

    /// <summary>
    /// The lambda reads _javaType only on first use, after every static initializer has run, so
    /// declaring _javaType lower down does no harm. "()Z" is the JNI descriptor for a method that
    /// takes no arguments and returns boolean.
    /// </summary>
    private static readonly Lazy<JniMethod> jnibooleanValue =
        new(() => _javaType.GetMethodID("booleanValue", "()Z"));

    private static readonly Lazy<JniStaticMethod> jnivalueOf_Z =
        new(() => _javaType.GetStaticMethodID("valueOf", "(Z)Ljava/lang/Boolean;"));

    #region All of the below are the same for all types

    private static readonly JavaType _javaType = new("java/lang/Boolean");

    public static string JavaTypeName => _javaType.TypeName;

    private readonly JavaObject? _instance;

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override JavaObject Instance =>
        _instance ?? throw new System.NullReferenceException("Cannot use this instance before its instance was initialized.");

    [EditorBrowsable(EditorBrowsableState.Never)]
    private JavaLangBooleanProxy(JniInternalMarker marker, JavaObject javaObject)
        : base(JniEmptyCtorMarker.Instance)
    {
        _instance = javaObject;
    }

    #endregion
}
