/*
 * Passes a NativeBlockHandle2 pointer to BlockBase and forwards disposal with the same disposing
 * flag; the empty try blocks add no work.
 */
using System.Runtime.InteropServices;

public class NativeBlockHandle : BlockBase
{
	internal unsafe NativeBlockHandle(NativeBlockHandle2* handle)
		: base(handle)
	{
	}

	protected override void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			try
			{
			}
			finally
			{
				base.DisposeCore(true);
			}
		}
		else
		{
			try
			{
			}
			finally
			{
				base.DisposeCore(false);
			}
		}
	}
}
