/*
 * Holds one native pointer behind a reader/writer lock. Readers take a read lock to check and
 * fetch the pointer, and Release takes the write lock to pass it to ReleaseNative and then clear
 * it. Once the pointer is cleared, Native and EnsureNotDisposed throw ObjectDisposedException, and
 * further Release calls do nothing.
 */
using System;
using System.Threading;

/// <summary>
/// Same single-release, reader/writer-locked ownership as the other native bases, for a NativeWrapperData
/// pointer.
/// </summary>
public abstract class NativeObjectBase2 : IDisposable
{
	private readonly ReaderWriterLock nativeLock = new ReaderWriterLock();

	private unsafe NativeWrapperData* native;

	private protected abstract unsafe bool ReleaseNative(NativeWrapperData* nativePointer);

	internal unsafe NativeWrapperData* Native
	{
		get
		{
			ReadLockScope scope = null;
			try
			{
				scope = new ReadLockScope(nativeLock);
				// This takes the read lock a second time, which ReaderWriterLock allows for a
				// thread that already holds one.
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

	/// <summary>
	/// Reads the pointer with no lock and no disposed check, so the result may be null.
	/// </summary>
	private protected unsafe NativeWrapperData* RawNative => native;

	private protected unsafe NativeObjectBase2(NativeWrapperData* nativePointer)
	{
		native = nativePointer;
		// OnAttached runs from the base constructor, before any derived constructor body has run.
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
			NativeWrapperData* current = native;
			if (current != null)
			{
				// A false result keeps the pointer so release can be retried.
				if (!ReleaseNative(current))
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

	/// <summary>
	/// Both paths end in Release, so a second Dispose finds the pointer null and does nothing.
	/// </summary>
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
