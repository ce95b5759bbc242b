/*
 * Copies .NET strings into unmanaged memory as an 8-byte length prefix followed by UTF-16
 * little-endian bytes, and reads that layout back. Each allocated PanamaString must be released
 * with Free.
 */
using System;
using System.Text;

namespace JavaInterop.Panama;

public record struct PanamaString (long Address) {
	public void Free () => System.Runtime.InteropServices.Marshal.FreeHGlobal ((IntPtr)Address);
}


public static class PanamaStringHelpers {
	// All strings uses UTF_16_LE encoding
	static readonly Encoding UTF_16_LE = new UnicodeEncoding (false, true);

	public static unsafe PanamaString AllocateStringOffHeap (string value)
	{
		byte [] strBytes = UTF_16_LE.GetBytes (value);
		// The extra 8 bytes hold the byte count as a long; for "ab", 4 bytes plus 8 gives 12.
		IntPtr ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal (strBytes.Length + 8);
		System.Runtime.InteropServices.Marshal.Copy (new long [] { strBytes.Length }, 0, ptr, 1);
		System.Runtime.InteropServices.Marshal.Copy (strBytes, 0, ptr + 8, strBytes.Length);
		return new PanamaString (ptr);
	}

	public static unsafe string ToCsharpString (this PanamaString panamaString)
	{
		// The prefix is a byte count, not a character count.
		var length = *(long*)panamaString.Address;
		if (length > int.MaxValue)
			throw new Panama.Exceptions.JavaInteropPanamaException ("Java returned the length of string that does not fit to integer.");
		var bytes = new Span<byte> ((void*)(panamaString.Address + 8), (int)length);
		return UTF_16_LE.GetString (bytes);
	}
}
