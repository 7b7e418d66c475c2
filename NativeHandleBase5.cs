/*
 * Keeps a NativeHandleWrapperData pointer for a derived class, with nativeLock guarding every read
 * and the single release. Readers go through Native, which returns the pointer or throws
 * ObjectDisposedException after release; RawNative skips both the lock and the check. Release
 * holds the write lock while the derived ReleaseNative runs, then calls OnBeforeRelease and nulls
 * the field, so repeated Dispose calls find null and do nothing.
 */
using System;
using System.Threading;

public abstract class NativeHandleBase5 : IDisposable
{
	private readonly ReaderWriterLock nativeLock = new ReaderWriterLock();

	private unsafe NativeHandleWrapperData* native;

	private protected abstract unsafe bool ReleaseNative(NativeHandleWrapperData* nativePointer);

	internal unsafe NativeHandleWrapperData* Native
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

	/// <summary>
	/// A caller holding a read lock on this blocks Release until it lets go, so the pointer stays
	/// valid meanwhile.
	/// </summary>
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

	private protected unsafe NativeHandleWrapperData* RawNative => native;

	private protected unsafe NativeHandleBase5(NativeHandleWrapperData* nativePointer)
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
			NativeHandleWrapperData* current = native;
			if (current != null)
			{
				if (!ReleaseNative(current))
				{
					return;
				}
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

	protected virtual void DisposeCore(bool disposing)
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
		DisposeCore(true);
		GC.SuppressFinalize(this);
	}
}
