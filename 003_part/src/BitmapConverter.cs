using System;
using System.Runtime.InteropServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows;

public partial class BitmapConverter
{
  /// <summary>
  /// Renders at the page state's own size Width by Height.
  /// </summary>
  public static BitmapSource RenderBitmap(PageState pageState, [MarshalAs(UnmanagedType.U1)] bool flag, double dpiX, double dpiY, aw3 settings)
             {
    return BitmapConverter.RenderBitmap(pageState, pageState.i, pageState.j, flag, dpiX, dpiY, settings);
  }

  public static BitmapSource RenderBitmap(PageState pageState, int width, int height, double dpiX, double dpiY, aw3 settings)
             {
    return BitmapConverter.RenderBitmap(pageState, width, height, false, dpiX, dpiY, settings);
  }

  public static BitmapSource RenderBitmap(PageState pageState, double dpiX, double dpiY, aw3 settings)
             {
    return BitmapConverter.RenderBitmap(pageState, pageState.i, pageState.j, false, dpiX, dpiY, settings);
  }

  /// <summary>
  /// Copies a BitmapSource into a new native image; only Bgr24, Bgr32 and Bgra32 are accepted, and
  /// any other format throws ArgumentException.
  /// </summary>
  public static am4<PageState> ConvertToImage(BitmapSource source)
             {
    PageState pageState = new PageState();
    if (source.Format == PixelFormats.Bgr24)
    {
      pageState.a = aq0.Bgr24;
    }
    else
    {
      if (source.Format == PixelFormats.Bgr32)
      {
        pageState.a = aq0.Bgr32;
      }
      else
      {
        if (source.Format != PixelFormats.Bgra32)
        {
          throw new ArgumentException();
        }
        {
          pageState.a = aq0.Bgra32;
        }
      }
    }
    pageState.i = source.PixelWidth;
    pageState.j = source.PixelHeight;
    // Fixed values for k, c and d; only the size and format come from the source.
    pageState.k.Numerator = 1;
    pageState.k.Denominator = 1;
    pageState.c = 0L;
    pageState.d = 1L;
    am4<PageState> image = new am4<PageState>(pageState);
    // Int32Rect.Empty makes CopyPixels copy the whole bitmap into the image buffer, using the
    // buffer's own size and stride.
    source.CopyPixels(Int32Rect.Empty, image.e(), image.b(), image.g());
    return image;
  }
}
