/*
 * Internal proxy over a Java Throwable, built from a throwable safe handle, whose JavaToString
 * returns the exception's Java toString text as a C# string.
 */
using JavaInterop.JNI.JavaTypes;
using JavaInterop.JNI.JNITypes;
using JavaInterop.JNI.SafeHandles;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace JavaInterop.JNI.Java.Proxies;

//Should not be exposed to the user. Only to internal JavaInterop.JNI use.
internal class JavaThrowable : JavaProxyBase
{
    private static JavaType _javaType;
    private JavaTypes.JavaObject _instance;

    public static string JavaTypeName => _javaType.TypeName;

    #region JavaFunctions
    private static JniMethod _jniToString;

    static JavaThrowable()
    {
        _javaType = new JavaType("java/lang/Throwable");
    }
    #endregion

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override JavaTypes.JavaObject Instance => _instance;

    #region ProxyInstanceCreation
    internal JavaThrowable(JniThrowableSafeHandle safeHandle)
    {
        _instance = new JavaTypes.JavaObject(safeHandle);
    }
    #endregion

    public string JavaToString()
    {
        // The toString method ID is resolved on the first call and cached in a static field. A
        // default JniMethod value means it has not been looked up yet.
        if (_jniToString.IsDefault)
        {
            _jniToString = _javaType.GetMethodID("toString", "()Ljava/lang/String;");
        }

        // Java returns a String, which is wrapped in a string proxy and then read back as a C#
        // string.
        return Instance.CallObjectMethod<JavaLangStringProxy>(_jniToString, Span<JniValue>.Empty).ToCSharpString();
    }
}
