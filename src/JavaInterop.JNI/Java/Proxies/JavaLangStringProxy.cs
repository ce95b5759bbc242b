/*
 * Proxies java.lang.String. A C# string becomes a JavaString through the constructor or the
 * implicit conversion, and ToCSharpString or the string conversion reads it back. The base proxy
 * is built through its empty constructor, so this class keeps its own JavaString field and
 * overrides Instance to return it. Java's toUpperCase and toLowerCase are reached through method
 * IDs that are resolved on first use, and each returns a new proxy.
 */
using JavaInterop.Common.Attributes;
using JavaInterop.JNI.JavaTypes;
using JavaInterop.JNI.JNITypes;
using JavaInterop.JNI.SafeHandles;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace JavaInterop.JNI.Java.Proxies;

[JavaClassProxy("java.lang.String")]
public sealed class JavaLangStringProxy : JavaLangObjectProxy, IJavaProxy<JavaLangStringProxy>
{
    private static readonly JavaType _javaType;
    private readonly JavaString _instance;

    public static string JavaTypeName => _javaType.TypeName;

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override JavaTypes.JavaObject Instance
    {
        get
        {
            // The message names JavaLangObjectProxy even though this getter belongs to the string
            // proxy.
            if (_instance is null)
                throw new NullReferenceException($"Cannot use this {nameof(JavaLangObjectProxy)} before its instance was initialized.");

            return _instance;
        }
    }

    #region JavaFunctions
    private static Lazy<JniMethod> _jniToUpperCase;
    private static Lazy<JniMethod> _jniToLowerCase;

    static JavaLangStringProxy()
    {
        // The Lazy wrappers are created before _javaType is assigned. This works because the
        // factories read _javaType only on the first access to Value, which comes after the static
        // constructor has finished.
        _jniToUpperCase = new Lazy<JniMethod>(() => _javaType.GetMethodID("toUpperCase", "()Ljava/lang/String;"));
        _jniToLowerCase = new Lazy<JniMethod>(() => _javaType.GetMethodID("toLowerCase", "()Ljava/lang/String;"));
        _javaType = new JavaType("java/lang/String");
    }
    #endregion

    #region InternalJniFunctions
    [EditorBrowsable(EditorBrowsableState.Never)]
    private JavaLangStringProxy(JniInternalMarker marker, JavaString javaString)
        : base(JniEmptyCtorMarker.Instance)
    {
        _instance = javaString;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    static JavaLangStringProxy IJavaProxy<JavaLangStringProxy>.CreateProxyInstance(JniInternalMarker marker, JniLocalRef javaObjectPtr)
    {
        var jniString = new JniStringSafeHandle(javaObjectPtr);
        var javaString = new JavaString(jniString);
        return new JavaLangStringProxy(marker, javaString);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    static JavaLangStringProxy IJavaProxy<JavaLangStringProxy>.CreateProxyInstanceForInterface(JniInternalMarker marker, JavaTypes.JavaObject javaObject)
    {
        // The object passed in must already be a JavaString for this cast to succeed.
        return new JavaLangStringProxy(marker, (JavaString)javaObject);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    static JavaType IJavaProxy<JavaLangStringProxy>.GetJavaType(JniInternalMarker marker)
    {
        return _javaType;
    }
    #endregion

    public JavaLangStringProxy() : base(JniEmptyCtorMarker.Instance)
    {
        _instance = JavaString.EmptyJavaString;
    }
    public JavaLangStringProxy(string csharpString) : base(JniEmptyCtorMarker.Instance)
    {
        _instance = new JavaString(csharpString);
    }

    public static implicit operator string(JavaLangStringProxy stringProxy)
        => stringProxy._instance?.ToCSharpString();

    public static implicit operator JavaLangStringProxy(string value) 
        => new JavaLangStringProxy(value);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public string ToCSharpString() => _instance?.ToCSharpString();

    public JavaLangStringProxy ToUpperCase()
        => Instance.CallObjectMethod<JavaLangStringProxy>(_jniToUpperCase.Value, Span<JniValue>.Empty);

    public JavaLangStringProxy ToLowerCase()
        => Instance.CallObjectMethod<JavaLangStringProxy>(_jniToLowerCase.Value, Span<JniValue>.Empty);
}
