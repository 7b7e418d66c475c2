/*
 * Wraps one native I/O pointer behind a ReaderWriterLock: reads through Handle throw
 * ObjectDisposedException once the pointer is null, and ReleaseIoHandle releases it under the
 * write lock. The subclass's TryCloseIo decides success; only on true are OnIoClosing called and
 * the pointer cleared, so a failed close keeps the handle and a later Dispose retries it.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

public abstract class NativeIoBase : IDisposable
{
	private unsafe NativeIoHandle* handle;

	private readonly ReaderWriterLock handleLock = new ReaderWriterLock();

	[return: MarshalAs(UnmanagedType.U1)]
	private protected abstract unsafe bool TryCloseIo(NativeIoHandle* nativeHandle);

	internal unsafe NativeIoHandle* Handle
	{
		get
		{
			ReaderLockGuard readLock = default(ReaderLockGuard);
			try
			{
				readLock = new ReaderLockGuard(this.handleLock);
				this.RequireIoAlive();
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

	private protected unsafe void RequireIoAlive()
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
	/// Gives the pointer with no lock and no null check; after release it is null.
	/// </summary>
	private protected unsafe NativeIoHandle* RawHandle
	{
		get
		{
			return this.handle;
		}
	}

	private protected virtual void OnIoOpened()
	{
	}

	private protected virtual void OnIoClosing()
	{
	}

	private protected unsafe void ReleaseIoHandle()
	{
		WriterLockGuard writeLock = default(WriterLockGuard);
		try
		{
			writeLock = new WriterLockGuard(this.handleLock);
			// With the pointer already null nothing is closed, so Dispose is safe to repeat.
			NativeIoHandle* current = this.handle;
			if (current != null && this.TryCloseIo(current))
			{
				this.OnIoClosing();
				this.handle = null;
			}
		}
		finally
		{
			writeLock.Dispose();
		}
	}

	private protected unsafe NativeIoBase(NativeIoHandle* nativeHandle)
	{
		this.handle = nativeHandle;
		// OnIoOpened is virtual, so a subclass override runs here before that subclass's
		// constructor body.
		this.OnIoOpened();
	}

	private void ReleaseOnFinalize()
	{
		if (this.handleLock != null)
		{
			this.ReleaseIoHandle();
		}
	}

	protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			this.ReleaseIoHandle();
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
