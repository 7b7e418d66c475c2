using System;
using System.Threading;

/// <summary>
/// Same single-release, reader/writer-locked ownership as the other native bases, for a NativeWrapperData
/// pointer.
/// </summary>
public abstract class NativeObjectBase2 : IDisposable
{
	private readonly ReaderWriterLock nativeLock = new ReaderWriterLock();

	private unsafe ajh* native;

	private protected abstract unsafe bool ReleaseNative(ajh* nativePointer);

	internal unsafe ajh* Native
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

	private protected unsafe ajh* RawNative => native;

	private protected unsafe NativeObjectBase2(ajh* nativePointer)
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
			ajh* ptr = native;
			if (ptr != null)
			{
				// A false result keeps the pointer so release can be retried.
				if (!ReleaseNative(ptr))
				{
					return;
				}
				// Runs before the pointer is cleared so overrides can still use it.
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

	protected virtual void Dispose3(bool disposing)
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
		Dispose3(true);
		GC.SuppressFinalize(this);
	}
}
