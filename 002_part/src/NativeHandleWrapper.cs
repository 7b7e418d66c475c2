/// <summary>
/// ReleaseNative always reports success, so the first Release clears the pointer.
/// </summary>
public class NativeHandleWrapper2 : NativeHandleBase5
{
	private readonly object primarySync = null;

	private readonly object secondarySync = null;

	internal unsafe NativeHandleWrapper2(at4* nativePointer)
		: base(nativePointer)
	{
	}

	private protected override unsafe bool ReleaseNative(at4* nativePointer)
	{
		Module1.d(nativePointer);
		return true;
	}

	private void DisposeManaged()
	{
	}

	protected override void Dispose6(bool disposing)
	{
		if (disposing)
		{
			try
			{
				DisposeManaged();
				return;
			}
			finally
			{
				// In finally so the base release still runs if the managed step throws.
				base.Dispose6(true);
			}
		}
		base.Dispose6(false);
	}
}
