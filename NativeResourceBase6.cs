/*
 * Owns one native resource pointer behind a ReaderWriterLock. Handle returns it under the read
 * lock after RequireAlive, which throws ObjectDisposedException once the pointer is null.
 * ReleaseNativeHandle takes the write lock and calls the subclass's TryReleaseHandle; only a true
 * result runs OnReleasing and clears the pointer, so a failed release leaves it in place for
 * another try.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

public abstract class NativeResourceBase6 : IDisposable
{
	private unsafe NativeResourceHandle* handle;

	private readonly ReaderWriterLock handleLock = new ReaderWriterLock();

	[return: MarshalAs(UnmanagedType.U1)]
	private protected abstract unsafe bool TryReleaseHandle(NativeResourceHandle* nativeHandle);

	internal unsafe NativeResourceHandle* Handle
	{
		get
		{
			ReaderLockGuard readLock = default(ReaderLockGuard);
			try
			{
				readLock = new ReaderLockGuard(this.handleLock);
				this.RequireAlive();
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

	private protected unsafe void RequireAlive()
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
	/// No lock and no null check here, unlike Handle; the value is null after release.
	/// </summary>
	private protected unsafe NativeResourceHandle* RawHandle
	{
		get
		{
			return this.handle;
		}
	}

	private protected virtual void OnInitialized()
	{
	}

	private protected virtual void OnReleasing()
	{
	}

	private protected unsafe void ReleaseNativeHandle()
	{
		WriterLockGuard writeLock = default(WriterLockGuard);
		try
		{
			writeLock = new WriterLockGuard(this.handleLock);
			// A pointer already null is left alone, so repeated Dispose calls do nothing further.
			NativeResourceHandle* current = this.handle;
			if (current != null && this.TryReleaseHandle(current))
			{
				this.OnReleasing();
				this.handle = null;
			}
		}
		finally
		{
			writeLock.Dispose();
		}
	}

	private protected unsafe NativeResourceBase6(NativeResourceHandle* nativeHandle)
	{
		this.handle = nativeHandle;
		// Being virtual, OnInitialized can run a subclass override before that subclass's
		// constructor body.
		this.OnInitialized();
	}

	private void ReleaseOnFinalize()
	{
		if (this.handleLock != null)
		{
			this.ReleaseNativeHandle();
		}
	}

	protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			this.ReleaseNativeHandle();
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
