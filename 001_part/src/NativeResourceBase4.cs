using Microsoft.VisualC;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;
/// <summary>
/// Native handle wrapper with the same lifetime rules as the other bases: a null handle means
/// released.
/// </summary>
public abstract class NativeResourceBase4 : IDisposable
{
	private unsafe gb* handle;

	internal unsafe gb* Handle
	{
		get
		{
			checked
			{
				ReaderLockGuard guard = null;
				try
				{
					guard = new ReaderLockGuard(syncLock);
					// Throws ObjectDisposedException after release instead of returning null.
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

	/// <summary>
	/// Returning false keeps the handle so that Release can be retried.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	private protected abstract unsafe bool ReleaseHandle(gb* p0);

	private protected unsafe void EnsureNotDisposed()
	{
		checked
		{
			ReaderLockGuard guard = null;
			try
			{
				// ReaderWriterLock allows a nested reader, which the Handle getter relies on.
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
	/// No lock and no disposal check; it may return null.
	/// </summary>
	private protected unsafe gb* RawHandle => handle;

	private protected virtual void OnHandleAcquired()
	{
	}

	private protected virtual void OnReleasing()
	{
	}

	/// <summary>
	/// Calling this after a successful release does nothing, because the handle is already null.
	/// </summary>
	private protected unsafe void Release()
	{
		checked
		{
			WriterLockGuard guard = null;
			try
			{
				guard = new WriterLockGuard(syncLock);
				// The handle is cleared only after ReleaseHandle succeeds, and OnReleasing runs
				// first.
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

	/// <summary>
	/// syncLock is assigned before the handle and before the hook.
	/// </summary>
	private protected unsafe NativeResourceBase4(gb* c)
	{
		checked
		{
			syncLock = new ReaderWriterLock();
			handle = c;
			OnHandleAcquired();
		}
	}

	/// <summary>
	/// This guard covers objects whose constructor threw before syncLock was set.
	/// </summary>
	private void ReleaseOnFinalize()
	{
		if (syncLock != null)
		{
			Release();
		}
	}

	protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool c)
	{
		if (c)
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
			DisposeCore(c: true);
			GC.SuppressFinalize(this);
		}
	}
}
