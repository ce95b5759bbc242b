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
    private static readonly JavaType _arrayElementType = TElementProxy.GetJavaType(JniInternalMarker.Instance);
    private int? _lenght;
    public int Lenght
    {
        get
        {
            if (_lenght.HasValue == false)
            {
                _lenght = _env.GetArrayLength(_arrayInstance);
            }
            return _lenght.Value;
        }
    }
    internal override JniObjectSafeHandle Instance => _arrayInstance;

    internal JavaObjectArray(JniObjectArraySafeHandle arraySafeHandle)
    {
        _arrayInstance = arraySafeHandle;
    }
    internal JavaObjectArray(int size, TElementProxy initalValue)
    {
        _arrayInstance = _env.NewObjectArray(size, _arrayElementType.TypeHandle, initalValue.Instance.Instance);
        _lenght = size;
    }
    internal JavaObjectArray(int size)
    {
        _arrayInstance = _env.NewObjectArray(size, _arrayElementType.TypeHandle, JniObjectArraySafeHandle.NULL);
        _lenght = size;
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
