/*
 * Wraps a Java class handle and forwards class-level JNI operations to the environment of the
 * calling thread. The class is either found by its slash-separated name or adopted from an
 * existing handle. From it, callers resolve method and field IDs, construct objects, call static
 * methods, and read or write static fields, with every call passing TypeHandle as the class.
 * Dispose releases the class handle once.
 */
using JavaInterop.JNI.JNITypes;
using JavaInterop.JNI.SafeHandles;
using System;
using System.Runtime.CompilerServices;

namespace JavaInterop.JNI.JavaTypes;

public class JavaType : IDisposable
{
    private bool _disposed;

    /// <summary>
    /// The environment is read again on every use because a JNIEnv is valid only on its own thread,
    /// and each call must use the one belonging to the calling thread.
    /// </summary>
    private static JNIFunctions.JNIEnv _env => InvocationAPI.JavaVM.CurrentThreadJniEnv;

    /// <summary>
    /// Assigned only in the constructors. Every forwarding method reads it and Dispose releases it.
    /// </summary>
    internal JniClassSafeHandle TypeHandle { get; private set; }

    public string TypeName => TypeHandle.TypeName;

    /// <summary>
    /// typeName uses the JNI slash form, such as "java/lang/String", not the dotted Java name.
    /// </summary>
    public JavaType(string typeName)
    {
        TypeHandle = _env.FindClassGlobal(typeName);
    }

    internal JavaType(JniClassSafeHandle typeHandle)
    {
        // The handle is adopted, not copied, so disposing this JavaType disposes the caller's
        // handle object as well.
        TypeHandle = typeHandle;
    }

    public Java.JavaTypes.JavaObject InvokeCtor(JniMethod javaCtor, Span<JniValue> javaCtorArgs)
    {
        // javaCtor must be an "<init>" method ID from GetMethodID on this same type, and
        // javaCtorArgs must match that constructor's signature.
        var newObject = _env.NewObjectGlobal(TypeHandle, javaCtor, javaCtorArgs);
        return new Java.JavaTypes.JavaObject(newObject);
    }

    /// <summary>
    /// WARNING!!! INTERNAL ONLY!! DO NOT USE ANYWHERE THAT CAN BE ACCESSED PUBLICLY!!!
    /// </summary>
    internal static string GetJavaTypeName(JniClassSafeHandle jniClassSafeHandle)
    {
        return _env.GetObjectJavaTypeName(jniClassSafeHandle);
    }

    public void Dispose()
    {
        Dispose(disposing: true);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (_disposed)
            return;

        if (disposing)
        {
            TypeHandle.Dispose();
        }

        _disposed = true;
    }

