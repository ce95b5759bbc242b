/*
 * Wraps a java.lang.Character object as a .NET char. Both languages use a 16-bit UTF-16 code unit
 * for char, so values cross JNI without conversion. A proxy is built from a JNI local reference or
 * from an existing JavaObject. All proxies share one static JavaType whose charValue and valueOf
 * method IDs are resolved lazily on first use. Value asks Java once and caches the answer, and
 * ValueOf caches its own argument.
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

[JavaClassProxy("java.lang.Character")]
public sealed class JavaLangCharacterProxy : JavaLangObjectProxy,
    JavaInterop.JNI.Java.IJavaProxy<JavaLangCharacterProxy>
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    static JavaLangCharacterProxy global::JavaInterop.JNI.Java.IJavaProxy<JavaLangCharacterProxy>.
        CreateProxyInstance(JniInternalMarker marker, JniLocalRef javaObjectPtr)
    {
        var jo = UnsafeCreateInstance(marker, javaObjectPtr);
        return new(marker, jo);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static JavaLangCharacterProxy
       CreateProxyInstanceForInterface(JniInternalMarker marker, JavaObject javaObject)
    {
        return new JavaLangCharacterProxy(marker, javaObject);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    static JavaInterop.JNI.JavaTypes.JavaType JavaInterop.JNI.Java.IJavaProxy<JavaLangCharacterProxy>.
       GetJavaType(JniInternalMarker marker)
    {
        return _javaType;
    }

    private char? _value;
    public char Value
    {
        get
        {
            // The check is on the nullable rather than the char, so a cached '\0' still counts as
            // known and is not fetched again.
            if (_value.HasValue is false)
                _value = CharValue();
            return _value.Value;
        }
    }

    [JavaImport(null, false)]
    private char CharValue() =>
        Instance.CallCharMethod(jnicharValue.Value, Span<JniValue>.Empty);

    [JavaImport("valueOf", false)]
    private static JavaLangCharacterProxy ValueOfProxy(char i) =>
        _javaType.CallStaticObjectMethod<JavaLangCharacterProxy>(jnivalueOf_C.Value, new JniValue[] { new JniValue(i) });

    public static JavaLangCharacterProxy ValueOf(char i)
    {
        var ret = ValueOfProxy(i);
        // Seeding the cache means ValueOf('A').Value returns 'A' without calling charValue.
        ret._value = i;
        return ret;
    }

    private static readonly Lazy<JniMethod> jnicharValue =
        new(() => _javaType.GetMethodID("charValue", "()C"));

    /// <summary>
    /// The descriptor "(C)Ljava/lang/Character;" picks the valueOf overload that takes a char and
    /// returns a Character.
    /// </summary>
    private static readonly Lazy<JniStaticMethod> jnivalueOf_C =
        new(() => _javaType.GetStaticMethodID("valueOf", "(C)Ljava/lang/Character;"));

    #region All of the below are the same for all types

    private static readonly JavaType _javaType = new("java/lang/Character");

    public static string JavaTypeName => _javaType.TypeName;

    private readonly JavaObject? _instance;

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override JavaObject Instance =>
        _instance ?? throw new System.NullReferenceException("Cannot use this instance before its instance was initialized.");

    /// <summary>
    /// The Java object passed here is kept in _instance and is read from then on only through
    /// Instance.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    private JavaLangCharacterProxy(JniInternalMarker marker, JavaObject javaObject)
        : base(JniEmptyCtorMarker.Instance)
    {
        _instance = javaObject;
    }

    #endregion
}
