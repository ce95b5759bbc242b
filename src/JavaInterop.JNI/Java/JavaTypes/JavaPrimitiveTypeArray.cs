/*
 * Wraps a Java primitive array whose element type is TElem, using that type's JNI functions,
 * looked up once per TElem. Data moves either in bulk through region copies or through a
 * JavaPrimitiveArrayElements view. The view gives indexed access through the pointer JNI returns
 * and must be released back. Only one view per array may be live at a time. Disposal first
 * releases any live view, then the handle through the base class, and only then marks the array
 * disposed, so the overridden Instance still reaches the handle during base disposal.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using JavaInterop.Common.Exceptions;
using JavaInterop.JNI.Exceptions;
using JavaInterop.JNI.InvocationAPI;
using JavaInterop.JNI.JNIFunctions;
using JavaInterop.JNI.JNITypes;
using JavaInterop.JNI.SafeHandles;

namespace JavaInterop.JNI.Java.JavaTypes;

[EditorBrowsable(EditorBrowsableState.Never)]
public class JavaPrimitiveTypeArray<TElem> : JavaObject where TElem : unmanaged
{
    private readonly JniPrimitiveArraySafeHandle<TElem> _arrayInstance;

    /// <summary>
    /// Initialized once for each TElem. The cast assumes the table's entry for typeof(TElem) was
    /// built for that same element type.
    /// </summary>
    private static PrimitiveArrayJniFunctions<TElem> _primitiveArrayJniFunctions
        = (PrimitiveArrayJniFunctions<TElem>)JNIPrimitiveArrayFunctionTable.Table[typeof(TElem)];

    /// <summary>
    /// The most recently loaded view. It is kept after disposal so that LoadArrayElements can check
    /// its Disposed flag.
    /// </summary>
    private JavaPrimitiveArrayElements _arrayElementsRef;

    private bool disposed;

    private JniPrimitiveArraySafeHandle<TElem> ArrayInstance
    {
        get => disposed ? throw new ObjectDisposedException(nameof(JniPrimitiveArraySafeHandle<TElem>)) : _arrayInstance;
    }

    /// <summary>
    /// Stands in for the base handle, which stays unset here, so the base members and base Dispose
    /// act on the array handle. Throws ObjectDisposedException once this array is disposed.
    /// </summary>
    internal override JniObjectSafeHandle Instance => ArrayInstance;

    private int? _length;

    /// <summary>
    /// Gets array size. First time it's cached so don't change the array length outside the instance after the first use of this property,
    /// because of the data corruption.
    /// </summary>
    internal int Length
    {
        get
        {
            // Read from the JVM on first use only. For example, a wrapped 10-element array costs
            // one GetArrayLength call, and later reads return 10 from the cache.
            if(_length is null)
            {
                _length = _env.GetArrayLength(ArrayInstance);
            }

            return _length.Value;
        }
    }

    internal JavaPrimitiveTypeArray(JniPrimitiveArraySafeHandle<TElem> arraySafeHandle) 
    {
        _arrayInstance = arraySafeHandle;
    }


    internal JavaPrimitiveTypeArray(int size)
    {
        _arrayInstance = _primitiveArrayJniFunctions.NewPrimitiveArray(_env, size);
        // The size was given by the caller, so no JNI call is needed to learn the length.
        _length = size;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal JavaPrimitiveArrayElements LoadArrayElements()
    {
        // A second load while a view is live throws. Once that view is disposed, a fresh one can
        // be loaded.
        if (_arrayElementsRef != null && !_arrayElementsRef.Disposed)
        {
            throw new JavaInteropException(
                "Cannot load array elements while the elements of this array are already held. Dispose previously loaded elements first");
        }

        _arrayElementsRef = new JavaPrimitiveArrayElements(this);

        return _arrayElementsRef;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal void ReleaseArrayElements()
    {
        // Does nothing if no view was ever loaded. Releasing an already released view is a no-op
        // because of the view's own flag.
        if(_arrayElementsRef != null)
        {
            _arrayElementsRef.Dispose();
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal TElem[] GetArrayRegion(int start, int len)
    {
        // Copies len elements, beginning at start, into a new managed array.
        return _primitiveArrayJniFunctions.GetArrayRegion(_env, ArrayInstance, start, len);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal void SetArrayRegion(int start, TElem[] valuesToSet)
    {
        _primitiveArrayJniFunctions.SetArrayRegion(_env, ArrayInstance, start, valuesToSet);
    }

    /// <summary>
    /// The view is released first, while disposed is still false, so its Dispose sees a live array
    /// and hands the elements back to the JVM.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (_arrayElementsRef != null)
        {
            _arrayElementsRef.Dispose();
        }

        base.Dispose(disposing);

        disposed = true;
    }

    public class JavaPrimitiveArrayElements : IDisposable
    {
        private readonly JavaPrimitiveTypeArray<TElem> _arrayInstanceReference;

        private readonly JNIPrimitiveArrayElementsPtr<TElem> _arrayElements;

        private bool disposed;

        private JNIPrimitiveArrayElementsPtr<TElem> ArrayElements 
            => disposed ? throw new ObjectDisposedException(nameof(JNIPrimitiveArrayElementsPtr<TElem>)) : _arrayElements;

        internal bool Disposed => disposed;

        /// <summary>
        /// Fetches the element pointer at once, and it stays in use until the release call in
        /// Dispose.
        /// </summary>
        internal JavaPrimitiveArrayElements(JavaPrimitiveTypeArray<TElem> arrayInstanceReference)
        {
            _arrayInstanceReference = arrayInstanceReference;
            _arrayElements = _primitiveArrayJniFunctions.GetArrayElements(_env, arrayInstanceReference.ArrayInstance);
        }

        public int Length => _arrayInstanceReference.Length;

        public bool IsCopy => _arrayElements.IsCopy;

        /// <summary>
        /// The index feeds native pointer arithmetic directly, so it must lie between 0 and Length
        /// - 1. Writes go into the returned buffer, and when IsCopy is true they reach the Java
        /// array only when the view is released.
        /// </summary>
        public unsafe TElem this[int index]
        {
            get
            {
                return disposed ?
                    throw new ObjectDisposedException(nameof(JavaPrimitiveArrayElements)) : ArrayElements.Ptr[index];
            }
            set => (disposed ? 
                throw new ObjectDisposedException(nameof(JavaPrimitiveArrayElements)) : ArrayElements.Ptr)[index] = value;
        }

        private protected virtual void Dispose(bool disposing)
        {
            // The release happens at most once. If the owning array was already disposed, the
            // release call is not made and only the flag is set.
            if (!disposed)
            {
                if (!_arrayInstanceReference.disposed)
                {
                    _primitiveArrayJniFunctions.ReleaseArrayElements(_env, _arrayInstanceReference.ArrayInstance, _arrayElements);
                }

                // Mark as disposed
                disposed = true;
            }

        }

        ~JavaPrimitiveArrayElements()
        {
            Dispose(false);
        }

        /// <summary>
        /// Explicit call must be done, because the orders of the dispose matters
        /// and should be done from the array's Dispose method.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // After an explicit release, the finalizer has nothing left to do.
            GC.SuppressFinalize(this);
        }
    }
}
