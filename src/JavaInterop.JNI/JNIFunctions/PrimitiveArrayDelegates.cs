/*
 * Delegate signatures for JNI primitive-array calls. Each takes the JNIEnv first and is generic
 * over the element type, so one signature serves every primitive array kind.
 */
using UnmanagedThreadUtils;

using JavaInterop.JNI;
using JavaInterop.JNI.Java.JavaTypes;
using JavaInterop.JNI.JNITypes;
using JavaInterop.JNI.SafeHandles;

namespace JavaInterop.JNI.JNIFunctions
{
	internal delegate TElem[] GetArrayRegionDelegate<TElem> ( JNIEnv JNIEnv, JniPrimitiveArraySafeHandle<TElem> jniArray, int start, int len )
	   where TElem : unmanaged;

	internal delegate JniPrimitiveArraySafeHandle<TElem> NewPrimitiveArrayGlobalDelegate<TElem> ( JNIEnv JNIEnv, int size );

	internal delegate void ReleaseArrayElementsDelegate<TElem> ( JNIEnv JNIEnv,
		JniPrimitiveArraySafeHandle<TElem> jniArray, JNIPrimitiveArrayElementsPtr<TElem> arrayElements )
	   where TElem : unmanaged;

	internal delegate void SetArrayRegionDelegate<TElem> ( JNIEnv JNIEnv,
		 JniPrimitiveArraySafeHandle<TElem> jniArray, int start, TElem[] valuesToSet ) where TElem : unmanaged;

	/// <summary>
	/// The pointer returned here has the type that ReleaseArrayElementsDelegate takes, so the two
	/// are used as a pair around direct element access.
	/// </summary>
	internal delegate JNIPrimitiveArrayElementsPtr<TElem> GetArrayElementsDelegate<TElem>(
		JNIEnv JNIEnv, JniPrimitiveArraySafeHandle<TElem> jniArray) where TElem: unmanaged;
}
