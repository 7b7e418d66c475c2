/*
 * Wraps a native callback block from Module1.CreateAnalyzeCallback and attaches a managed
 * LayoutWatcher to it through a GCHandle stored inside the block. Tag and Validator read that slot
 * back, turn it into a GCHandle and forward to the watcher, each under a lock on syncRoot.
 * DisposeCore frees the handle, deletes the block and nulls the pointer, so later disposal does
 * nothing. Dispose and the finalizer both go through DisposeCore. GetNativeHandle hands out the
 * block's address wrapped in NativeResource2.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// 解析コールバックのネイティブ構造体を扱うハンドル
/// </summary>
public unsafe partial class AnalyzeCallbackHandle : IDisposable
{
    /// <summary>
    /// Native block owned by this object; null after disposal, which DisposeCore tests before
    /// freeing anything.
    /// </summary>
    private AnalyzeCallbackData* callback;
    /// <summary>
    /// Every member that touches callback locks this object, so disposal cannot interleave with a
    /// property access.
    /// </summary>
    private readonly object syncRoot;

    public AnalyzeCallbackHandle()
    {
        syncRoot = new object();
        callback = Module1.CreateAnalyzeCallback();
        // The native block keeps its LayoutWatcher through a GCHandle stored at byte offset 44.
        *(int*)((byte*)callback + 44) = (int)GCHandle.ToIntPtr(GCHandle.Alloc(new LayoutWatcher()));
    }

    ~AnalyzeCallbackHandle()
    {
        // Finalizer path; DisposeCore frees the same resources whichever flag it gets.
        DisposeCore(false);
    }

    /// <summary>
    /// Frees the watcher's GCHandle and the native block at most once.
    /// </summary>
    protected virtual void DisposeCore(bool disposing)
    {
        using (new MonitorLock(syncRoot))
        {
            if (callback != null)
            {
                // The handle has to be freed before Delete, because the slot that stores it lives
                // inside the block being deleted; freeing it lets the LayoutWatcher be collected.
                GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)callback + 44))).Free();
                Module1.Delete(callback);
                // Clearing the pointer makes a second call, such as the finalizer after Dispose,
                // skip both frees.
                callback = null;
            }
        }
    }

    private void EnsureNotDisposed()
    {
        if (callback == null)
        {
            throw new ObjectDisposedException("ExportMPEGAnalyzeCallback");
        }
    }

    public NativeResource2 GetNativeHandle()
    {
        using (new MonitorLock(syncRoot))
        {
            // Reads the same block as AnalyzeCallbackNative; after disposal the pointer is null
            // and this throws ArgumentNullException.
            AnalyzeCallbackNative* native = (AnalyzeCallbackNative*)callback;

            if (native == null)
            {
                throw new ArgumentNullException();
            }

            IntPtr pointer = new IntPtr(native);
            return new NativeResource2(pointer);
        }
    }

    /// <summary>
    /// ネイティブ構造体に保持された監視オブジェクトのタグ
    /// </summary>
    public object Tag
    {
        get
        {
            using (new MonitorLock(syncRoot))
            {
                AnalyzeCallbackData* data = callback;
                // Casting the stored IntPtr to GCHandle recovers the handle allocated in the
                // constructor, whose Target is the watcher.
                IntPtr pointer = new IntPtr(*(int*)((byte*)data + 44));
                GCHandle handle = (GCHandle)pointer;
                return ((LayoutWatcher)handle.Target).Tag;
            }
        }
        set
        {
            using (new MonitorLock(syncRoot))
            {
                AnalyzeCallbackData* data = callback;
                // Same lookup as the getter; the new Tag is stored on the watcher, not in the
                // native block.
                IntPtr pointer = new IntPtr(*(int*)((byte*)data + 44));
                GCHandle handle = (GCHandle)pointer;
                ((LayoutWatcher)handle.Target).Tag = value;
            }
        }
    }

    /// <summary>
    /// ネイティブ構造体に保持された監視オブジェクトの検証処理
    /// </summary>
    public Validator Validator
    {
        get
        {
            using (new MonitorLock(syncRoot))
            {
                AnalyzeCallbackData* data = callback;
                IntPtr pointer = new IntPtr(*(int*)((byte*)data + 44));
                GCHandle handle = (GCHandle)pointer;
                // Forwards to LayoutWatcher.Validator, which also locks the watcher itself, so two
                // locks are held in turn.
                return ((LayoutWatcher)handle.Target).Validator;
            }
        }
        set
        {
            using (new MonitorLock(syncRoot))
            {
                AnalyzeCallbackData* data = callback;
                IntPtr pointer = new IntPtr(*(int*)((byte*)data + 44));
                GCHandle handle = (GCHandle)pointer;
                ((LayoutWatcher)handle.Target).Validator = value;
            }
        }
    }

    public void Dispose()
    {
        DisposeCore(true);
        // Resources are already released, so the finalizer need not run.
        GC.SuppressFinalize(this);
    }
}
