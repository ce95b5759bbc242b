/*
 * Static abstract members let generic code build a proxy from a local reference or an existing
 * JavaObject, and get its JavaType, without an instance; each call takes a JniInternalMarker.
 */
using JavaInterop.JNI;
using JavaInterop.JNI.Java.JavaTypes;
using JavaInterop.JNI.JNITypes;

namespace JavaInterop.JNI.Java
{
	public interface IJavaProxy<TProxy> : IJavaType
	{
		static abstract TProxy CreateProxyInstance ( JniInternalMarker marker, JniLocalRef javaObjectPtr );

		static abstract TProxy CreateProxyInstanceForInterface ( JniInternalMarker marker, JavaInterop.JNI.Java.JavaTypes.JavaObject javaObject );

		static abstract JavaInterop.JNI.JavaTypes.JavaType GetJavaType ( JniInternalMarker marker );
	}
}
