using System.Collections.Generic;
using System.ComponentModel;
using JavaInterop.Common.Attributes;
using JavaInterop.Common.Exceptions;
using JavaInterop.JNI.Java.JavaTypes;
using JavaInterop.JNI.JavaTypes;
using JavaInterop.JNI.SafeHandles;

namespace JavaInterop.JNI.Java.Proxies.Arrays;

[JavaClassProxy]
public sealed class JavaPrimitiveArrayProxy<TElem> : JavaLangObjectProxy, IJavaProxy<JavaPrimitiveArrayProxy<TElem>> where TElem : unmanaged
{
    /// <summary>
    /// JNI array descriptors per element type. Java byte is signed, so it maps to sbyte; types not
    /// listed here, such as byte, are rejected by the static constructor.
    /// </summary>
    private static Dictionary<Type, string> _javaArrayTypeSignature = new Dictionary<Type, string>
    {
        { typeof(int), "[I" },
        { typeof(double), "[D" },
        { typeof(short), "[S" },
        { typeof(bool), "[Z" },
        { typeof(long), "[J" },
        { typeof(char), "[C" },
        { typeof(float), "[F" },
        { typeof(sbyte), "[B" },
    };

    private static readonly JavaType _javaType;

    public static string JavaTypeName => _javaType.TypeName;

    internal readonly JavaPrimitiveTypeArray<TElem> _arrayInstance;

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override JavaObject Instance => _arrayInstance;


    public int Lenght => _arrayInstance.Length;

    static JavaPrimitiveArrayProxy()
    {
        // Thrown from the static constructor, so the first use of an unsupported TElem surfaces as
        // TypeInitializationException and that closed type stays unusable.
        if (!_javaArrayTypeSignature.TryGetValue(typeof(TElem), out var typeSignature))
        {
            throw new JavaInteropException($"Type {typeof(TElem)} is not a primitive type and cannot be used as type parameter here.");
        }
        _javaType = new JavaType(typeSignature);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    private JavaPrimitiveArrayProxy(JniInternalMarker marker, JavaPrimitiveTypeArray<TElem> javaObject) : base(JniEmptyCtorMarker.Instance)
    {
        _arrayInstance = javaObject;
    }

    /// <summary>
    /// Create new Java array with <paramref name="size"/>. Be aware this is Java array and has size restriction due to the JVM.
    /// </summary>
    /// <param name="size">Size of the new array</param>
    /// <exception cref="ArgumentException">If the size is too small.</exception>
    public JavaPrimitiveArrayProxy(int size) : base(JniEmptyCtorMarker.Instance)
    {
        if(size < 0)
        {
            throw new ArgumentException("Size of an array must be non negative.");
        }

        _arrayInstance = new JavaPrimitiveTypeArray<TElem>(size);
    }

    // IMPORTANT - This array will use JVM array.
    // Meaning that this instance can be exclusivey used by JVM and not by C#, this is not to serialize
    // nor to store data, it's more likley to make a copy of this C# array inside the JVM,
    // so after that this instance can be disposed and you can continue without problem.
    public JavaPrimitiveArrayProxy(TElem[] csharpArray) : base(JniEmptyCtorMarker.Instance)
    {
        // A null csharpArray throws NullReferenceException here, before the Java array exists.
        _arrayInstance = new JavaPrimitiveTypeArray<TElem>(csharpArray.Length);
        // The whole managed array goes over in one JNI call rather than one call per element.
        _arrayInstance.SetArrayRegion(0, csharpArray);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    static JavaPrimitiveArrayProxy<TElem> IJavaProxy<JavaPrimitiveArrayProxy<TElem>>.CreateProxyInstance(JniInternalMarker marker, JNITypes.JniLocalRef javaObjectPtr)
    {
        var primitiveArraySafeHandle = new JniPrimitiveArraySafeHandle<TElem>(javaObjectPtr);

        var javaPrimitiveTypeArray = new JavaPrimitiveTypeArray<TElem>(primitiveArraySafeHandle);

        return new JavaPrimitiveArrayProxy<TElem>(marker, javaPrimitiveTypeArray);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    static JavaPrimitiveArrayProxy<TElem> IJavaProxy<JavaPrimitiveArrayProxy<TElem>>.CreateProxyInstanceForInterface(JniInternalMarker marker, JavaObject javaObject)
    {
        return new JavaPrimitiveArrayProxy<TElem>(marker, (JavaPrimitiveTypeArray<TElem>)javaObject);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    static JavaType IJavaProxy<JavaPrimitiveArrayProxy<TElem>>.GetJavaType(JniInternalMarker marker) => _javaType;

    /// <summary>
    /// Copy JVM array into C# array
    /// </summary>
    public TElem[] GetCopyOfArray()
    {
        // ".." spans the whole array, so this copies Length elements.
        return GetCopyOfRange(..);
    }

    /// <summary>
    /// Copy C#-range of values from the java array into a new C# array of the same type.
    /// </summary>
    /// <param name="range">Range in the C# manner</param>
    /// <returns>New array with the range of values from the original array</returns>
    public TElem[] GetCopyOfRange(Range range)
    {
        (int offset, int length) = range.GetOffsetAndLength(_arrayInstance.Length);

        // Offsets come from the cached Java length: with Length 10, the range 2..^3 gives offset 2
        // and length 5. A range outside the array makes GetOffsetAndLength throw
        // ArgumentOutOfRangeException.
        return _arrayInstance.GetArrayRegion(offset, length);
    }

    public void SetRange(TElem[] elements, int startIndex = 0)
    {
        // With Length 10, startIndex 8 and 3 elements give 11 > 10, so the call throws before
        // reaching JNI.
        if(startIndex + elements.Length > _arrayInstance.Length)
        {
            throw new ArgumentOutOfRangeException(nameof(elements),
                $"Length of Java array is {_arrayInstance.Length}. Attempt to access indexes up to {startIndex + elements.Length - 1}.");
        }

        _arrayInstance.SetArrayRegion(startIndex, elements);
    }

    /// <summary>
    /// All JNI functions involved in getting the values of the java array and setting the new ones are not executed
    /// untill you call this function. After all elements handling call ReleaseJavaArrayElements().
    /// Only one such call can be used at a time.
    /// </summary>
    /// <returns>Java array elements loaded from the original Java array.</returns>
    public JavaPrimitiveTypeArray<TElem>.JavaPrimitiveArrayElements LoadJavaArrayElements()
    {
        // Throws JavaInteropException while an earlier buffer is still undisposed.
        return _arrayInstance.LoadArrayElements();
    }

    /// <summary>
    /// Releases the Java array elements previously loaded with LoadJavaArrayElements().
    /// </summary>
    public void ReleaseJavaArrayElements()
    {
        // Does nothing when no buffer is loaded.
        _arrayInstance.ReleaseArrayElements();
    }
}
