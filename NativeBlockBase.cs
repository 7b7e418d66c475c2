/*
 * Holds one native block pointer behind a ReaderWriterLock: Handle returns it under the read lock
 * and throws ObjectDisposedException once it is null, while ReleaseBlockHandle frees it under the
 * write lock. A subclass supplies TryFreeBlock, and the pointer is cleared, after OnBlockClosing,
 * only when that returns true, so a failed free leaves the object usable and a later Dispose tries
 * again.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

public abstract class NativeBlockBase : IDisposable
{
	private unsafe NativeBlockHandle2* handle;

	private readonly ReaderWriterLock handleLock = new ReaderWriterLock();

	[return: MarshalAs(UnmanagedType.U1)]
	private protected abstract unsafe bool TryFreeBlock(NativeBlockHandle2* nativeHandle);

	internal unsafe NativeBlockHandle2* Handle
	{
		get
		{
			ReaderLockGuard readLock = default(ReaderLockGuard);
			try
			{
				readLock = new ReaderLockGuard(this.handleLock);
				this.RequireBlockAlive();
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

	private protected unsafe void RequireBlockAlive()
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
	/// Unlike Handle, this takes no lock and does no null check, so it returns null after release.
	/// </summary>
	private protected unsafe NativeBlockHandle2* RawHandle
	{
		get
		{
			return this.handle;
		}
	}

	private protected virtual void OnBlockOpened()
	{
	}

	private protected virtual void OnBlockClosing()
	{
	}

	private protected unsafe void ReleaseBlockHandle()
	{
		WriterLockGuard writeLock = default(WriterLockGuard);
		try
		{
			writeLock = new WriterLockGuard(this.handleLock);
			// Once the pointer is null nothing is freed again, so Dispose can be called
			// repeatedly.
			NativeBlockHandle2* current = this.handle;
			if (current != null && this.TryFreeBlock(current))
			{
				this.OnBlockClosing();
				this.handle = null;
			}
		}
		finally
		{
			writeLock.Dispose();
		}
	}

	private protected unsafe NativeBlockBase(NativeBlockHandle2* nativeHandle)
	{
		this.handle = nativeHandle;
		// This virtual call runs a subclass override before that subclass's own constructor body
		// has run.
		this.OnBlockOpened();
	}

	private void ReleaseOnFinalize()
	{
		if (this.handleLock != null)
		{
			this.ReleaseBlockHandle();
		}
	}

	protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			this.ReleaseBlockHandle();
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
