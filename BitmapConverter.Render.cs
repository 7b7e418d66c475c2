using System.Runtime.InteropServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;

public partial class BitmapConverter
{
    /// <summary>
    /// Has the engine draw the page into a new Bgra32 image of width by height, then copies that image
    /// into a BitmapSource and frees it.
    /// </summary>
    public static BitmapSource RenderBitmap(PageState pageState, int width, int height, [MarshalAs(UnmanagedType.U1)] bool flag, double dpiX, double dpiY, FrameReader settings)
    {
        PageState target = pageState;
        target.Format = NativePixelFormat.Bgra32;
        target.Width = width;
        target.Height = height;
        NativeImage<PageState> image = new NativeImage<PageState>(target);
        try
        {
            ComInteropException.ThrowIfFailed(Module1.RenderImage(settings, pageState, image, flag));
            return BitmapSource.Create(width, height, dpiX, dpiY, PixelFormats.Bgra32, null, image.GetBuffer(), image.GetBufferSize(), image.GetStride());
        }
        finally
        {
            image.Dispose();
        }
    }
}