    public bool IsAssignableFrom(JavaType subClass)
    {
        // The arguments go to JNI in subclass-then-superclass order, which asks whether subClass
        // can be assigned to this type. For example, a java/lang/Object type given
        // java/lang/String returns true.
        return _env.IsAssignableFrom(subClass.TypeHandle, TypeHandle);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public JniMethod GetMethodID(string name, string sig) => _env.GetMethodID(TypeHandle, name, sig);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public JniStaticMethod GetStaticMethodID(string name, string sig) => _env.GetStaticMethodID(TypeHandle, name, sig);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public JniField GetFieldId(string name, string sig) => _env.GetFieldID(TypeHandle, name, sig);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public JniStaticField GetStaticFieldId(string name, string sig) => _env.GetStaticFieldID(TypeHandle, name, sig);

    #region GetStaticInvokeMethods
    /// <summary>
    /// Each CallStatic method passes TypeHandle as the class. The method ID must come from
    /// GetStaticMethodID on this type, and its return type must match the method called, such as
    /// "J" for long here.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public long CallStaticLongMethod(JniStaticMethod method, Span<JniValue> args) => _env.CallStaticLongMethod(TypeHandle, method, args);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void CallStaticVoidMethod(JniStaticMethod method, Span<JniValue> args) => _env.CallStaticVoidMethod(TypeHandle, method, args);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public int CallStaticIntMethod(JniStaticMethod method, Span<JniValue> args) => _env.CallStaticIntMethod(TypeHandle, method, args);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public double CallStaticDoubleMethod(JniStaticMethod method, Span<JniValue> args) => _env.CallStaticDoubleMethod(TypeHandle, method, args);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public float CallStaticFloatMethod(JniStaticMethod method, Span<JniValue> args) => _env.CallStaticFloatMethod(TypeHandle, method, args);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool CallStaticBooleanMethod(JniStaticMethod method, Span<JniValue> args) => _env.CallStaticBooleanMethod(TypeHandle, method, args);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public short CallStaticShortMethod(JniStaticMethod method, Span<JniValue> args) => _env.CallStaticShortMethod(TypeHandle, method, args);

    /// <summary>
    /// Java byte is signed, which is why the result is sbyte. Java char is a 16-bit UTF-16 unit,
    /// the same size as C# char.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public sbyte CallStaticByteMethod(JniStaticMethod method, Span<JniValue> args) => _env.CallStaticByteMethod(TypeHandle, method, args);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public char CallStaticCharMethod(JniStaticMethod method, Span<JniValue> args) => _env.CallStaticCharMethod(TypeHandle, method, args);

    /// <summary>
    /// TProxy selects the proxy type that the returned Java object reference is wrapped in.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public TProxy CallStaticObjectMethod<TProxy>(JniStaticMethod method, Span<JniValue> args)
        where TProxy : Java.IJavaProxy<TProxy>
        => _env.CallStaticObjectMethod<TProxy>(TypeHandle, method, args);

    #endregion

    #region GetStaticFieldMethods
    /// <summary>
    /// Each getter needs a field ID from GetStaticFieldId on this type whose descriptor matches the
    /// getter, such as "I" for GetStaticIntField or "Z" for GetStaticBoolField.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public int GetStaticIntField(JniStaticField field) => _env.GetStaticIntField(TypeHandle, field);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public long GetStaticLongField(JniStaticField field) => _env.GetStaticLongField(TypeHandle, field);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public short GetStaticShortField(JniStaticField field) => _env.GetStaticShortField(TypeHandle, field);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public sbyte GetStaticByteField(JniStaticField field) => _env.GetStaticByteField(TypeHandle, field);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool GetStaticBoolField(JniStaticField field) => _env.GetStaticBoolField(TypeHandle, field);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public char GetStaticCharField(JniStaticField field) => _env.GetStaticCharField(TypeHandle, field);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public double GetStaticDoubleField(JniStaticField field) => _env.GetStaticDoubleField(TypeHandle, field);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public float GetStaticFloatField(JniStaticField field) => _env.GetStaticFloatField(TypeHandle, field);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public TProxy GetStaticObjectField<TProxy>(JniStaticField jniField)
        where TProxy : Java.IJavaProxy<TProxy>
        => _env.GetStaticObjectField<TProxy>(TypeHandle, jniField);
    #endregion

    #region SetStaticFieldMethods
    /// <summary>
    /// The proxy is unwrapped twice: proxy.Instance is its JavaObject, and that object's Instance
    /// is the handle stored into the field.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetStaticObjectField<TProxy>(JniStaticField jniField, TProxy proxy)
        where TProxy : Java.IJavaProxy<TProxy>
        => _env.SetStaticObjectField(TypeHandle, jniField, proxy.Instance.Instance);

    /// <summary>
    /// This is the same as SetStaticObjectField but typed for string proxies. A C# string argument
    /// converts implicitly and allocates a new JavaString for each call.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetStaticStringField(JniStaticField jniField, Java.Proxies.JavaLangStringProxy proxy)
        => _env.SetStaticObjectField(TypeHandle, jniField, proxy.Instance.Instance);

    /// <summary>
    /// Each setter's value type must match the field descriptor, such as "I" for int, "J" for long
    /// and "S" for short.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetStaticIntField(JniStaticField field, int value) => _env.SetStaticIntField(TypeHandle, field, value);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetStaticLongField(JniStaticField field, long value) => _env.SetStaticLongField(TypeHandle, field, value);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetStaticShortField(JniStaticField field, short value) => _env.SetStaticShortField(TypeHandle, field, value);

    /// <summary>
    /// sbyte maps to Java's signed byte, whose descriptor is "B".
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetStaticByteField(JniStaticField field, sbyte value) => _env.SetStaticByteField(TypeHandle, field, value);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetStaticBoolField(JniStaticField field, bool value) => _env.SetStaticBoolField(TypeHandle, field, value);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetStaticCharField(JniStaticField field, char value) => _env.SetStaticCharField(TypeHandle, field, value);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetStaticDoubleField(JniStaticField field, double value) => _env.SetStaticDoubleField(TypeHandle, field, value);

    /// <summary>
    /// A float maps to Java's 32-bit float field, whose descriptor is "F". A double field ("D")
    /// must use SetStaticDoubleField instead.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetStaticFloatField(JniStaticField field, float value) => _env.SetStaticFloatField(TypeHandle, field, value);
    #endregion
}
