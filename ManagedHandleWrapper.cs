/*
 * Overrides disposal only to pass the same disposing flag on to ManagedHandleBase; the empty try
 * blocks add no work.
 */
using System.Runtime.InteropServices;

public class ManagedHandleWrapper : ManagedHandleBase
{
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
