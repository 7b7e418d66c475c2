/*
 * Owns one NativeSource pointer for a subclass and guards it with a ReaderWriterLock. Readers go
 * through Source or EnsureOpen, which throw ObjectDisposedException once the pointer is null.
 * ReleaseHandle takes the write side and asks the subclass's TryReleaseHandle to free the pointer,
 * clearing it only if that returns true. Dispose and the finalizer both end in ReleaseHandle, so a
 * successful release happens at most once.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

public abstract class NativeBuffer : IDisposable
{
    private readonly ReaderWriterLock sourceLock = new ReaderWriterLock();

    [return: MarshalAs(UnmanagedType.U1)]
    private protected abstract unsafe bool TryReleaseHandle(NativeSource* source);

    internal unsafe NativeSource* Source
    {
        get
        {
            using (new ReadLockScope(this.sourceLock))
            {
                this.EnsureOpen();
                return this.source;
            }
        }
    }

    internal ReaderWriterLock SourceLock
    {
        get
        {
            return this.sourceLock;
        }
    }

    private protected unsafe void EnsureOpen()
    {
        using (new ReadLockScope(this.sourceLock))
        {
            if (this.source != null)
            {
                return;
            }
            throw new ObjectDisposedException("");
        }
    }

    private protected unsafe NativeSource* RawSource
    {
        get
        {
            return this.source;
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
        using (new WriteLockScope(this.sourceLock))
        {
            NativeSource* current = this.source;
            if (current == null)
            {
                return;
            }
            // A false result leaves the pointer in place, so a later Dispose or the finalizer can
            // try again; OnReleasing runs only after a successful release.
            if (!this.TryReleaseHandle(current))
            {
                return;
            }
            this.OnReleasing();
            this.source = null;
        }
    }

    private protected unsafe NativeBuffer(NativeSource* source)
    {
        this.source = source;
        // This is a virtual call from the constructor, so an override runs before any derived
        // constructor body has set its own fields.
        this.OnCreated();
    }

    ~NativeBuffer()
    {
        this.DisposeCore(false);
    }

    private void OnFinalize()
    {
        if (this.sourceLock != null)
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

    private unsafe NativeSource* source;
}
