/*
 * Wraps one JVM object reference held in a safe handle. Method calls and field reads and writes
 * are forwarded to the JNI environment, with that reference as the target. The handle is set from
 * an existing handle, by running a Java constructor, or later by a derived type. Until it is set,
 * every member that reads Instance throws. The environment is fetched again through
 * JavaVM.CurrentThreadJniEnv on each call, so every operation uses the environment of the thread
 * making it. Dispose releases the handle on its first call and does nothing on later calls.
 */
using System.Runtime.CompilerServices;

using JavaInterop.JNI.InvocationAPI;
using JavaInterop.JNI.JavaTypes;
using JavaInterop.JNI.JNIFunctions;
using JavaInterop.JNI.JNITypes;
using JavaInterop.JNI.SafeHandles;

namespace JavaInterop.JNI.Java.JavaTypes;

/// <summary>
/// Base type for all proxies and in general JVM objects when you need
/// to create an instance of an object or can use instance of some object created by JVM.
/// Note that techncially any JavaObject is a JavaLangObject. But this class is introduced to have
/// some base processing ready-to-use and not because of type restriction equal to the standard JVM proxy.
/// </summary>
public class JavaObject : IDisposable
{
    private JniObjectSafeHandle _instance;

    /// <summary>
    /// Virtual so that a derived type can route the reference to its own handle, as the primitive
    /// array type does. The getter throws NullReferenceException while no handle has been assigned.
    /// </summary>
    internal virtual JniObjectSafeHandle Instance 
    { 
        get
        {
            if(_instance == null)
            {
                throw new NullReferenceException("Cannot use this JavaObject before its instance was initialized.");
            }
            return _instance;
        }
        private set 
        {
            _instance = value;
        }
    }

    /// <summary>
    /// Looked up on each access rather than stored, because a JNI environment is bound to one
    /// thread.
    /// </summary>
    private protected static JNIEnv _env { get => JavaVM.CurrentThreadJniEnv; }

    /// <summary>
    /// Makes Dispose run its body only once.
    /// </summary>
    private bool _disposed;

    /// <summary>
    /// This ctor can be used for providing constructors in derived class directy without any JVM intervention.
    /// It is expected that the user assigns a new value for instance elsewhere using SetInstance
    /// </summary>
    private protected JavaObject()
    {
    }

    /// <summary>
    /// Adopts the given handle, which this object's Dispose will later dispose.
    /// </summary>
    internal JavaObject(JniObjectSafeHandle instance)
    {
        Instance = instance;
    }

    /// <summary>
    /// Creates new JVM object with <paramref name="javaCtor"/> instance constructor.
    /// </summary>
    /// <param name="javaType">Type of the JVM object to create</param>
    /// <param name="javaCtor">Instance creation constructor</param>
    /// <param name="javaCtorArgs">Arguments needed by the <paramref name="javaCtor"/></param>
    /// <exception cref="Exceptions.JniMethodNotFoundException">If the constructor has not been found</exception>
    internal JavaObject(JavaType javaType, JniMethod javaCtor, Span<JniValue> javaCtorArgs)
    {
        // Runs the given constructor on javaType's class with the arguments in order, and stores
        // the new reference so that disposing this object releases it.
        Instance = _env.NewObjectGlobal(javaType.TypeHandle, javaCtor, javaCtorArgs);
    }

    public void Dispose()
    {
        Dispose(true);
    }

    /// <summary>
    /// With disposing false the handle is left alone and only the flag is set. A derived override
    /// can free its own resources and then call this base method.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (_disposed)
        {
            return;
        }

        if (disposing)
        {
            Instance.Dispose();
        }

