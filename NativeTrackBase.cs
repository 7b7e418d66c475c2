/*
 * Keeps one native track pointer behind a ReaderWriterLock: Handle returns it under the read lock
 * and throws ObjectDisposedException when it is null, and ReleaseTrackHandle frees it under the
 * write lock. The subclass's TryFreeTrack has to return true before OnTrackClosing runs and the
 * pointer is cleared; otherwise the handle stays usable and a later Dispose retries.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

public abstract class NativeTrackBase : IDisposable
{
	private unsafe NativeTrackHandle* handle;

	private readonly ReaderWriterLock handleLock = new ReaderWriterLock();

	[return: MarshalAs(UnmanagedType.U1)]
	private protected abstract unsafe bool TryFreeTrack(NativeTrackHandle* nativeHandle);

	internal unsafe NativeTrackHandle* Handle
	{
		get
		{
			ReaderLockGuard readLock = default(ReaderLockGuard);
			try
			{
				readLock = new ReaderLockGuard(this.handleLock);
				this.RequireTrackAlive();
				return this.handle;
			}
			finally
			{
				readLock.Dispose();
			}
		}
	}

	internal ReaderWriterLock HandleLock
	{
		get
		{
			return this.handleLock;
		}
	}

	private protected unsafe void RequireTrackAlive()
	{
		ReaderLockGuard readLock = default(ReaderLockGuard);
		try
		{
			readLock = new ReaderLockGuard(this.handleLock);
			if (this.handle == null)
			{
				throw new ObjectDisposedException("");
			}
		}
		finally
		{
			readLock.Dispose();
		}
	}

	/// <summary>
	/// Returns the pointer without locking or a null check, so it is null after the track is freed.
	/// </summary>
	private protected unsafe NativeTrackHandle* RawHandle
	{
		get
		{
			return this.handle;
		}
	}

	private protected virtual void OnTrackOpened()
	{
	}

	private protected virtual void OnTrackClosing()
	{
	}

	private protected unsafe void ReleaseTrackHandle()
	{
		WriterLockGuard writeLock = default(WriterLockGuard);
		try
		{
			writeLock = new WriterLockGuard(this.handleLock);
			// Nothing is freed once the pointer is null, so repeated Dispose calls are harmless.
			NativeTrackHandle* current = this.handle;
			if (current != null && this.TryFreeTrack(current))
			{
				this.OnTrackClosing();
				this.handle = null;
			}
		}
		finally
		{
			writeLock.Dispose();
		}
	}

	private protected unsafe NativeTrackBase(NativeTrackHandle* nativeHandle)
	{
		this.handle = nativeHandle;
		// A subclass override of OnTrackOpened runs here, ahead of that subclass's constructor
		// body.
		this.OnTrackOpened();
	}

	private void ReleaseOnFinalize()
	{
		if (this.handleLock != null)
		{
			this.ReleaseTrackHandle();
		}
	}

	protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			this.ReleaseTrackHandle();
		}
		else
		{
			this.ReleaseOnFinalize();
		}
	}

	public void Dispose()
	{
		this.DisposeCore(true);
		GC.SuppressFinalize(this);
	}
}
