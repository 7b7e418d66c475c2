/*
 * Guards one native sector pointer with a ReaderWriterLock: Handle reads it under the read lock
 * and throws ObjectDisposedException once it is null, and ReleaseSectorHandle frees it under the
 * write lock. The subclass's TryReleaseSector must return true for OnSectorClosing to run and the
 * pointer to be cleared; on false the handle stays and a later Dispose tries again.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

public abstract class NativeSectorBase : IDisposable
{
	private unsafe NativeSectorHandle* handle;

	private readonly ReaderWriterLock handleLock = new ReaderWriterLock();

	[return: MarshalAs(UnmanagedType.U1)]
	private protected abstract unsafe bool TryReleaseSector(NativeSectorHandle* nativeHandle);

	internal unsafe NativeSectorHandle* Handle
	{
		get
		{
			ReaderLockGuard readLock = default(ReaderLockGuard);
			try
			{
				readLock = new ReaderLockGuard(this.handleLock);
				this.RequireSectorAlive();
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

	private protected unsafe void RequireSectorAlive()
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
	/// Skips both the lock and the null check that Handle applies, so it yields null after release.
	/// </summary>
	private protected unsafe NativeSectorHandle* RawHandle
	{
		get
		{
			return this.handle;
		}
	}

	private protected virtual void OnSectorOpened()
	{
	}

	private protected virtual void OnSectorClosing()
	{
	}

	private protected unsafe void ReleaseSectorHandle()
	{
		WriterLockGuard writeLock = default(WriterLockGuard);
		try
		{
			writeLock = new WriterLockGuard(this.handleLock);
			// When the pointer is already null nothing is released, so a second Dispose has no
			// effect.
			NativeSectorHandle* current = this.handle;
			if (current != null && this.TryReleaseSector(current))
			{
				this.OnSectorClosing();
				this.handle = null;
			}
		}
		finally
		{
			writeLock.Dispose();
		}
	}

	private protected unsafe NativeSectorBase(NativeSectorHandle* nativeHandle)
	{
		this.handle = nativeHandle;
		// The virtual OnSectorOpened call reaches a subclass override before that subclass's
		// constructor body runs.
		this.OnSectorOpened();
	}

	private void ReleaseOnFinalize()
	{
		if (this.handleLock != null)
		{
			this.ReleaseSectorHandle();
		}
	}

	protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			this.ReleaseSectorHandle();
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
