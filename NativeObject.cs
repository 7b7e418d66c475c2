/*
 * Base class that owns a native pointer guarded by a ReaderWriterLock. Readers take the read lock
 * to fetch the pointer, and Release takes the write lock, asks the subclass's ReleaseHandle to
 * free it, then calls OnClosing and clears the pointer. The pointer is cleared only when
 * ReleaseHandle returns true, so a false result leaves it set for another attempt. Dispose and
 * DisposeCore both end in Release, which does nothing once the pointer is null.
 */
using System;
using System.Threading;

/// <summary>
/// ネイティブオブジェクトを保持し、読み書きロックの下で一度だけ解放する
/// </summary>
public abstract unsafe class NativeObject : IDisposable
{
    private NativeObjectData* native;

    private protected abstract bool ReleaseHandle(NativeObjectData* target);

    /// <summary>
    /// Throws ObjectDisposedException after release; RawHandle skips both the lock and the check.
    /// </summary>
    internal NativeObjectData* Handle
    {
        get
        {
            using (new ReadLockScope(lockObject))
            {
                // Takes the read lock again inside the one already held; ReaderWriterLock allows
                // the same thread to nest read locks.
                this.EnsureNotDisposed();
                return native;
            }
        }
    }

    internal ReaderWriterLock Lock
    {
        get
        {
            return lockObject;
        }
    }

    private protected void EnsureNotDisposed()
    {
        using (new ReadLockScope(lockObject))
        {
            if (native == null)
            {
                throw new ObjectDisposedException("");
            }
        }
    }

    private protected NativeObjectData* RawHandle
    {
        get
        {
            return native;
        }
    }

    private protected virtual void OnOpened()
    {
    }

    private protected virtual void OnClosing()
    {
    }

    private protected void Release()
    {
        using (new WriteLockScope(lockObject))
        {
            NativeObjectData* current = native;

            if (current == null)
            {
                return;
            }

            // A false result leaves native set, so a later Release calls ReleaseHandle again.
            if (!ReleaseHandle(current))
            {
                return;
            }

            // OnClosing runs under the write lock, before the pointer is cleared, so overrides can
            // still see it through RawHandle.
            OnClosing();
            native = null;
        }
    }

    /// <summary>
    /// Field initializers run before the constructor body, so the lock exists when OnOpened is
    /// called.
    /// </summary>
    private readonly ReaderWriterLock lockObject = new ReaderWriterLock();

    private protected NativeObject(NativeObjectData* native)
    {
        this.native = native;
        // A virtual call from the base constructor: a derived override runs before the derived
        // constructor body.
        OnOpened();
    }

    private void Destroy()
    {
        Release();
    }

    private void FinalizeCore()
    {
        if (lockObject != null)
        {
            Release();
        }
    }

    protected virtual void DisposeCore(bool disposing)
    {
        if (disposing)
        {
            Release();
        }
        else
        {
            // Finalization path; it also ends in Release.
            FinalizeCore();
        }
    }

    public void Dispose()
    {
        DisposeCore(true);
        GC.SuppressFinalize(this);
    }
}
