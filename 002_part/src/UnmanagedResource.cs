using System;
using System.Runtime.InteropServices;
using System.Threading;

/// <summary>
/// Holder for a raw NativeContext; null means released, guarded by a reader-writer lock.
/// </summary>
public abstract class UnmanagedResource2 : IDisposable
{
    private protected unsafe UnmanagedResource2(NativeContext* context)
    {
        this.context = context;
        // Virtual call before derived constructors run; overrides must not rely on their own
        // fields.
        this.OnCreated();
    }

    ~UnmanagedResource2()
    {
        this.DisposeCore(false);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    private protected abstract unsafe bool IsHandleValid(NativeContext* context);

    internal unsafe NativeContext* Context
    {
        get
        {
            using (new ReadLockScope(this.contextLock))
            {
                // Checking and reading under one read lock prevents a release slipping in between.
                this.EnsureOpen();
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
            bool flag = this.context != null;
            if (flag)
            {
                return;
            }
            throw new ObjectDisposedException("");
        }
    }

    /// <summary>
    /// Unlocked raw access; may observe null or a concurrent change.
    /// </summary>
    private protected unsafe NativeContext* RawContext
    {
        get
        {
            return this.context;
        }
    }

    private protected virtual void OnCreated()
    {
    }

    private protected virtual void OnReleasing()
    {
    }

    /// <summary>
    /// Returns at once if already released, so repeated calls are harmless.
    /// </summary>
    private protected unsafe void ReleaseHandle()
    {
        using (new WriteLockScope(this.contextLock))
        {
            NativeContext* current = this.context;
            bool flag = current == null;
            if (flag)
            {
                return;
            }
            // An invalid context is left set without calling OnReleasing; the object stays open.
            bool flag2 = !this.IsHandleValid(current);
            if (flag2)
            {
                return;
            }
            // Cleanup runs before the context is cleared and while readers are excluded.
            this.OnReleasing();
            this.context = null;
        }
    }

    private void OnFinalize()
    {
        // The lock can be null when field initialisation never completed.
        bool flag = this.contextLock != null;
        if (flag)
        {
            this.ReleaseHandle();
        }
    }

    protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        bool flag = disposing;
        if (flag)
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
