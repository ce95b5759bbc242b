/*
 * Holds a Java string as a safe handle together with its length and a managed copy that is filled
 * lazily. Strings built from C# text keep that text, so ToCSharpString never calls into Java for
 * them. Strings wrapping an existing handle read their length at construction and convert the text
 * on first request. The static helpers turn a C# string into a JniValue carrying either a local
 * reference or a global one that the caller then owns.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using JavaInterop.JNI.SafeHandles;
using JavaInterop.JNI.Extensions;
using JavaInterop.JNI.Java.JavaTypes;

namespace JavaInterop.JNI.JavaTypes;

public class JavaString : JavaObject
{
    internal readonly int Length;
    /// <summary>
    /// Lazy defers the Java call that builds the shared empty string until its first use.
    /// </summary>
    private static Lazy<JavaString> _emptyJavaString = new(() => new JavaString(""));
    public static JavaString EmptyJavaString => _emptyJavaString.Value;
    JniStringSafeHandle _instance;
    string _csharpString;

    public JavaString(string value)
    {
        _instance = _env.NewStringGlobal(value);
        _csharpString = value;
        Length = value.Length;
    }

    internal JavaString(JniStringSafeHandle safeHandle)
    {
        _instance = safeHandle;
        Length = _env.GetStringLength(safeHandle);
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static JNITypes.JniValue StringToJniValueLocal(string managedString)
    {
        JNITypes.JniStringLocalRef jniStringLocalRef = _env.NewString(managedString);
        return new JNITypes.JniValue(jniStringLocalRef);
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static JNITypes.JniValue StringToJniValueGlobal(string managedString)
    {
        JniStringSafeHandle jniStringSafeHandle = _env.NewStringGlobal(managedString);
        // the global reference goes to the caller with the value: the safe handle must not delete it when finalized
        jniStringSafeHandle.SetHandleAsInvalid();
        return new JNITypes.JniValue((long)jniStringSafeHandle.DangerousGetHandle());
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public string ToCSharpString()
    {
        // Length was read at construction, so the conversion needs no second length query; the
        // result is cached for later calls.
        if (_csharpString == null)
        {
            _csharpString = _env.GetStringFromJniStringHandle(_instance, Length);
        }
        return _csharpString;
    }

    internal override JniObjectSafeHandle Instance => _instance;
}
