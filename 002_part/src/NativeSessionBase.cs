using System;
using System.Threading;

/// <summary>
/// Same single-release, reader/writer-locked ownership as the other native bases, for a NativeSessionHandle pointer.
/// </summary>
public abstract class NativeSessionBase2 : IDisposable
{
	private readonly ReaderWriterLock nativeLock = new ReaderWriterLock();

	private unsafe we* native;

	private protected abstract unsafe bool ReleaseNative(we* nativePointer);

	internal unsafe we* Native
	{
		get
		{
			ReadLockScope scope = null;
			try
			{
				scope = new ReadLockScope(nativeLock);
				EnsureNotDisposed();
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

	private protected unsafe we* RawNative => native;

	private protected unsafe NativeSessionBase2(we* nativePointer)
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
			we* ptr = native;
			if (ptr != null)
			{
				// A false result keeps the session attached so release can be retried.
				if (!ReleaseNative(ptr))
				{
					return;
				}
				// Runs before the pointer is cleared so the hook can still reach the session.
				OnBeforeRelease();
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

	protected virtual void Dispose2(bool disposing)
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
		Dispose2(true);
		GC.SuppressFinalize(this);
	}
}
