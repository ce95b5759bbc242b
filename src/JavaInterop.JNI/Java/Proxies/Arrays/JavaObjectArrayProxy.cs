using System.ComponentModel;
using JavaInterop.Common.Attributes;
using JavaInterop.JNI.Extensions;
using JavaInterop.JNI.Java.JavaTypes;
using JavaInterop.JNI.JavaTypes;

namespace JavaInterop.JNI.Java.Proxies.Arrays;

/// <summary>
/// Represents Java array type as proxy for C# device.
/// IMPORTANT - Use only where you really need some elements from the array, or need to bind it somewhere in the code, because
/// every access to its elements means a lot of expensive JNI invokations, including conversion between managed and unamanaged code.
/// This is not for massive transfer of data from and to JVM.
/// </summary>
/// <typeparam name="TElementProxy">Any JavaProxy type on which this interface workss</typeparam>
[JavaClassProxy]
public partial class JavaObjectArrayProxy<TElementProxy> : JavaLangObjectProxy, IJavaProxy<JavaObjectArrayProxy<TElementProxy>>
    where TElementProxy : IJavaProxy<TElementProxy>
{
    private static readonly JavaType _javaType;

    internal readonly JavaObjectArray<TElementProxy> _arrayInstance;

    // [ -> array
    // L -> object
    // ; -> end of name
    private const char _jniArrayPrefix = '[';
    private const char _jniObjectPrefix = 'L';
    private const char _jniObjectSuffix = ';';

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override JavaObject Instance => _arrayInstance;

    public static string JavaTypeName => _javaType.TypeName;

    public int Lenght => _arrayInstance.Length;

    static JavaObjectArrayProxy()
    {
        // Runs once per TElementProxy, so the array signature is built from the element's Java
        // type a single time.
        _javaType = new JavaType(DetermineObjectArrayTypeSignature());
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    private JavaObjectArrayProxy(JniInternalMarker marker, JavaObjectArray<TElementProxy> javaObject) : base(JniEmptyCtorMarker.Instance)
    {
        _arrayInstance = javaObject;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    static JavaObjectArrayProxy<TElementProxy> IJavaProxy<JavaObjectArrayProxy<TElementProxy>>.CreateProxyInstance(JniInternalMarker marker, JNITypes.JniLocalRef javaObjectPtr)
    {
        // The safe handle takes the local reference and keeps its own global reference to the
        // array.
        var safeObjectArray = new SafeHandles.JniObjectArraySafeHandle(javaObjectPtr);

        var objectArray = new JavaObjectArray<TElementProxy>(safeObjectArray);

        return new JavaObjectArrayProxy<TElementProxy>(marker, objectArray);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static JavaObjectArrayProxy<TElementProxy> CreateProxyInstanceForInterface(JniInternalMarker marker, JavaObject javaObject)
    {
        // Throws InvalidCastException when javaObject is not a JavaObjectArray of the same element
        // proxy.
        return new JavaObjectArrayProxy<TElementProxy>(marker, (JavaObjectArray<TElementProxy>)javaObject);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    static JavaType IJavaProxy<JavaObjectArrayProxy<TElementProxy>>.GetJavaType(JniInternalMarker marker) => _javaType;

    /// <summary>
    /// Create new array. All values will be null.
    /// </summary>
    /// <param name="size">Size of the new array.</param>
    /// <exception cref="ArgumentException">If size &lt; 0</exception>
    public JavaObjectArrayProxy(int size) : base(JniEmptyCtorMarker.Instance)
    {
        // Checked before any JNI call; size 0 is accepted and gives an empty array.
        if(size < 0)
        {
            throw new ArgumentException("Size of an array must be non negative.");
        }

        _arrayInstance = new JavaObjectArray<TElementProxy>(size);
    }

    /// <summary>
    /// Create new array with initial value assinged to each element
    /// </summary>
    /// <param name="size">Size of the new array</param>
    /// <param name="initialValue">Initial value for all elements</param>
    /// <exception cref="ArgumentException">If size &lt; 0</exception>
    public JavaObjectArrayProxy(int size, TElementProxy initialValue) : base(JniEmptyCtorMarker.Instance)
    {
        if (size < 0)
        {
            throw new ArgumentException("Size of an array must be non negative.");
        }

        // Every slot holds a reference to the same Java object, not a separate copy per slot.
        _arrayInstance = new JavaObjectArray<TElementProxy>(size, initialValue);
    }

    // IMPORTANT - This array will use JVM array.
    // Meaning that this instance can be exclusivey used by JVM and not by C#, this is not to serialize
    // nor to store data, it's more likley to make a copy of this C# array inside the JVM,
    // so after that this instance can be disposed and you can continue without problem.
    public JavaObjectArrayProxy(TElementProxy[] csharpArray) : base(JniEmptyCtorMarker.Instance)
    {
        // A null csharpArray throws NullReferenceException before any Java array is created.
        _arrayInstance = new JavaObjectArray<TElementProxy>(csharpArray.Length);

        // Each element takes its own JNI call, so the cost grows with the length of csharpArray.
        for (int i = 0; i < csharpArray.Length; i++)
        {
            _arrayInstance[i] = csharpArray[i];
        }
    }

    /// <summary>
    /// Each get makes a JNI call and returns a new proxy; each set makes another JNI call.
    /// </summary>
    public TElementProxy this[int index]
    {
        get => _arrayInstance[index];
        set => _arrayInstance[index] = value;
    }
}
