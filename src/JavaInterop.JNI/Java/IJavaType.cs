using JavaInterop.JNI.Java.JavaTypes;

namespace JavaInterop.JNI.Java
{
	/// <summary>
	///  Interface for types that represent a Java object.
	/// </summary>
	public interface IJavaType
	{
		/// <summary>
		/// Get-only in the contract; implementing types may still add a setter.
		/// </summary>
		JavaObject Instance
		{
			get;
		}
	}
}
