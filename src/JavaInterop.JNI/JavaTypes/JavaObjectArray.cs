/*
 * Wraps a Java object array held through a safe handle, creating it through _env when given a size
 * and reading or writing elements by index through _env calls. The element class comes from the
 * proxy's static GetJavaType, and the length is asked of Java at most once per wrapper and then
 * cached.
 */
using System.Runtime.CompilerServices;
using JavaInterop.JNI.Java;
using JavaInterop.JNI.Java.JavaTypes;
using JavaInterop.JNI.JNITypes;
using JavaInterop.JNI.SafeHandles;
namespace JavaInterop.JNI.JavaTypes;
/// <summary>
/// Represents a Java array of object references.
/// </summary>
/// <typeparam name="TElementProxy">Proxy for element type</typeparam>
internal class JavaObjectArray<TElementProxy> : JavaObject
    where TElementProxy : IJavaProxy<TElementProxy>
{
    private readonly JniObjectArraySafeHandle _arrayInstance;
    /// <summary>
    /// One value per element proxy type, shared by every array of that type and resolved when the
    /// static field is first initialized.
    /// </summary>
    private static readonly JavaType _arrayElementType = TElementProxy.GetJavaType(JniInternalMarker.Instance);
    /// <summary>
    /// Null until first read when the wrapper came from an existing handle; the sizing constructors
    /// set it up front because they already know the size.
    /// </summary>
    private int? _length;
    public int Length
    {
        get
        {
            if (_length.HasValue == false)
            {
                _length = _env.GetArrayLength(_arrayInstance);
            }
            return _length.Value;
        }
    }
    internal override JniObjectSafeHandle Instance => _arrayInstance;

    internal JavaObjectArray(JniObjectArraySafeHandle arraySafeHandle)
    {
        _arrayInstance = arraySafeHandle;
    }
    internal JavaObjectArray(int size, TElementProxy initialValue)
    {
        _arrayInstance = _env.NewObjectArray(size, _arrayElementType.TypeHandle, initialValue.Instance.Instance);
        _length = size;
    }
    internal JavaObjectArray(int size)
    {
        // Every element starts as a Java null reference.
        _arrayInstance = _env.NewObjectArray(size, _arrayElementType.TypeHandle, JniObjectArraySafeHandle.NULL);
        _length = size;
    }
    public TElementProxy this[int index]
    {
        get
        {
            return _env.GetObjectArrayElement<TElementProxy>(_arrayInstance, index);
        }
        set
        {
            _env.SetObjectArrayElement(_arrayInstance, index, value.Instance.Instance);
        }
    }
}
