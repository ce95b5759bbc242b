using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using JavaInterop.JNI.JNIFunctions;
using JavaInterop.JNI.JNITypes;
using JavaInterop.JNI.JavaTypes;
#pragma warning disable CS8500 // This takes the address of, gets the size of, or declares a pointer to a managed type
#pragma warning disable CA1720 // Identifier contains type name
#pragma warning disable CA1401 // P/Invokes should not be visible

namespace JavaInterop.JNI.SafeHandles
{
    /// <summary>
    /// The purpose of this file is to provide basic types that map down to the core JNI types
    /// This is obviously a work in progress,but more importantly these types help ensure the lifetime of the
    /// handles we pass down to the JVM
    /// </summary>
    internal abstract class JniArraySafeHandle : JniObjectSafeHandle
    {
        /// <summary>
        /// Takes ownership of the <see cref="JniLocalRef"/> parameter and converts it to a SafeHandle
        /// </summary>
        internal JniArraySafeHandle(JniLocalRef localRef)
            : base(localRef)
        { }
    }

    /// <summary>
    /// Keeps a typed view of the same global reference next to the safe handle.
    /// </summary>
    internal sealed class JniPrimitiveArraySafeHandle<TElem> : JniArraySafeHandle
    {
        /// <summary>
        /// The reference for the underlying collection is passed to this managed type.
        /// Because of this, when this type gets disposed,the underlying object is disposed of along with it
        /// </summary>
        internal readonly JniPrimitiveArrayGlobalRef<TElem> UnsafeHandle;

        /// <summary>
        /// Takes ownership of the <see cref="JniLocalRef"/> parameter and converts it to a SafeHandle
        /// </summary>
        internal JniPrimitiveArraySafeHandle(JniArrayLocalRef<TElem> localRef)
            : base((JniLocalRef)localRef)
        {
            //base method sets the handle field, so we can safely use it
            UnsafeHandle = new JniPrimitiveArrayGlobalRef<TElem>(base.handle);
        }

        /// <summary>
        /// The base constructor has already set handle, so the typed view wraps the global
        /// reference.
        /// </summary>
        internal JniPrimitiveArraySafeHandle(JniLocalRef localRef)
            : base(localRef)
        {
            //base method sets the handle field, so we can safely use it
            UnsafeHandle = new JniPrimitiveArrayGlobalRef<TElem>(base.handle);
        }
    }

    // This type serves as a way to wrap IntPtrs that represent JObject arrays
    // Because this can't have an indexer, it can only really be used internally in the
    // context of Jni* methods, where the consumer has more intimate knowledge of the handle
    // and the nature of it
    internal sealed class JniObjectArraySafeHandle : JniArraySafeHandle
    {
        /// <summary>
        /// Takes ownership of the <see cref="JniLocalRef"/> parameter and converts it to a SafeHandle
        /// </summary>
        internal JniObjectArraySafeHandle(JniObjectArrayLocalRef localRef)
            : base((JniLocalRef)localRef)
        { }

        internal JniObjectArraySafeHandle(JniLocalRef localRef)
            : base(localRef)
        { }

        /// <summary>
        /// NewGlobalRef on a null reference gives null, so this handle stays zero and IsInvalid is
        /// true; it passes Java null to NewObjectArray.
        /// </summary>
        internal static JniObjectArraySafeHandle NULL = new JniObjectArraySafeHandle(
            new JniObjectArrayLocalRef(IntPtr.Zero));
    }

    // This type serves as a way to wrap IntPtrs that represent JObjects
    // Because this can't have an indexer, it can only really be used internally in the
    // context of Jni* methods, where the consumer has more intimate knowledge of the handle
    // and the nature of it
    internal class JniClassSafeHandle : JniObjectSafeHandle
    {
        private string _typeName;
        public string TypeName
        {
            get
            {
                // Resolved through JNI on the first read only; the constructor taking a name skips
                // that call.
                if (_typeName == null)
                {
#pragma warning disable CA1416 //this is some internal junk we generate, so it should be OK
                    _typeName = JavaType.GetJavaTypeName(this);
#pragma warning restore CA1416
                }
                return _typeName;
            }

            private set => _typeName = value;
        }

        /// <summary>
        /// Takes ownership of the <see cref="JniLocalRef"/> parameter and converts it to a SafeHandle
        /// </summary>
        internal JniClassSafeHandle(JniClassLocalRef localRef)
            : base((JniLocalRef)localRef)
        {
        }

