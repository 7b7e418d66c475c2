/*
 * Wraps a NativeHandle pointer for a subclass, with a ReaderWriterLock guarding every read and the
 * release. Handle and EnsureOpen throw ObjectDisposedException once the pointer is null.
 * ReleaseHandle calls the subclass's TryReleaseHandle under the write lock and clears the pointer
 * only on success. Both Dispose and the finalizer funnel into ReleaseHandle.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

public abstract class NativeResource : IDisposable
{
    private protected unsafe NativeResource(NativeHandle* handle)
    {
        this.handle = handle;
        // This virtual hook runs during base construction, before any derived constructor body, so
        // overrides must not rely on derived fields.
        this.OnCreated();
    }

    ~NativeResource()
    {
        this.DisposeCore(false);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    private protected abstract unsafe bool TryReleaseHandle(NativeHandle* handle);

    internal unsafe NativeHandle* Handle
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

    private protected unsafe NativeHandle* RawHandle
    {
        get
        {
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
            NativeHandle* current = this.handle;
            if (current == null)
            {
                return;
            }
            // On failure the pointer stays set and OnReleasing is skipped, leaving a retry to a
            // later Dispose or the finalizer.
            if (!this.TryReleaseHandle(current))
            {
                return;
            }
            this.OnReleasing();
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

    private unsafe NativeHandle* handle;

    private readonly ReaderWriterLock handleLock = new ReaderWriterLock();
}
