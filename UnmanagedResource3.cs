/*
 * Owns a native FrameRendererHandle pointer and coordinates access to it through a
 * ReaderWriterLock. Readers go through Handle, which checks the pointer inside a ReadLockScope.
 * ReleaseNativeHandle clears the pointer inside a WriteLockScope, but only after the derived
 * class's ReleaseHandle succeeds. Dispose and DisposeCore both end in ReleaseNativeHandle, so a
 * released object throws ObjectDisposedException on later Handle reads.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

public abstract class UnmanagedResource3 : IDisposable
{
    private unsafe FrameRendererHandle* handle;

    [return: MarshalAs(UnmanagedType.U1)]
    private protected abstract unsafe bool ReleaseHandle(FrameRendererHandle* nativeHandle);

    internal unsafe FrameRendererHandle* Handle
    {
        get
        {
            // The scope on syncLock is disposed exactly once: in the finally block if the body
            // threw, otherwise after the try.
            ReadLockScope scope = null;
            ReadLockScope newScope = new ReadLockScope(syncLock);
            bool completed = false;
            FrameRendererHandle* result;
            try
            {
                scope = newScope;
                EnsureNotDisposed();
                result = handle;
                completed = true;
            }
            finally
            {
                if (!completed)
                {
                    scope.Dispose();
                }
            }
            scope.Dispose();
            return result;
        }
    }

    internal ReaderWriterLock SyncLock
    {
        get
        {
            return syncLock;
        }
    }

    private readonly ReaderWriterLock syncLock = new ReaderWriterLock();

    private protected unsafe void EnsureNotDisposed()
    {
        ReadLockScope scope = null;
        ReadLockScope newScope = new ReadLockScope(syncLock);
        bool completed = false;
        try
        {
            scope = newScope;
            // A null pointer counts as released.
            if (handle == null)
            {
                throw new ObjectDisposedException("");
            }
            completed = true;
        }
        finally
        {
            if (!completed)
            {
                scope.Dispose();
            }
        }
        scope.Dispose();
    }

    /// <summary>
    /// Unlike Handle, this reads the pointer with no lock and no disposed check.
    /// </summary>
    private protected unsafe FrameRendererHandle* RawHandle
    {
        get
        {
            return handle;
        }
    }

    private protected unsafe UnmanagedResource3(FrameRendererHandle* nativeHandle)
    {
        handle = nativeHandle;
        // Because it is virtual and called from this constructor, an override runs before any
        // derived constructor body.
        OnInitialized();
    }

    private protected virtual void OnInitialized()
    {
    }

    private protected virtual void OnBeforeRelease()
    {
    }

    private protected unsafe void ReleaseNativeHandle()
    {
        WriteLockScope scope = null;
        WriteLockScope newScope = new WriteLockScope(syncLock);
        bool completed = false;
        try
        {
            scope = newScope;
            FrameRendererHandle* current = handle;
            if (current == null)
            {
                completed = true;
            }
            else if (!ReleaseHandle(current))
            {
                completed = true;
            }
            else
            {
                // Runs after the native release succeeded, while RawHandle still returns the old
                // pointer.
                OnBeforeRelease();
                handle = null;
                completed = true;
            }
        }
        finally
        {
            if (!completed)
            {
                scope.Dispose();
            }
        }
        scope.Dispose();
    }

    private void ReleaseOnFinalize()
    {
        if (syncLock != null)
        {
            ReleaseNativeHandle();
        }
    }

    protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            ReleaseNativeHandle();
        }
        else
        {
            ReleaseOnFinalize();
        }
    }

    public void Dispose()
    {
        DisposeCore(true);
        // Reached only if DisposeCore(true) returns without throwing.
        GC.SuppressFinalize(this);
    }
}