        _disposed = true;
    }

    /// <summary>
    /// Compares the referenced Java objects through JNI, so two different handles to the same
    /// object compare as the same.
    /// </summary>
    public bool IsSameObject(JavaObject other)
    {
        if (other.Instance == null)
        {
            return this._instance == null;
        }

        return _env.IsSameObject(Instance, other.Instance);
    }

    /// <summary>
    /// Reports the handle's IsInvalid flag, and throws if no handle has been assigned yet.
    /// </summary>
    internal bool IsNull()
    {
        return Instance.IsInvalid;
    }

    /// <summary>
    /// Asks the JVM for the runtime class of the referenced object, which may be a subclass of the
    /// type it was created as, and wraps it in a new JavaType.
    /// </summary>
    internal JavaType GetJavaType() => new JavaType( _env.GetObjectClass(Instance));


    /// <summary>
    /// The Call*Method members dispatch on the object's runtime class. The method id must belong to
    /// that class or a supertype, and args must match its signature in count, order and type.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public int CallIntMethod(JniMethod jniMethod, Span<JniValue> args)
    {
        return _env.CallIntMethod(Instance, jniMethod, args);
    }

    /// <summary>
    /// Invokes the implementation declared in javaType, skipping overrides in the object's own
    /// class, as JNI's nonvirtual calls do.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public int CallIntMethodNonVirtual(JniMethod jniMethod, JavaType javaType, Span<JniValue> args)
    {
        return _env.CallIntMethodNonVirtual(Instance, javaType.TypeHandle, jniMethod, args);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public long CallLongMethod(JniMethod jniMethod, Span<JniValue> args)
    {
        return _env.CallLongMethod(Instance, jniMethod, args);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public float CallFloatMethod(JniMethod jniMethod, Span<JniValue> args)
    {
        return _env.CallFloatMethod(Instance, jniMethod, args);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public double CallDoubleMethod(JniMethod jniMethod, Span<JniValue> args)
    {
        return _env.CallDoubleMethod(Instance, jniMethod, args);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public short CallShortMethod(JniMethod jniMethod, Span<JniValue> args)
    {
        return _env.CallShortMethod(Instance, jniMethod, args);
    }

    /// <summary>
    /// A Java char is a 16-bit UTF-16 unit, so it maps straight onto a C# char.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public char CallCharMethod(JniMethod jniMethod, Span<JniValue> args)
    {
        return _env.CallCharMethod(Instance, jniMethod, args);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool CallBooleanMethod(JniMethod jniMethod, Span<JniValue> args)
    {
        return _env.CallBooleanMethod(Instance, jniMethod, args);
    }

    /// <summary>
    /// Java's byte is signed, hence sbyte rather than byte.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public sbyte CallByteMethod(JniMethod jniMethod, Span<JniValue> args)
    {
        return _env.CallByteMethod(Instance, jniMethod, args);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void CallVoidMethod(JniMethod jniMethod, Span<JniValue> args)
    {
        _env.CallVoidMethod(Instance, jniMethod, args);
    }

    /// <summary>
    /// The returned reference is wrapped in a proxy of type TProxy by the environment's generic
    /// overload.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public TProxy CallObjectMethod<TProxy>(JniMethod method, Span<JniValue> args) where TProxy : IJavaProxy<TProxy>
    {
        return _env.CallObjectMethod<TProxy>(Instance, method, args);
    }

    /// <summary>
    /// The field getters and setters need an instance field id of the object's class, with a type
    /// that matches the accessor used.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public int GetIntField(JniField jniField)
    {
        return _env.GetIntField(Instance, jniField);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public long GetLongField(JniField jniField)
    {
        return _env.GetLongField(Instance, jniField);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public short GetShortField(JniField jniField)
    {
        return _env.GetShortField(Instance, jniField);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public sbyte GetByteField(JniField jniField)
    {
        return _env.GetByteField(Instance, jniField);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool GetBoolField(JniField jniField)
    {
        return _env.GetBoolField(Instance, jniField);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public char GetCharField(JniField jniField)
    {
        return _env.GetCharField(Instance, jniField);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public double GetDoubleField(JniField jniField)
    {
        return _env.GetDoubleField(Instance, jniField);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public float GetFloatField(JniField jniField)
    {
        return _env.GetFloatField(Instance, jniField);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public TProxy GetObjectField<TProxy>(JniField jniField) where TProxy : IJavaProxy<TProxy> => _env.GetObjectField<TProxy>(Instance, jniField);

    /// <summary>
    /// proxy.Instance is the JavaObject behind the proxy, and its Instance is the handle that JNI
    /// stores into the field.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetObjectField<TProxy>(JniField jniField, TProxy proxy) where TProxy : IJavaProxy<TProxy> => _env.SetObjectField(Instance, jniField, proxy.Instance.Instance);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetIntField(JniField jniField, int value) => _env.SetIntField(Instance, jniField, value);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetLongField(JniField jniField, long value) => _env.SetLongField(Instance, jniField, value);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetShortField(JniField jniField, short value) => _env.SetShortField(Instance, jniField, value);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetByteField(JniField jniField, sbyte value) => _env.SetByteField(Instance, jniField, value);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetBoolField(JniField jniField, bool value) => _env.SetBoolField(Instance, jniField, value);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetCharField(JniField jniField, char value) => _env.SetCharField(Instance, jniField, value);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetDoubleField(JniField jniField, double value) => _env.SetDoubleField(Instance, jniField, value);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetFloatField(JniField jniField, float value) => _env.SetFloatField(Instance, jniField, value);

}
