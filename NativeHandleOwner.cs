/*
 * Owns a NativeContext3 pointer through NativeContextBase and exposes a HandleWrapper under a
 * monitor lock. Releasing the pointer calls Module1.Delete, whose result is returned as the
 * release outcome.
 */
using System;
using System.Runtime.InteropServices;

public class NativeHandleOwner : NativeContextBase
{
    internal unsafe NativeHandleOwner(NativeContext3* context)
        : base(context)
    {
        bool constructed = false;
        try
        {
            if (context == null)
            {
                throw new ArgumentNullException();
            }
            this.wrapper = null;
            constructed = true;
        }
        finally
        {
            // A failed constructor hands no object back to dispose, so the finally disposes
            // through the base before the exception leaves; a null context ends here.
            if (!constructed)
            {
                base.DisposeCore(true);
            }
        }
    }

    private protected override unsafe bool TryReleaseHandle(NativeContext3* nativeHandle) => Module1.Delete(nativeHandle);

    public HandleWrapper Wrapper
    {
        get
        {
            using (new MonitorLock(this.syncRoot))
            {
                return this.wrapper;
            }
        }
    }

    private void OnFinalize()
    {
        if (this != null)
        {
            Dispose();
        }
    }

    protected override void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            base.DisposeCore(true);
        }
        else
        {
            try
            {
                // On the finalizer path OnFinalize runs first, and base.DisposeCore(false) follows
                // in finally even if it throws.
                this.OnFinalize();
            }
            finally
            {
                base.DisposeCore(false);
            }
        }
    }

    private readonly object syncRoot = new object();

    private HandleWrapper wrapper;
}
