/*
 * Holds one NativeToken pointer for a subclass behind a ReaderWriterLock. Token and EnsureOpen
 * read it on the lock's read side and throw ObjectDisposedException after release. ReleaseHandle,
 * on the write side, clears the pointer only when the abstract TryReleaseHandle reports success.
 * Explicit Dispose and the finalizer share that one release path.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

public abstract class NativeCore : IDisposable
{
    [return: MarshalAs(UnmanagedType.U1)]
    private protected abstract unsafe bool TryReleaseHandle(NativeToken* token);

    internal unsafe NativeToken* Token
    {
        get
        {
            using (new ReadLockScope(this.tokenLock))
            {
                // The nested read in EnsureOpen is allowed because ReaderWriterLock lets a thread
                // re-acquire a read lock it already holds.
                this.EnsureOpen();
                return this.token;
            }
        }
    }

    internal ReaderWriterLock TokenLock
    {
        get
        {
            return this.tokenLock;
        }
    }

    private protected unsafe void EnsureOpen()
    {
        using (new ReadLockScope(this.tokenLock))
        {
            if (this.token != null)
            {
                return;
            }
            throw new ObjectDisposedException("");
        }
    }

    private protected unsafe NativeToken* RawToken
    {
        get
        {
            return this.token;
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
        using (new WriteLockScope(this.tokenLock))
        {
            NativeToken* current = this.token;
            if (current == null)
            {
                return;
            }
            if (!this.TryReleaseHandle(current))
            {
                return;
            }
            this.OnReleasing();
            this.token = null;
        }
    }

    private protected unsafe NativeCore(NativeToken* token)
    {
        this.token = token;
        this.OnCreated();
    }

    ~NativeCore()
    {
        this.DisposeCore(false);
    }

    private void OnFinalize()
    {
        // A finalizer still runs on an object whose construction failed before field initializers
        // finished. The lock is null only then, and there is nothing to release.
        if (this.tokenLock != null)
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
        // This is reached only if DisposeCore(true) returns normally; if it throws, the finalizer
        // stays registered and will try the release again.
        GC.SuppressFinalize(this);
    }

    private unsafe NativeToken* token;

    private readonly ReaderWriterLock tokenLock = new ReaderWriterLock();
}
