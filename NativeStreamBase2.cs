/*
 * Holds one native stream pointer under a ReaderWriterLock. Handle returns it with the read lock
 * held and throws ObjectDisposedException once it is null. ReleaseStreamHandle takes the write
 * lock and asks the subclass's TryCloseStream to close it; only when that returns true do
 * OnStreamClosing run and the pointer become null, so a failed close can be repeated by another
 * Dispose.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

public abstract class NativeStreamBase2 : IDisposable
{
	private unsafe NativeStreamHandle* handle;

	private readonly ReaderWriterLock handleLock = new ReaderWriterLock();

	[return: MarshalAs(UnmanagedType.U1)]
	private protected abstract unsafe bool TryCloseStream(NativeStreamHandle* nativeHandle);

	internal unsafe NativeStreamHandle* Handle
	{
		get
		{
			ReaderLockGuard readLock = default(ReaderLockGuard);
			try
			{
				readLock = new ReaderLockGuard(this.handleLock);
				this.RequireStreamAlive();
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

	private protected unsafe void RequireStreamAlive()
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
	/// Reads the field without the lock or a null check, returning null once the stream is closed.
	/// </summary>
	private protected unsafe NativeStreamHandle* RawHandle
	{
		get
		{
			return this.handle;
		}
	}

	private protected virtual void OnStreamOpened()
	{
	}

	private protected virtual void OnStreamClosing()
	{
	}

	private protected unsafe void ReleaseStreamHandle()
	{
		WriterLockGuard writeLock = default(WriterLockGuard);
		try
		{
			writeLock = new WriterLockGuard(this.handleLock);
			// A null pointer means already closed, so the close is skipped and Dispose may be
			// called again.
			NativeStreamHandle* current = this.handle;
			if (current != null && this.TryCloseStream(current))
			{
				this.OnStreamClosing();
				this.handle = null;
			}
		}
		finally
		{
			writeLock.Dispose();
		}
	}

	private protected unsafe NativeStreamBase2(NativeStreamHandle* nativeHandle)
	{
		this.handle = nativeHandle;
		// OnStreamOpened is virtual, so a subclass override runs before that subclass's own
		// constructor body.
		this.OnStreamOpened();
	}

	private void ReleaseOnFinalize()
	{
		if (this.handleLock != null)
		{
			this.ReleaseStreamHandle();
		}
	}

	protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			this.ReleaseStreamHandle();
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
