/*
 * Plays frames from a native frame renderer as WPF bitmaps, driven by a DispatcherTimer. SetSource
 * turns a MediaSource into a FrameReader for the reader overload. Each timer tick turns the
 * wall-clock time since startTime into a frame index for ShowFrame, and restarts the clock once
 * loopDuration has passed. Tick handling and clock resets share startTime under a MonitorLock on
 * syncRoot, and disposal stops playback before the base class releases the native handle.
 */
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Runtime.InteropServices;

using System;
using System.Windows.Threading;

public partial class WriteableFrameSource : UnmanagedResource3
{
    /// <summary>
    /// Lock object shared by OnTimerTick and ResetClock.
    /// </summary>
    private readonly object syncRoot;

    private WriteableBitmap bitmap;

    private PageState frameState;

    private BitmapSource primarySource;

    private BitmapSource secondarySource;

    private bool isPlaying;

    private double frameRate;

    private string[] names;

    private DispatcherTimer timer;

    /// <summary>
    /// Zero point for the frame index; moved forward by ResetClock and at each loop end.
    /// </summary>
    private DateTime startTime;

    private TimeSpan interval;

    private TimeSpan loopDuration;

    private long frameCount;

    [return: MarshalAs(UnmanagedType.U1)]
    private protected override unsafe bool ReleaseHandle(FrameRendererHandle* nativeHandle)
    {
        // Returns true even for a null pointer, so the base class always clears its handle after
        // this call.
        if (nativeHandle != null)
        {
            Module1.DeleteFrameRenderer(nativeHandle, 1u);
        }
        return true;
    }

    private static NativePixelFormat ToNativeFormat(PixelFormat format)
    {
        if (format == PixelFormats.Bgr32)
        {
            return NativePixelFormat.Bgr32;
        }
        if (format == PixelFormats.Bgra32)
        {
            return NativePixelFormat.Bgra32;
        }
        if (format != PixelFormats.Bgr24)
        {
            throw new ArgumentException();
        }
        return NativePixelFormat.Bgr24;
    }

    private void OnTimerTick(object sender, EventArgs e)
    {
        MonitorLock scope = null;
        MonitorLock newLock = new MonitorLock(syncRoot);
        bool completed = false;
        try
        {
            scope = newLock;
            DateTime now = DateTime.Now;
            TimeSpan elapsed = now - startTime;
            if (isPlaying)
            {
                // Frame index = elapsed ticks × numerator ÷ denominator ÷ ticks per second, in
                // integer steps; at 2.5 s (25,000,000 ticks) and a rate of 30/1 this gives
                // 25,000,000 × 30 ÷ 10,000,000 = 75.
                ShowFrame(elapsed.Ticks * frameState.FrameRate.Numerator / frameState.FrameRate.Denominator / TimeSpan.TicksPerSecond);
                // The frame for this tick is shown before the clock restarts, so the next tick
                // counts from zero.
                if (elapsed >= loopDuration)
                {
                    startTime = now;
                }
            }
            completed = true;
        }
        finally
        {
            if (!completed)
            {
                scope.Dispose();
            }
        }
        scope.Dispose();
    }

    private void ResetClock()
    {
        MonitorLock scope = null;
        MonitorLock newLock = new MonitorLock(syncRoot);
        bool completed = false;
        try
        {
            scope = newLock;
            // The next tick computes its frame index from this moment.
            startTime = DateTime.Now;
            completed = true;
        }
        finally
        {
            if (!completed)
            {
                scope.Dispose();
            }
        }
        scope.Dispose();
    }

    private void ReleaseOnFinalize()
    {
        if (this != null)
        {
            // Dispose dispatches to the override with disposing true, which stops playback and
            // releases the handle; the later base.DisposeCore(false) then finds the handle null
            // and does nothing.
            Dispose();
        }
    }

    /// <summary>
    /// A null source clears the output; otherwise the reader from CreateFrameReader() is disposed even if SetSource
    /// throws.
    /// </summary>
    public void SetSource(MediaSource source)
    {
        if (source == null)
        {
            SetSource((FrameReader)null);
        }
        else
        {
            // Any MediaSource that is not a FrameMediaSource makes this cast throw
            // InvalidCastException.
            FrameReader reader = ((FrameMediaSource)source).CreateFrameReader();
            try
            {
                SetSource(reader);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Dispose();
                }
            }
        }
    }

    public double FrameRate
    {
        get
        {
            return frameRate;
        }
    }

    public BitmapSource Bitmap
    {
        get
        {
            return bitmap;
        }
    }

    public BitmapSource PrimarySource
    {
        get
        {
            return primarySource;
        }
    }

    public BitmapSource SecondarySource
    {
        get
        {
            return secondarySource;
        }
    }

    public string[] Names
    {
        get
        {
            return names;
        }
    }

    protected override void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            try
            {
                // Stop sits in try so the base release still runs if Stop throws.
                Stop();
            }
            finally
            {
                base.DisposeCore(true);
            }
        }
        else
        {
            try
            {
                ReleaseOnFinalize();
            }
            finally
            {
                base.DisposeCore(false);
            }
        }
    }
}
