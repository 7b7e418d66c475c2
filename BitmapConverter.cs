/*
 * The RenderBitmap overloads fill in defaults and forward to the seven-argument RenderBitmap,
 * while ConvertToImage goes the other way, copying a WPF bitmap's pixels into a new native image
 * described by a PageState.
 */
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
  public static BitmapSource RenderBitmap(PageState pageState, [MarshalAs(UnmanagedType.U1)] bool flag, double dpiX, double dpiY, FrameReader settings)
             {
    return BitmapConverter.RenderBitmap(pageState, pageState.Width, pageState.Height, flag, dpiX, dpiY, settings);
  }

  /// <summary>
  /// Renders at an explicit size, with flag fixed to false.
  /// </summary>
  public static BitmapSource RenderBitmap(PageState pageState, int width, int height, double dpiX, double dpiY, FrameReader settings)
             {
    return BitmapConverter.RenderBitmap(pageState, width, height, false, dpiX, dpiY, settings);
  }

  /// <summary>
  /// Uses the page state's size and passes false for flag.
  /// </summary>
  public static BitmapSource RenderBitmap(PageState pageState, double dpiX, double dpiY, FrameReader settings)
             {
    return BitmapConverter.RenderBitmap(pageState, pageState.Width, pageState.Height, false, dpiX, dpiY, settings);
  }

  public static NativeImage<PageState> ConvertToImage(BitmapSource source)
             {
    PageState pageState = new PageState();
    // Only Bgr24, Bgr32 and Bgra32 map to a native format; any other pixel format throws
    // ArgumentException before anything is allocated.
    if (source.Format == PixelFormats.Bgr24)
    {
      pageState.Format = NativePixelFormat.Bgr24;
    }
    else
    {
      if (source.Format == PixelFormats.Bgr32)
      {
        pageState.Format = NativePixelFormat.Bgr32;
      }
      else
      {
        if (source.Format != PixelFormats.Bgra32)
        {
          throw new ArgumentException();
        }
        {
          pageState.Format = NativePixelFormat.Bgra32;
        }
      }
    }
    pageState.Width = source.PixelWidth;
    pageState.Height = source.PixelHeight;
    // Fixed values for k, c and d, set before the image is built from pageState.
    pageState.k.Numerator = 1;
    pageState.k.Denominator = 1;
    pageState.c = 0L;
    pageState.d = 1L;
    NativeImage<PageState> image = new NativeImage<PageState>(pageState);
    // Int32Rect.Empty copies the whole bitmap into the image buffer, using the image's own buffer
    // size and stride.
    source.CopyPixels(Int32Rect.Empty, image.GetBuffer(), image.GetBufferSize(), image.GetStride());
    return image;
  }
}
