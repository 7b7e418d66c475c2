/*
 * Owns one NativeComponent pointer for a derived class and frees it at most once under nativeLock.
 * Native and EnsureNotDisposed take a read scope and throw ObjectDisposedException once the field
 * is null. Release takes a write scope, asks the derived ReleaseNative to free the pointer and
 * nulls the field only when that returns true. Dispose goes through DisposeCore(true) to Release
 * and then suppresses finalization.
 */
using System;
using System.Threading;

/// <summary>
/// Same single-release, reader/writer-locked ownership as the other native bases, for a NativeComponent
/// pointer.
/// </summary>
public abstract class NativeBufferBase2 : IDisposable
{
	private readonly ReaderWriterLock nativeLock = new ReaderWriterLock();

	private unsafe NativeComponent* native;

	private protected abstract unsafe bool ReleaseNative(NativeComponent* nativePointer);

	internal unsafe NativeComponent* Native
	{
		get
		{
			ReadLockScope scope = null;
			try
			{
				scope = new ReadLockScope(nativeLock);
				this.EnsureNotDisposed();
				return native;
			}
			finally
			{
				scope?.Dispose();
			}
		}
	}

	internal ReaderWriterLock NativeLock => nativeLock;

	private protected unsafe void EnsureNotDisposed()
	{
		ReadLockScope scope = null;
		try
		{
			scope = new ReadLockScope(nativeLock);
			if (native == null)
			{
				throw new ObjectDisposedException("");
			}
		}
		finally
		{
			scope?.Dispose();
		}
	}

	private protected unsafe NativeComponent* RawNative => native;

	private protected unsafe NativeBufferBase2(NativeComponent* nativePointer)
	{
		native = nativePointer;
		// As a virtual call from the base constructor, an override runs before any derived
		// constructor body.
		OnAttached();
	}

	private protected virtual void OnAttached()
	{
	}

	private protected virtual void OnBeforeRelease()
	{
	}

	private protected unsafe void Release()
	{
		WriteLockScope scope = null;
		try
		{
			scope = new WriteLockScope(nativeLock);
			NativeComponent* current = native;
			if (current != null)
			{
				// On false the pointer stays set, so the object still counts as live and a later
				// Release tries again.
				if (!ReleaseNative(current))
				{
					return;
				}
				OnBeforeRelease();
				native = null;
			}
		}
		finally
		{
			scope?.Dispose();
		}
	}

	private void DisposeManaged()
	{
		Release();
	}

	private void DisposeUnmanaged()
	{
		if (nativeLock != null)
		{
			Release();
		}
	}

	protected virtual void DisposeCore(bool disposing)
	{
		if (disposing)
		{
			Release();
			return;
		}
		DisposeUnmanaged();
	}

	public void Dispose()
	{
		DisposeCore(true);
		GC.SuppressFinalize(this);
	}
}
