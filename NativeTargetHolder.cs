/*
 * Holds a NativeTarget pointer for a subclass behind a ReaderWriterLock. Target verifies under a
 * read lock that the pointer has not been released and throws ObjectDisposedException if it has.
 * ReleaseHandle frees the pointer under the write lock via TryReleaseHandle and clears it only
 * when that succeeds. Dispose and the finalizer each call DisposeCore, which leads to that single
 * release path.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

public abstract class NativeTargetHolder : IDisposable
{
    private protected unsafe NativeTargetHolder(NativeTarget* target)
    {
        this.target = target;
        this.OnCreated();
    }

    ~NativeTargetHolder()
    {
        this.DisposeCore(false);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    private protected abstract unsafe bool TryReleaseHandle(NativeTarget* target);

    internal unsafe NativeTarget* Target
    {
        get
        {
            using (new ReadLockScope(this.targetLock))
            {
                this.EnsureOpen();
                return this.target;
            }
        }
    }

    internal ReaderWriterLock TargetLock
    {
        get
        {
            return this.targetLock;
        }
    }

    private protected unsafe NativeTarget* RawTarget
    {
        get
        {
            return this.target;
        }
    }

    private protected unsafe void EnsureOpen()
    {
        using (new ReadLockScope(this.targetLock))
        {
            if (this.target != null)
            {
                return;
            }
            throw new ObjectDisposedException("");
        }
    }

    private protected unsafe void ReleaseHandle()
    {
        using (new WriteLockScope(this.targetLock))
        {
            NativeTarget* current = this.target;
            if (current == null)
            {
                return;
            }
            if (!this.TryReleaseHandle(current))
            {
                return;
            }
            this.OnReleasing();
            this.target = null;
        }
    }

    private void OnFinalize()
    {
        // The lock is null only if construction failed before field initializers finished; the
        // finalizer still runs then, and there is no pointer to release.
        if (this.targetLock != null)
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
        // This runs only after DisposeCore(true) returns, so if the release throws, the finalizer
        // remains registered as a second attempt.
        GC.SuppressFinalize(this);
    }

    private protected virtual void OnCreated()
    {
    }

    private protected virtual void OnReleasing()
    {
    }

    private unsafe NativeTarget* target;

    private readonly ReaderWriterLock targetLock = new ReaderWriterLock();
}
