using JavaInterop.JNI.JNIFunctions;
using JavaInterop.JNI.SafeHandles;

namespace JavaInterop.JNI.JNIfunctions;


internal delegate JNIPrimitiveArrayElementsPtr<TElem> GetArrayElementsDelegate<TElem>(
    JNIEnv JNIEnv, JniPrimitiveArraySafeHandle<TElem> jniArray) where TElem: unmanaged;
