using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

public partial class WriteableFrameSource
{
    public unsafe WriteableFrameSource()
        : base(Module1.CreateFrameRenderer())
    {
        syncRoot = new object();
        timer = new DispatcherTimer();
        timer.Tick += new EventHandler(OnTimerTick);
    }

    /// <summary>
    /// Hands the reader's frames to the native renderer and sizes the bitmap to them; a null reader
    /// clears the output. The renderer keeps its own reference, so the caller may dispose the reader.
    /// </summary>
    public unsafe void SetSource(FrameReader source)
    {
        using (new MonitorLock(syncRoot))
        {
            Stop();
            ComInteropException.ThrowIfFailed(Module1.SetFrameSource(Handle, source));
            if (source == null)
            {
                bitmap = null;
                primarySource = null;
                secondarySource = null;
                names = null;
                frameRate = 0d;
                frameCount = 0L;
                return;
            }
            frameState = source.FrameState;
            frameCount = source.FrameCount;
            names = source.Names;
            // The rate is Numerator / Denominator frames per second: one tick per frame, one loop per
            // frameCount frames.
            frameRate = (double)frameState.FrameRate.Numerator / frameState.FrameRate.Denominator;
            interval = TimeSpan.FromTicks(TimeSpan.TicksPerSecond * frameState.FrameRate.Denominator / frameState.FrameRate.Numerator);
            loopDuration = TimeSpan.FromTicks(frameCount * TimeSpan.TicksPerSecond * frameState.FrameRate.Denominator / frameState.FrameRate.Numerator);
            bitmap = new WriteableBitmap(frameState.Width, frameState.Height, 96d, 96d, PixelFormats.Bgr32, null);
            primarySource = BitmapConverter.RenderBitmap(frameState, false, 96d, 96d, source);
            secondarySource = BitmapConverter.RenderBitmap(frameState, true, 96d, 96d, source);
            ShowFrame(0L);
        }
    }

    public void Play()
    {
        using (new MonitorLock(syncRoot))
        {
            ResetClock();
            isPlaying = true;
            timer.Interval = interval;
            timer.Start();
        }
    }

    public void Stop()
    {
        using (new MonitorLock(syncRoot))
        {
            isPlaying = false;
            timer.Stop();
        }
    }

    /// <summary>
    /// Has the native renderer draw frame index into the bitmap's back buffer in the bitmap's format.
    /// </summary>
    public unsafe void ShowFrame(long index)
    {
        bitmap.Lock();
        try
        {
            ComInteropException.ThrowIfFailed(Module1.RenderFrame(Handle, index, bitmap.BackBuffer, bitmap.BackBufferStride, ToNativeFormat(bitmap.Format)));
            bitmap.AddDirtyRect(new Int32Rect(0, 0, bitmap.PixelWidth, bitmap.PixelHeight));
        }
        finally
        {
            bitmap.Unlock();
        }
    }
}
