/*
 * Owns a 200-byte native block: CreateNative allocates it through Module1.Allocate, initializes
 * it, and hands the pointer to the UnmanagedHandleBase2 constructor. ReleaseHandle later frees the
 * block with Module1.Deallocate, and disposal adds nothing beyond the base.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
public partial class PointerHandle : UnmanagedHandleBase2
{
	public unsafe PointerHandle()
		: base(CreateNative())
	{
	}

	private protected override unsafe bool ReleaseHandle(PointerHandleData* nativeHandle)
	{
		Module1.Deallocate(nativeHandle);
		// Returning true lets the base clear its pointer, so the block is not freed a second time.
		return true;
	}

	private static unsafe PointerHandleData* CreateNative()
	{
		checked
		{
			PointerHandleData* value = (PointerHandleData*)Module1.Allocate(200u);
			// Set to true just before returning, so the finally frees the block only when
			// InitializePointerHandleData throws.
			bool created = false;
			try
			{
				PointerHandleData* result = null;
				// If Allocate returns null, initialization is skipped and the base receives null,
				// so the object acts as already disposed.
				if (value != null)
				{
					result = Module1.InitializePointerHandleData(value);
				}
				created = true;
				return result;
			}
			finally
			{
				if (!created)
				{
					Module1.Deallocate(value);
				}
			}
		}
	}

	protected override void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			checked
			{
				try
				{
				}
				finally
				{
					base.DisposeCore(disposing: true);
				}
			}
		}
		else
		{
			base.DisposeCore(disposing: false);
		}
	}
}
