using System;
using System.Threading;

/// <summary>
/// Same single-release, reader/writer-locked ownership as the other native bases, for a NativeExtension
/// pointer.
/// </summary>
public abstract class NativeResourceBase5 : IDisposable
{
	private readonly ReaderWriterLock nativeLock = new ReaderWriterLock();

	private unsafe lg* native;

	private protected abstract unsafe bool ReleaseNative(lg* nativePointer);

	internal unsafe lg* Native
	{
		get
		{
			ReadLockScope scope = null;
			try
			{
				scope = new ReadLockScope(nativeLock);
				// Checked under the read lock so the returned pointer was live at the time of
				// reading.
				this.EnsureNotDisposed();
				return native;
			}
			finally
			{
				scope?.Dispose();
			}
		}
	}

	internal ReaderWriterLock NativeLock => nativeLock;

	private protected unsafe void EnsureNotDisposed()
	{
		ReadLockScope scope = null;
		try
		{
			scope = new ReadLockScope(nativeLock);
			if (native == null)
			{
				throw new ObjectDisposedException("");
			}
		}
		finally
		{
			scope?.Dispose();
		}
	}

	private protected unsafe lg* RawNative => native;

	private protected unsafe NativeResourceBase5(lg* nativePointer)
	{
		native = nativePointer;
		OnAttached();
	}

	private protected virtual void OnAttached()
	{
	}

	private protected virtual void OnBeforeRelease()
	{
	}

	private protected unsafe void Release()
	{
		WriteLockScope scope = null;
		try
		{
			scope = new WriteLockScope(nativeLock);
			lg* ptr = native;
			if (ptr != null)
			{
				// On a false result the pointer stays set and Release may be called again.
				if (!ReleaseNative(ptr))
				{
					return;
				}
				OnBeforeRelease();
				// Cleared last, after OnBeforeRelease, so a failing hook leaves the handle live.
				native = null;
			}
		}
		finally
		{
			scope?.Dispose();
		}
	}

	private void DisposeManaged()
	{
		Release();
	}

	private void DisposeUnmanaged()
	{
		if (nativeLock != null)
		{
			Release();
		}
	}

	protected virtual void Dispose9(bool disposing)
	{
		if (disposing)
		{
			Release();
			return;
		}
		DisposeUnmanaged();
	}

	public void Dispose()
	{
		Dispose9(true);
		GC.SuppressFinalize(this);
	}
}
