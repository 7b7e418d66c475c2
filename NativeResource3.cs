/*
 * Base class that owns a native handle pointer guarded by a ReaderWriterLock, with the same life
 * cycle as NativeObject. Reads of Handle take the read lock and throw once the pointer is null.
 * Release takes the write lock and lets the subclass's ReleaseHandle decide whether freeing
 * succeeded. Only on success does it call OnClosing and clear the pointer, so repeated Dispose
 * calls are harmless and a failed release can be retried.
 */
using System;
using System.Threading;

/// <summary>
/// ネイティブハンドルを保持し、読み書きロックの下で一度だけ解放する
/// </summary>
public abstract unsafe class NativeResource3 : IDisposable
{
    private NativeHandleData* handle;

    private protected abstract bool ReleaseHandle(NativeHandleData* target);

    /// <summary>
    /// Checks for disposal under the read lock; RawHandle returns the pointer without either.
    /// </summary>
    internal NativeHandleData* Handle
    {
        get
        {
            using (new ReadLockScope(lockObject))
            {
                // A nested read lock on the same thread, which ReaderWriterLock permits.
                EnsureNotDisposed();
                return handle;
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
            if (handle == null)
            {
                throw new ObjectDisposedException("");
            }
        }
    }

    private protected NativeHandleData* RawHandle
    {
        get
        {
            return handle;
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
            NativeHandleData* current = handle;

            if (current == null)
            {
                return;
            }

            // On false the handle stays stored, and the next Release tries again.
            if (!this.ReleaseHandle(current))
            {
                return;
            }

            // Runs while the write lock is held and before the pointer is cleared.
            OnClosing();
            handle = null;
        }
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
            // Finalization path; Release is still the only step.
            FinalizeCore();
        }
    }

    public void Dispose()
    {
        DisposeCore(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Declared after the members that use it, but initialized before any constructor body runs, so
    /// OnOpened can rely on it.
    /// </summary>
    private readonly ReaderWriterLock lockObject = new ReaderWriterLock();

    private protected NativeResource3(NativeHandleData* handle)
    {
        this.handle = handle;
        // Virtual call from the constructor; a derived override runs before its own constructor
        // body.
        OnOpened();
    }
}
