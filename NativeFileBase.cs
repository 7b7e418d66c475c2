/*
 * Keeps one native file pointer under a ReaderWriterLock, handing it out through Handle, which
 * throws ObjectDisposedException once the pointer is null. Closing takes the write lock and calls
 * the subclass's TryCloseFile; only when that returns true does OnFileClosing run and the pointer
 * become null, so a failed close can be retried by another Dispose.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

public abstract class NativeFileBase : IDisposable
{
	private unsafe NativeFileHandle* handle;

	private readonly ReaderWriterLock handleLock = new ReaderWriterLock();

	[return: MarshalAs(UnmanagedType.U1)]
	private protected abstract unsafe bool TryCloseFile(NativeFileHandle* nativeHandle);

	internal unsafe NativeFileHandle* Handle
	{
		get
		{
			ReaderLockGuard readLock = default(ReaderLockGuard);
			try
			{
				readLock = new ReaderLockGuard(this.handleLock);
				this.RequireFileAlive();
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

	private protected unsafe void RequireFileAlive()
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
	/// Reads the pointer without the lock or a null check, so it gives null after the file is
	/// closed.
	/// </summary>
	private protected unsafe NativeFileHandle* RawHandle
	{
		get
		{
			return this.handle;
		}
	}

	private protected virtual void OnFileOpened()
	{
	}

	private protected virtual void OnFileClosing()
	{
	}

	private protected unsafe void ReleaseFileHandle()
	{
		WriterLockGuard writeLock = default(WriterLockGuard);
		try
		{
			writeLock = new WriterLockGuard(this.handleLock);
			// A null pointer skips the close, which makes repeated Dispose calls harmless.
			NativeFileHandle* current = this.handle;
			if (current != null && this.TryCloseFile(current))
			{
				this.OnFileClosing();
				this.handle = null;
			}
		}
		finally
		{
			writeLock.Dispose();
		}
	}

	private protected unsafe NativeFileBase(NativeFileHandle* nativeHandle)
	{
		this.handle = nativeHandle;
		// A subclass override of OnFileOpened runs here, before that subclass's constructor body.
		this.OnFileOpened();
	}

	private void ReleaseOnFinalize()
	{
		if (this.handleLock != null)
		{
			this.ReleaseFileHandle();
		}
	}

	protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			this.ReleaseFileHandle();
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
