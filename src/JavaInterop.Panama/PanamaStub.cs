/*
 * Holds the native address of a Panama upcall stub; an address of zero counts as the default,
 * unset stub.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace JavaInterop.Panama;

[EditorBrowsable(EditorBrowsableState.Never)]
public record struct PanamaStub (IntPtr Address) {
	public PanamaStub (long address) : this ((IntPtr)address)
	{

	}

    public bool IsDefault {
        [MethodImpl (MethodImplOptions.AggressiveInlining)]
        get => Address == 0;
    }

}
