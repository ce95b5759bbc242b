/*
 * Groups, for one element type, the five native delegates used for primitive Java arrays: creating
 * an array, getting and releasing its elements, and copying a region out or in. The non-generic
 * base lets one table hold entries for different element types, which callers cast back to their
 * TElem. JNIPrimitiveArrayElementsPtr pairs the element pointer returned by the get call with its
 * copy flag, so that same value can be passed back to the release call.
 */
using System.Runtime.CompilerServices;
#pragma warning disable 8500 // Disable warning about taking the address of a managed type, since JNI will just pass them on - JavaInterop.JNI.JNITypes.JniGlobalRef*

namespace JavaInterop.JNI.JNIFunctions {
	// For internal use only.
	internal unsafe struct JNIPrimitiveArrayElementsPtr<TElem>
		where TElem : unmanaged
	{
		internal readonly TElem* Ptr;
		internal readonly bool IsCopy;

		/// <summary>
		/// Gives a null pointer and a false copy flag.
		/// </summary>
		public JNIPrimitiveArrayElementsPtr()
		{
			Ptr = default;
			IsCopy = false;
		}

		internal JNIPrimitiveArrayElementsPtr(TElem* ptr, bool isCopy)
		{
			Ptr = ptr;
			IsCopy = isCopy;
		}
	}

	internal abstract class PrimitiveArrayJniFunctionsBase
	{
		protected PrimitiveArrayJniFunctionsBase() { }
	}

	internal class PrimitiveArrayJniFunctions<TElem> : PrimitiveArrayJniFunctionsBase
		where TElem : unmanaged
	{
		internal PrimitiveArrayJniFunctions(
			NewPrimitiveArrayGlobalDelegate<TElem> newPrimitiveArray,
			GetArrayElementsDelegate<TElem> getArrayElements,
			ReleaseArrayElementsDelegate<TElem> releaseArrayElements,
			GetArrayRegionDelegate<TElem> getArrayRegion,
			SetArrayRegionDelegate<TElem> setArrayRegion)
		{
			ReleaseArrayElements = releaseArrayElements;
			GetArrayElements = getArrayElements;
			NewPrimitiveArray = newPrimitiveArray;
			GetArrayRegion = getArrayRegion;
			SetArrayRegion = setArrayRegion;			
		}

		internal NewPrimitiveArrayGlobalDelegate<TElem> NewPrimitiveArray { get; }
		internal GetArrayElementsDelegate<TElem> GetArrayElements { get; }
		internal ReleaseArrayElementsDelegate<TElem> ReleaseArrayElements { get; }
		internal GetArrayRegionDelegate<TElem> GetArrayRegion { get; }
		internal SetArrayRegionDelegate<TElem> SetArrayRegion { get; }
	}
}
