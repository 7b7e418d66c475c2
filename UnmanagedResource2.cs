/*
 * Owns a NativeContext pointer for a subclass, with a ReaderWriterLock around every access.
 * Context and EnsureOpen read it on the read side and throw ObjectDisposedException once it is
 * gone. ReleaseHandle takes the write side, lets TryReleaseHandle free the pointer, and nulls it
 * only on success. Dispose and the finalizer both reach that release through DisposeCore.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

public abstract class UnmanagedResource2 : IDisposable
{
    private protected unsafe UnmanagedResource2(NativeContext* context)
    {
        this.context = context;
        this.OnCreated();
    }

    ~UnmanagedResource2()
    {
        this.DisposeCore(false);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    private protected abstract unsafe bool TryReleaseHandle(NativeContext* context);

    internal unsafe NativeContext* Context
    {
        get
        {
            using (new ReadLockScope(this.contextLock))
            {
                this.EnsureOpen();
                // EnsureOpen re-enters the read lock already held here, which ReaderWriterLock
                // allows for the same thread.
                return this.context;
            }
        }
    }

    internal ReaderWriterLock ContextLock
    {
        get
        {
            return this.contextLock;
        }
    }

    private protected unsafe void EnsureOpen()
    {
        using (new ReadLockScope(this.contextLock))
        {
            if (this.context != null)
            {
                return;
            }
            throw new ObjectDisposedException("");
        }
    }

    private protected unsafe NativeContext* RawContext
    {
        get
        {
            // This skips the lock and the check, so it returns null once the context has been
            // released.
            return this.context;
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
        using (new WriteLockScope(this.contextLock))
        {
            NativeContext* current = this.context;
            if (current == null)
            {
                return;
            }
            if (!this.TryReleaseHandle(current))
            {
                return;
            }
            this.OnReleasing();
            // The pointer is cleared last, still under the write lock, so later callers of Context
            // get ObjectDisposedException and a second release returns early.
            this.context = null;
        }
    }

    private void OnFinalize()
    {
        if (this.contextLock != null)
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

    private unsafe NativeContext* context;

    private readonly ReaderWriterLock contextLock = new ReaderWriterLock();
}