        internal JniClassSafeHandle(JniLocalRef localRef)
            : base(localRef)
        {
        }

        /// <summary>
        /// When you already know the TypeName for a Type, we can bypass using JNI to resolve it and
        /// just save off the name for future use.  This is primarily used when constructing these
        /// types because we already know their typename and can save the overhead of crossing the
        /// managed/unmanaged JNI boundary
        /// </summary>
        internal JniClassSafeHandle(JniClassLocalRef localRef, string typeName)
            : base((JniLocalRef)localRef)
        {
            // Stored in dotted form: "java/lang/String" becomes "java.lang.String".
            TypeName = typeName.Replace('/', '.');
        }
    }

    // Represents a JObject managed type
    internal class JniObjectSafeHandle : SafeHandle
    {
        private bool _isReleased;

        /// <summary>
        /// A JNIEnv is valid only on its own thread, so it is fetched for the current thread on
        /// every use.
        /// </summary>
        private protected JNIEnv _env => InvocationAPI.JavaVM.CurrentThreadJniEnv;

        internal JniObjectSafeHandle(JniLocalRef jniLocalRef)
            : base(IntPtr.Zero, ownsHandle: true)
        {
            // The local reference is promoted to a global one so the object stays reachable beyond
            // the current native frame.
            var globalRef = _env.NewGlobalRef(jniLocalRef);
            SetHandle(globalRef._handle);
        }

        internal JniObjectSafeHandle(JniObjectLocalRef localRef) : this((JniLocalRef) localRef)
        {

        }

        /// <summary>
        /// A zero handle means no Java object: either Java null or nothing was set.
        /// </summary>
        public override bool IsInvalid => handle == IntPtr.Zero;

        protected override bool ReleaseHandle()
        {
            // Guards against deleting the same global reference twice.
            var alreadyReleased = _isReleased;

            if (!alreadyReleased)
            {
                DeleteGlobalRef();
                _isReleased = true;

                // A pending Java exception after the delete is described and reported as a failed
                // release.
                return !_env.DescribeExceptionIfOccurred();
            }

            return true;
        }

        /// <summary>
        /// Returns a jvalue that can be passed to JNI functions that accept the object type.
        /// NOTE: For internal use only.Callers are recommended to use wrapper methods like
        /// *Value and *Method calls that properly take a JValue.  This method exists so
        /// if we get a SafeHandle value, we can quickly pass this to JNIEnv functions
        /// without wrapping it again.
        /// </summary>
        internal JniValue AsJniValue()
        {
            // Refuses handles that hold nothing or whose reference was already deleted.
            if (IsInvalid || _isReleased)
            {
                throw new ObjectDisposedException(this.GetType().Name);
            }

            // No new reference is made: the value carries this handle's global reference typed as
            // a local one, so it is valid only until this handle releases it.
            return new JniValue(new JniObjectLocalRef(base.DangerousGetHandle()));
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void DeleteGlobalRef()
        {
            // Runs on whichever thread releases the handle, using that thread's JNIEnv.
            _env.DeleteGlobalRef(base.handle);
        }
    }

    // This type serves as a way to wrap IntPtrs that represent JObjects
    // Because this can't have an indexer, it can only really be used internally in the
    // context of Jni* methods, where the consumer has more intimate knowledge of the handle
    // and the nature of it
    internal sealed class JniStringSafeHandle : JniObjectSafeHandle
    {
        /// <summary>
        /// Takes ownership of the <see cref="JniLocalRef"/> parameter and converts it to a SafeHandle
        /// </summary>
        internal JniStringSafeHandle(JniStringLocalRef localRef)
            : base((JniLocalRef)localRef)
        { }

        internal JniStringSafeHandle(JniLocalRef localRef)
            : base(localRef)
        { }
    }

    // This type serves as a way to wrap IntPtrs that represent JObjects
    // Because this can't have an indexer, it can only really be used internally in the
    // context of Jni* methods, where the consumer has more intimate knowledge of the handle
    // and the nature of it.
    internal sealed class JniThrowableSafeHandle : JniObjectSafeHandle
    {
        /// <summary>
        /// Takes ownership of the <see cref="JniLocalRef"/> parameter and converts it to a SafeHandle
        /// </summary>
        internal JniThrowableSafeHandle(JniThrowableLocalRef localRef)
            : base((JniLocalRef)localRef)
        { }


    }
}
