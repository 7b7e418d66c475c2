using System;
using System.Runtime.InteropServices;

/// <summary>
/// Owns a long-value source that is disposed only on the explicit path.
/// </summary>
public class SyncedSession : ManagedDisposable
{
    internal unsafe SyncedSession(NativeSource* nativeSource)
        : base(nativeSource)
    {
        this.syncRoot = new object();
    }

    /// <summary>
    /// Only the source is disposed; the wrapper is not released here.
    /// </summary>
    private void DisposeMembers()
    {
        IDisposable disposable = this.source;
        if (disposable != null)
        {
            disposable.Dispose();
        }
    }

    private void OnFinalize()
    {
        // The finalizer thread leaves the managed members to their own finalizers; the base
        // releases the native object in the finally block.
    }

    public LongValueSource Source
    {
        get
        {
            return this.source;
        }
    }

    public NativeWrapper2 Wrapper
    {
        get
        {
            // Read under the monitor so other threads see a published value.
            using (new MonitorLock(this.syncRoot))
            {
                return this.wrapper;
            }
        }
    }

    protected override void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            try
            {
                this.DisposeMembers();
            }
            finally
            {
                // The finally block ensures base disposal even if disposing the source throws.
                base.DisposeCore(true);
            }
        }
        else
        {
            try
            {
                // Finalizer path: OnFinalize leaves the source alone, then the base finalizer
                // cleanup runs in the finally block.
                this.OnFinalize();
            }
            finally
            {
                base.DisposeCore(false);
            }
        }
    }

    private LongValueSource source;

    private readonly object syncRoot;

    private NativeWrapper2 wrapper;
}
