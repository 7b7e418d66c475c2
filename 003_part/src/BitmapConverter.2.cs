using System.Runtime.InteropServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;

public partial class BitmapConverter
{
    /// <summary>
    /// Has the engine draw the page into a new Bgra32 image of width by height, then copies that image
    /// into a BitmapSource and frees it.
    /// </summary>
    public static BitmapSource RenderBitmap(PageState pageState, int width, int height, [MarshalAs(UnmanagedType.U1)] bool flag, double dpiX, double dpiY, aw3 settings)
    {
        PageState target = pageState;
        target.a = aq0.Bgra32;
        target.i = width;
        target.j = height;
        am4<PageState> image = new am4<PageState>(target);
        try
        {
            ComInteropException.ThrowIfFailed(Module1.RenderImage(settings, pageState, image, flag));
            return BitmapSource.Create(width, height, dpiX, dpiY, PixelFormats.Bgra32, null, image.e(), image.b(), image.g());
        }
        finally
        {
            image.Dispose();
        }
    }
}
