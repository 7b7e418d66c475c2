/*
 * Wraps one NativeExtension pointer. Native returns it under a read lock after EnsureNotDisposed
 * confirms it is non-null, and Release frees it under the write lock by delegating to the abstract
 * ReleaseNative. The field becomes null only after a successful release, and later calls test that
 * null to report disposal or to skip a second release. Both Dispose and DisposeCore(false) end in
 * Release.
 */
using System;
using System.Threading;

/// <summary>
/// Same single-release, reader/writer-locked ownership as the other native bases, for a NativeExtension
/// pointer.
/// </summary>
public abstract class NativeResourceBase5 : IDisposable
{
	private readonly ReaderWriterLock nativeLock = new ReaderWriterLock();

	private unsafe NativeExtension* native;

	private protected abstract unsafe bool ReleaseNative(NativeExtension* nativePointer);

	internal unsafe NativeExtension* Native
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

	private protected unsafe NativeExtension* RawNative => native;

	private protected unsafe NativeResourceBase5(NativeExtension* nativePointer)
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
			NativeExtension* current = native;
			if (current != null)
			{
				if (!ReleaseNative(current))
				{
					return;
				}
				// Runs after the native side is freed but before the field is cleared, with the
				// write lock held, so an override still sees the old RawNative and no reader
				// interleaves.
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
