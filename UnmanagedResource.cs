/*
 * Abstract holder of one native EventSinkHandle pointer whose freeing is left to subclasses
 * through ReleaseHandle. Every read of the pointer except RawHandle happens under the reader side
 * of a ReaderWriterLock, and Release works under the writer side, so a release waits for reads in
 * progress. The pointer becomes null only after ReleaseHandle returns true, and a null pointer is
 * what makes Handle and EnsureNotDisposed throw ObjectDisposedException.
 */
using Microsoft.VisualC;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;
public abstract class UnmanagedResource : IDisposable
{
	private unsafe EventSinkHandle* handle;

	internal unsafe EventSinkHandle* Handle
	{
		get
		{
			checked
			{
				ReaderLockGuard guard = null;
				try
				{
					guard = new ReaderLockGuard(syncLock);
					EnsureNotDisposed();
					// Returned right after the disposal check; once the guard is disposed, the
					// caller's copy can outlive a later release.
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
	private protected abstract unsafe bool ReleaseHandle(EventSinkHandle* nativeHandle);

	private protected unsafe void EnsureNotDisposed()
	{
		checked
		{
			ReaderLockGuard guard = null;
			try
			{
				guard = new ReaderLockGuard(syncLock);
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
	/// Reads the field without locking or checking, for code such as ReleaseHandle overrides that
	/// runs inside Release.
	/// </summary>
	private protected unsafe EventSinkHandle* RawHandle => handle;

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
				// A false result from ReleaseHandle leaves the pointer set, so the object stays
				// usable and Dispose can be called again to retry.
				if (handle != null && ReleaseHandle(handle))
				{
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

	private protected unsafe UnmanagedResource(EventSinkHandle* nativeHandle)
	{
		checked
		{
			// The lock has to exist before OnHandleAcquired runs, because any override that
			// touches Handle or SyncLock needs it.
			syncLock = new ReaderWriterLock();
			handle = nativeHandle;
			OnHandleAcquired();
		}
	}

	private void ReleaseOnFinalize()
	{
		// Skips Release when construction failed before the lock was created.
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

	/// <summary>
	/// If DisposeCore throws, SuppressFinalize is never reached and the finalizer path stays
	/// active.
	/// </summary>
	public void Dispose()
	{
		checked
		{
			DisposeCore(disposing: true);
			GC.SuppressFinalize(this);
		}
	}
}
