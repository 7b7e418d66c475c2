using System;
using System.Threading;

/// <summary>
/// Same single-release, reader/writer-locked ownership as the other native bases, for a NativeComponent
/// pointer.
/// </summary>
public abstract class NativeBufferBase2 : IDisposable
{
	private readonly ReaderWriterLock nativeLock = new ReaderWriterLock();

	private unsafe a69* native;

	private protected abstract unsafe bool ReleaseNative(a69* nativePointer);

	internal unsafe a69* Native
	{
		get
		{
			ReadLockScope scope = null;
			try
			{
				scope = new ReadLockScope(nativeLock);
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

	private protected unsafe a69* RawNative => native;

	private protected unsafe NativeBufferBase2(a69* nativePointer)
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
			a69* ptr = native;
			if (ptr != null)
			{
				// A false result leaves the buffer attached so a later call can retry.
				if (!ReleaseNative(ptr))
				{
					return;
				}
				// Runs before the pointer is cleared so the hook can still reach it.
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

	protected virtual void Dispose10(bool disposing)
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
		Dispose10(true);
		GC.SuppressFinalize(this);
	}
}
