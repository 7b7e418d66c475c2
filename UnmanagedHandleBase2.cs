/*
 * Abstract base that owns a PointerHandleData pointer and orders access to it with a
 * ReaderWriterLock: readers check and fetch the pointer, and a writer releases it. Derived classes
 * supply ReleaseHandle; PointerHandle is one, freeing its block through Module1.Deallocate.
 * Dispose runs DisposeCore(true) and then suppresses finalization, and both DisposeCore branches
 * reach Release.
 */
using Microsoft.VisualC;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;
public abstract class UnmanagedHandleBase2 : IDisposable
{
	private unsafe PointerHandleData* handle;

	internal unsafe PointerHandleData* Handle
	{
		get
		{
			checked
			{
				ReaderLockGuard guard = null;
				try
				{
					guard = new ReaderLockGuard(syncLock);
					// The check and the read share one reader hold, so a concurrent Release cannot
					// null the pointer between them.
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
	private protected abstract unsafe bool ReleaseHandle(PointerHandleData* nativeHandle);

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
					// Thrown whenever the pointer is null, including when the constructor was
					// given null.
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
	/// No lock and no disposal check: callers get whatever is stored, which is null after a
	/// successful release.
	/// </summary>
	private protected unsafe PointerHandleData* RawHandle => handle;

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
				// Short-circuit: ReleaseHandle is never called on a null pointer, so after a
				// successful release another Dispose does nothing.
				if (handle != null && ReleaseHandle(handle))
				{
					OnReleasing();
					// Cleared only after OnReleasing, so that hook can still read RawHandle.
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

	private void ReleaseOnFinalize()
	{
		// Guards the finalizer path against an object whose constructor never assigned the lock.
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

	private protected unsafe UnmanagedHandleBase2(PointerHandleData* nativeHandle)
	{
		checked
		{
			// OnHandleAcquired is virtual and is called before derived constructor bodies run, so
			// its overrides see their own fields still unset.
			syncLock = new ReaderWriterLock();
			handle = nativeHandle;
			OnHandleAcquired();
		}
	}
}
