using UnmanagedThreadUtils;

using JavaInterop.JNI;
using JavaInterop.JNI.Java.JavaTypes;
using JavaInterop.JNI.JNITypes;
using JavaInterop.JNI.SafeHandles;

namespace JavaInterop.JNI.JNIfunctions
{
	internal delegate TElem[] GetArrayRegionDelegate<TElem> ( JavaInterop.JNI.JNIFunctions.JNIEnv JNIEnv, JniPrimitiveArraySafeHandle<TElem> jniArray, int start, int len )
	   where TElem : unmanaged;

	internal delegate JniPrimitiveArraySafeHandle<TElem> NewPrimitiveArrayGlobalDelegate<TElem> ( JavaInterop.JNI.JNIFunctions.JNIEnv JNIEnv, int size );

	internal delegate void ReleaseArrayElementsDelegate<TElem> ( JavaInterop.JNI.JNIFunctions.JNIEnv JNIEnv,
		JniPrimitiveArraySafeHandle<TElem> jniArray, JNIPrimitiveArrayElementsPtr<TElem> arrayElements )
	   where TElem : unmanaged;

	internal delegate void SetArrayRegionDelegate<TElem> ( JavaInterop.JNI.JNIFunctions.JNIEnv JNIEnv,
		 JniPrimitiveArraySafeHandle<TElem> jniArray, int start, TElem[] valuesToSet ) where TElem : unmanaged;

}
