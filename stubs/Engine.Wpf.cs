// Stand-in for the native engine's entry points and frame types used by the WPF front end
// (PaneHost, MultiPaneHost, MediaTimelineView, WriteableFrameSource, BitmapConverter) and by the
// scope delegates (ScopeFactory, ScopeFilter). Status calls return S_OK, allocations use
// AllocHGlobal and the release frees them; the edition flags answer none.
using System;
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
    internal static bool IsIconic(Surface surface) { return false; }

    /// <summary>Edition flags behind MediaTimelineView's check: the stand-in answers none.</summary>
    internal static void GetEditionFlags(out int access, out int sort, out int lookup)
    {
        access = 0;
        sort = 0;
        lookup = 0;
    }

    internal static FrameRendererHandle* CreateFrameRenderer() { return (FrameRendererHandle*)Allocate((uint)sizeof(IntPtr)); }

    /// <summary>Deletes a frame renderer (flag 1: free its memory too).</summary>
    internal static void DeleteFrameRenderer(FrameRendererHandle* renderer, uint flags) { Deallocate(renderer); }

    internal static int SetFrameSource(FrameRendererHandle* renderer, FrameReader source) { return 0; }

    internal static int RenderFrame(FrameRendererHandle* renderer, long index, IntPtr buffer, int stride, NativePixelFormat format) { return 0; }

    internal static int RenderImage(FrameReader settings, PageState page, NativeImage<PageState> target, bool flag) { return 0; }
}

public enum NativePixelFormat { Bgr24 = 0, Bgr32 = 1, Bgra32 = 2 }

/// <summary>An image or frame description: Format, FrameRate, c and d, size Width by Height, aspect k.</summary>
public struct PageState
{
    public NativePixelFormat Format;
    public ScaleRatio FrameRate;
    public long c;
    public long d;
    public int Width;
    public int Height;
    public ScaleRatio k;
}

/// <summary>A native image: state T and a pixel buffer.</summary>
public class NativeImage<T> : IDisposable
{
    private readonly T state;
    private readonly IntPtr data;
    private readonly int stride;
    private readonly int size;

    public NativeImage(T state)
    {
        this.state = state;
        PageState page = (PageState)(object)state;
        stride = (page.Width * (page.Format == NativePixelFormat.Bgr24 ? 3 : 4) + 3) & ~3;
        size = stride * page.Height;
        data = Marshal.AllocHGlobal(size);
    }

    public IntPtr GetBuffer() { return data; }

    public int GetBufferSize() { return size; }

    public int GetStride() { return stride; }

    public void Dispose() { Marshal.FreeHGlobal(data); }
}

/// <summary>An engine object: a frame reader, a scope or render settings.</summary>
public class FrameReader : IDisposable
{
    public PageState FrameState;
    public long FrameCount;
    public string[] Names;

    public void Dispose() { }
}

public class MediaSource { }

public class FrameMediaSource : MediaSource
{
    public FrameReader CreateFrameReader() { return new FrameReader(); }
}
