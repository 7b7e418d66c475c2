/*
 * Abstract owner of one native DeviceSessionHandle pointer, with a ReaderWriterLock so that reads
 * and release do not race. Reads go through Handle under a reader lock and throw
 * ObjectDisposedException once the pointer is null. Release takes the writer lock, asks the
 * derived ReleaseHandle to free the pointer, and clears it only when that returns true. Dispose
 * and DisposeCore(false) both end in Release, so after a successful release later calls do
 * nothing.
 */
using Microsoft.VisualC;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;
public abstract class NativeResourceBase4 : IDisposable
{
	private unsafe DeviceSessionHandle* handle;

	internal unsafe DeviceSessionHandle* Handle
	{
		get
		{
			checked
			{
				ReaderLockGuard guard = null;
				try
				{
					guard = new ReaderLockGuard(syncLock);
					// The check and the read share one reader hold, so the pointer returned is
					// non-null at the moment it is returned.
					EnsureNotDisposed();
					return handle;
				}
				finally
				{
					if (guard != null)
					{
						guard.Dispose();
					}
				}
			}
		}
	}

	internal ReaderWriterLock SyncLock => syncLock;

	private readonly ReaderWriterLock syncLock;

	[return: MarshalAs(UnmanagedType.U1)]
	private protected abstract unsafe bool ReleaseHandle(DeviceSessionHandle* nativeHandle);

	private protected unsafe void EnsureNotDisposed()
	{
		checked
		{
			ReaderLockGuard guard = null;
			try
			{
				guard = new ReaderLockGuard(syncLock);
				// A null handle means either an earlier successful Release or a null passed to the
				// constructor; both cases throw.
				if (handle == null)
				{
					throw new ObjectDisposedException("");
				}
			}
			finally
			{
				if (guard != null)
				{
					guard.Dispose();
				}
			}
		}
	}

	/// <summary>
	/// Unlocked and unchecked read for derived code, which can return null after a release.
	/// </summary>
	private protected unsafe DeviceSessionHandle* RawHandle => handle;

	private protected virtual void OnHandleAcquired()
	{
	}

	private protected virtual void OnReleasing()
	{
	}

	private protected unsafe void Release()
	{
		checked
		{
			WriterLockGuard guard = null;
			try
			{
				guard = new WriterLockGuard(syncLock);
				// If ReleaseHandle returns false, the pointer is kept and OnReleasing is skipped,
				// so a later Release tries again.
				if (handle != null && ReleaseHandle(handle))
				{
					// Runs while the writer lock is still held and before the field is cleared.
					OnReleasing();
					handle = null;
				}
			}
			finally
			{
				if (guard != null)
				{
					guard.Dispose();
				}
			}
		}
	}

	private protected unsafe NativeResourceBase4(DeviceSessionHandle* nativeHandle)
	{
		checked
		{
			// OnHandleAcquired is virtual and is called here, before any derived constructor body
			// has run.
			syncLock = new ReaderWriterLock();
			handle = nativeHandle;
			OnHandleAcquired();
		}
	}

	private void ReleaseOnFinalize()
	{
		// syncLock is null only if construction stopped before assigning it, and in that case
		// Release is skipped.
		if (syncLock != null)
		{
			Release();
		}
	}

	protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			Release();
		}
		else
		{
			ReleaseOnFinalize();
		}
	}

	public void Dispose()
	{
		checked
		{
			DisposeCore(disposing: true);
			GC.SuppressFinalize(this);
		}
	}
}
