/*
 * Adds to the proxy contract a static lookup that returns a ProxyCreator for a Java type name.
 */
using JavaInterop.JNI;
using JavaInterop.JNI.Java.JavaTypes;
using JavaInterop.JNI.JNITypes;

namespace JavaInterop.JNI.Java
{
	public interface IJavaInterface<TUserDefinedInterface> :
		IJavaProxy<TUserDefinedInterface>
	{
		static abstract ProxyCreator GetProxyTypeRecord ( string javaTypeName );
	}
}
