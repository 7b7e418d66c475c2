/*
 * Keeps a NativeRecordHandle pointer for a subclass under a ReaderWriterLock. Handle checks the
 * pointer is still set under a read lock, and ReleaseHandle frees it under the write lock through
 * the subclass's TryReleaseHandle. It nulls the pointer only when that call succeeds. Dispose and
 * the finalizer route through DisposeCore to that same release.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

public abstract class NativeHandleHolder3 : IDisposable
{
    private unsafe NativeRecordHandle* handle;

    private readonly ReaderWriterLock handleLock = new ReaderWriterLock();

    private protected unsafe NativeHandleHolder3(NativeRecordHandle* handle)
    {
        this.handle = handle;
        this.OnCreated();
    }

    ~NativeHandleHolder3()
    {
        this.DisposeCore(false);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    private protected abstract unsafe bool TryReleaseHandle(NativeRecordHandle* handle);

    internal unsafe NativeRecordHandle* Handle
    {
        get
        {
            using (new ReadLockScope(this.handleLock))
            {
                this.EnsureOpen();
                return this.handle;
            }
        }
    }

    internal ReaderWriterLock HandleLock
    {
        get
        {
            // Internal callers can hold this lock's read side to keep ReleaseHandle, which needs
            // the write side, from freeing the pointer while they use it.
            return this.handleLock;
        }
    }

    private protected unsafe void EnsureOpen()
    {
        using (new ReadLockScope(this.handleLock))
        {
            if (this.handle != null)
            {
                return;
            }
            throw new ObjectDisposedException("");
        }
    }

    private protected unsafe NativeRecordHandle* RawHandle
    {
        get
        {
            // This bypasses the lock and the open check, so it may return null after release.
            return this.handle;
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
        using (new WriteLockScope(this.handleLock))
        {
            NativeRecordHandle* current = this.handle;
            if (current == null)
            {
                return;
            }
            if (!this.TryReleaseHandle(current))
            {
                return;
            }
            this.OnReleasing();
            // Nulling last, under the write lock, means readers inside the lock see either the
            // live pointer or an ObjectDisposedException.
            this.handle = null;
        }
    }

    private void OnFinalize()
    {
        if (this.handleLock != null)
        {
            this.ReleaseHandle();
        }
    }

    protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.ReleaseHandle();
        }
        else
        {
            this.OnFinalize();
        }
    }

    public void Dispose()
    {
        this.DisposeCore(true);
        GC.SuppressFinalize(this);
    }
}
