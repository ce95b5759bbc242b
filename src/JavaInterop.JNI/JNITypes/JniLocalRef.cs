/*
 * Wraps raw JNI local reference handles in small structs that each hold one IntPtr, so class,
 * throwable, object, string and array references get distinct types while keeping a pointer-sized
 * layout. Every struct treats a zero handle as the absent reference, which IsDefault tests. Each
 * typed struct converts only explicitly to the untyped JniLocalRef, which carries the same handle
 * value. That untyped form is what the JniObjectSafeHandle constructors accept before promoting
 * the handle to a global reference.
 */
using System;
using System.Runtime.CompilerServices;

namespace JavaInterop.JNI.JNITypes
{
    /// <summary>
    /// Its constructor and IsDefault are internal, so code outside the assembly can hold and pass
    /// this value but cannot build one from a handle or test it.
    /// </summary>
    unsafe public struct JniLocalRef
    {
        internal JniLocalRef(IntPtr handle) { _handle = handle; }
        internal bool IsDefault
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => _handle == IntPtr.Zero;
        }

        internal IntPtr _handle;
    }

    /// <summary>
    /// Has no constructor, so a value is either default with a zero handle or filled by assigning
    /// _handle directly.
    /// </summary>
    unsafe internal struct JniClassLocalRef
    {
        public bool IsDefault
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => _handle == IntPtr.Zero;
        }
        /// <summary>
        /// The result carries the same handle value, so a default JniClassLocalRef becomes a
        /// default JniLocalRef.
        /// </summary>
        public static explicit operator JniLocalRef(JniClassLocalRef typedRef)
        {
            var localRef = new JniLocalRef(typedRef._handle);
            typedRef._handle = IntPtr.Zero;
            return localRef;
        }
        internal IntPtr _handle;
    }

    /// <summary>
    /// Also has no constructor; apart from default, a value can come from reading the _exception
    /// overlay of JniValue.
    /// </summary>
    unsafe internal struct JniThrowableLocalRef
    {
        public bool IsDefault
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => _handle == IntPtr.Zero;
        }
        public static explicit operator JniLocalRef(JniThrowableLocalRef typedRef)
        {
            var localRef = new JniLocalRef(typedRef._handle);
            typedRef._handle = IntPtr.Zero;
            return localRef;
        }
        internal IntPtr _handle;
    }

    unsafe internal struct JniObjectLocalRef
    {
        public JniObjectLocalRef(IntPtr handle) { _handle = handle; }
        public bool IsDefault
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => _handle == IntPtr.Zero;
        }
        public static explicit operator JniLocalRef(JniObjectLocalRef typedRef)
        {
            var localRef = new JniLocalRef(typedRef._handle);
            typedRef._handle = IntPtr.Zero;
            return localRef;
        }

        internal IntPtr _handle;
    }

    unsafe internal struct JniStringLocalRef
    {
        public JniStringLocalRef(IntPtr handle) { _handle = handle; }
        public bool IsDefault
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => _handle == IntPtr.Zero;
        }
        public static explicit operator JniLocalRef(JniStringLocalRef typedRef)
        {
            var localRef = new JniLocalRef(typedRef._handle);
            typedRef._handle = IntPtr.Zero;
            return localRef;
        }

        internal IntPtr _handle;
    }

    unsafe internal struct JniObjectArrayLocalRef
    {
        public JniObjectArrayLocalRef(IntPtr handle) { _handle = handle; }
        public bool IsDefault
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => _handle == IntPtr.Zero;
        }
        public static explicit operator JniLocalRef(JniObjectArrayLocalRef typedRef)
        {
            var localRef = new JniLocalRef(typedRef._handle);
            typedRef._handle = IntPtr.Zero;
            return localRef;
        }

        internal IntPtr _handle;
    }

    /// <summary>
    /// TElem appears in no field, so every instantiation has the same single-IntPtr layout; it only
    /// keeps arrays of different element types apart at compile time.
    /// </summary>
    unsafe internal struct JniArrayLocalRef<TElem>
    {
        public JniArrayLocalRef(IntPtr handle) { _handle = handle; }
        public bool IsDefault
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => _handle == IntPtr.Zero;
        }
        public static explicit operator JniLocalRef(JniArrayLocalRef<TElem> typedRef)
        {
            var localRef = new JniLocalRef(typedRef._handle);
            typedRef._handle = IntPtr.Zero;
            return localRef;
        }

        internal IntPtr _handle;
    }
}  // JniTypes
