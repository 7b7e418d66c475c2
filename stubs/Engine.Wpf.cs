// Stand-in for the native engine's entry points and frame types used by the WPF front end
// (PaneHost, MultiPaneHost, MediaTimelineView, WriteableFrameSource, BitmapConverter) and by the
// scope delegates of 001 (aw3). Status calls return S_OK, allocations use AllocHGlobal and the
// release frees them; the edition flags answer none.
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

    internal static jh* CreateFrameRenderer() { return (jh*)Allocate((uint)sizeof(IntPtr)); }

    /// <summary>Deletes a frame renderer (flag 1: free its memory too).</summary>
    internal static void a(jh* renderer, uint flags) { Deallocate(renderer); }

    internal static int SetFrameSource(jh* renderer, aw3 source) { return 0; }

    internal static int RenderFrame(jh* renderer, long index, IntPtr buffer, int stride, aq0 format) { return 0; }

    internal static int RenderImage(aw3 settings, PageState page, am4<PageState> target, bool flag) { return 0; }
}

public enum aq0 { Bgr24 = 0, Bgr32 = 1, Bgra32 = 2 }

/// <summary>An image or frame description: Format, FrameRate, c and d, size Width by Height, aspect k.</summary>
public struct PageState
{
    public aq0 a;
    public ScaleRatio b;
    public long c;
    public long d;
    public int i;
    public int j;
    public ScaleRatio k;
}

/// <summary>A native image: state T and a pixel buffer.</summary>
public class am4<T> : IDisposable
{
    private readonly T state;
    private readonly IntPtr data;
    private readonly int stride;
    private readonly int size;

    public am4(T state)
    {
        this.state = state;
        PageState page = (PageState)(object)state;
        stride = (page.i * (page.a == aq0.Bgr24 ? 3 : 4) + 3) & ~3;
        size = stride * page.j;
        data = Marshal.AllocHGlobal(size);
    }

    public IntPtr e() { return data; }

    public int b() { return size; }

    public int g() { return stride; }

    public void Dispose() { Marshal.FreeHGlobal(data); }
}

/// <summary>An engine object: a frame reader, a scope or render settings.</summary>
public class aw3 : IDisposable
{
    public PageState FrameState;
    public long FrameCount;
    public string[] Names;

    public void Dispose() { }
}

public class gv { }

public class asg : gv
{
    public aw3 h() { return new aw3(); }
}
