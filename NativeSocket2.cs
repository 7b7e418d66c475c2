/*
 * Manages one native socket pointer under a reader-writer lock. Handle reads it under a reader
 * lock after checking it is not null, and ReleaseHandle clears it under a writer lock once IsValid
 * accepts it. Dispose reaches ReleaseHandle through DisposeCore; after that Handle throws
 * ObjectDisposedException.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

public abstract class NativeSocket2 : IDisposable
{
    private unsafe SocketHandle* handle;

    private readonly ReaderWriterLock handleLock = new ReaderWriterLock();

    [return: MarshalAs(UnmanagedType.U1)]
    private protected abstract unsafe bool IsValid(SocketHandle* value);

    internal unsafe SocketHandle* Handle
    {
        get
        {
            using (ReaderLockGuard guard = new ReaderLockGuard(handleLock))
            {
                // A null pointer means already released, and this throws ObjectDisposedException.
                EnsureNotDisposed();
                return handle;
            }
        }
    }

    internal ReaderWriterLock HandleLock => handleLock;

    private protected unsafe void EnsureNotDisposed()
    {
        using (ReaderLockGuard guard = new ReaderLockGuard(handleLock))
        {
            if (handle == null)
            {
                throw new ObjectDisposedException("");
            }
        }
    }

    private protected unsafe SocketHandle* RawHandle
    {
        get
        {
            // No lock and no null check, so it may return null.
            return handle;
        }
    }

    private protected virtual void OnCreated()
    {
    }

    private protected virtual void OnReleasing()
    {
    }

    private protected unsafe void ReleaseHandle()
    {
        using (WriterLockGuard guard = new WriterLockGuard(handleLock))
        {
            SocketHandle* current = handle;
            // Both checks must pass before release; a repeat call finds null and returns.
            if (current != null && IsValid(current))
            {
                OnReleasing();
                // Cleared after OnReleasing, so that hook still sees the pointer via RawHandle.
                handle = null;
            }
        }
    }

    private void ReleaseUnmanaged()
    {
        if (handleLock != null)
        {
            ReleaseHandle();
        }
    }

    protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            ReleaseHandle();
            return;
        }
        // Reaches ReleaseHandle through ReleaseUnmanaged's lock null check.
        ReleaseUnmanaged();
    }

    public void Dispose()
    {
        DisposeCore(true);
        GC.SuppressFinalize(this);
    }

    private protected unsafe NativeSocket2(SocketHandle* value)
    {
        handle = value;
        // Runs inside the base constructor, before any subclass constructor body.
        OnCreated();
    }
}
