/// <summary>
/// Concrete NativeHandleBase5 that passes its pointer to Module1.ReleaseHandleWrapper and always
/// reports success, so the base clears the field after one release. On disposing, the empty
/// DisposeManaged runs first, and the finally still reaches base.DisposeCore(true) despite the
/// return.
/// </summary>
public class NativeHandleWrapper2 : NativeHandleBase5
{
	private readonly object primarySync = null;

	private readonly object secondarySync = null;

	internal unsafe NativeHandleWrapper2(NativeHandleWrapperData* nativePointer)
		: base(nativePointer)
	{
	}

	private protected override unsafe bool ReleaseNative(NativeHandleWrapperData* nativePointer)
	{
		Module1.ReleaseHandleWrapper(nativePointer);
		return true;
	}

	private void DisposeManaged()
	{
	}

	protected override void DisposeCore(bool disposing)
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
				base.DisposeCore(true);
			}
		}
		base.DisposeCore(false);
	}
}
