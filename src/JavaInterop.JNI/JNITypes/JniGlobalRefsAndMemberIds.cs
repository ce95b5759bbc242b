using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace JavaInterop.JNI.JNITypes
{
    // A JNI global reference, returned from jni_functions::NewGlobalRef, JValue::l.
    // Must be handled with DeleteGlobalRef.
    // DO NOT CHANGE THE LAYOUT OF THIS TYPE. IT IS USED IN JNI OPERATIONS.
    // THE ONLY ALLOWABLE OPERATIONS FOR THIS TYPE ARE: sizeof, assignment, pass by value, and pass by reference.
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal unsafe struct JniGlobalRef
    {
        /// <summary>
        /// A zero handle is the JNI null reference, and IsDefault reports exactly that case.
        /// </summary>
        internal JniGlobalRef(IntPtr handle) { _handle = handle; }
        internal bool IsDefault
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => _handle == IntPtr.Zero;
        }

        internal IntPtr _handle;
    }

    // A JNI global reference to an array.
    // Must be handled with DeleteGlobalRef.
    // DO NOT CHANGE THE LAYOUT OF THIS TYPE. IT IS USED IN JNI OPERATIONS.
    // THE ONLY ALLOWABLE OPERATIONS FOR THIS TYPE ARE: sizeof, assignment, pass by value, and pass by reference.
    internal unsafe struct JniPrimitiveArrayGlobalRef<TElem>
    {
        /// <summary>
        /// TElem does not change the layout, which stays a single IntPtr for every TElem; it only
        /// tags the element type at compile time.
        /// </summary>
        public JniPrimitiveArrayGlobalRef(IntPtr handle)
        {
            _handle = handle;
        }

        public bool IsDefault
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => _handle == IntPtr.Zero;
        }

        internal IntPtr _handle;
    }

    // DO NOT CHANGE THE LAYOUT OF THIS TYPE. IT IS USED IN JNI OPERATIONS.
    // THE ONLY ALLOWABLE OPERATIONS FOR THIS TYPE ARE: sizeof, assignment, pass by value, and pass by reference.
    [EditorBrowsable(EditorBrowsableState.Never)]
    unsafe public struct JniStaticMethod
    {
        /// <summary>
        /// This type has no constructor and a private handle, so managed code here can only produce
        /// the zero value; a non-zero handle can only be written through the struct's memory, which
        /// is how JNI results fill it.
        /// </summary>
        public bool IsDefault
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => _handle == IntPtr.Zero;
        }

        IntPtr _handle;
    }

    // DO NOT CHANGE THE LAYOUT OF THIS TYPE. IT IS USED IN JNI OPERATIONS.
    // THE ONLY ALLOWABLE OPERATIONS FOR THIS TYPE ARE: sizeof, assignment, pass by value, and pass by reference.
    [EditorBrowsable(EditorBrowsableState.Never)]
    unsafe public struct JniMethod
    {
        /// <summary>
        /// The same rule applies here: only the zero value can be built in managed code.
        /// </summary>
        public bool IsDefault
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => _handle == IntPtr.Zero;
        }

        IntPtr _handle;
    }

    // DO NOT CHANGE THE LAYOUT OF THIS TYPE. IT IS USED IN JNI OPERATIONS.
    // THE ONLY ALLOWABLE OPERATIONS FOR THIS TYPE ARE: sizeof, assignment, pass by value, and pass by reference.
    [EditorBrowsable(EditorBrowsableState.Never)]
    unsafe public struct JniField
    {
        /// <summary>
        /// The same rule applies here: only the zero value can be built in managed code.
        /// </summary>
        public bool IsDefault
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => _handle == IntPtr.Zero;
        }

        IntPtr _handle;
    }

    // DO NOT CHANGE THE LAYOUT OF THIS TYPE. IT IS USED IN JNI OPERATIONS.
    // THE ONLY ALLOWABLE OPERATIONS FOR THIS TYPE ARE: sizeof, assignment, pass by value, and pass by reference.
    [EditorBrowsable(EditorBrowsableState.Never)]
    unsafe public struct JniStaticField
    {
        /// <summary>
        /// The same rule applies here: only the zero value can be built in managed code.
        /// </summary>
        public bool IsDefault
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => _handle == IntPtr.Zero;
        }

        IntPtr _handle;
    }
}
