/*
 * Renders one playback surface into a single Windows Forms host in a WPF grid and hooks the owner
 * window's native messages. Open records the owner window and calls StartRendering, which attaches
 * the host and subscribes MessageWindow to the host's owner HWND, then gives the handle to the
 * base. Close, Refresh and DisposeCore all go back through StopRendering. Display, sync-paint and
 * composition messages invalidate or repaint the surface. Errors go to the Error delegate when it
 * is set.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Interop;

public partial class PaneHost : PlaybackEngine
{
    private const int WM_DISPLAYCHANGE = 0x007E;
    private const int WM_SYNCPAINT = 0x0088;
    private const int WM_DWMCOMPOSITIONCHANGED = 0x031E;

    // Custom NativeWindow implementation
    private class MessageWindow : NativeWindow
    {
        private PaneHost owner;

        internal MessageWindow(PaneHost owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// One try block covers every case: an exception goes to Error and the message continues to
        /// base.WndProc, while with no handler it is rethrown and base.WndProc is skipped.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            try
            {
                switch (m.Msg)
                {
                    case WM_DISPLAYCHANGE:
                        {
                            var surface = owner.GetSurface();
                            if (surface != null && surface.IsCreated())
                                surface.Invalidate();
                        }
                        break;
                    case WM_SYNCPAINT:
                        {
                            var surface = owner.GetSurface();
                            // Unlike WM_DISPLAYCHANGE, a sync paint leaves the surface alone when
                            // Module1.IsIconic reports it iconic.
                            if (surface != null && surface.IsCreated() && !Module1.IsIconic(surface))
                                surface.Invalidate();
                        }
                        break;
                    case WM_DWMCOMPOSITIONCHANGED:
                        {
                            var surface = owner.GetSurface();
                            if (surface != null && surface.IsCreated())
                                surface.PaintScene(IntPtr.Zero, IntPtr.Zero);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                if (owner.Error != null)
                    owner.Error(this, new ExceptionEventArgs(e));
                else
                    throw;
            }

            base.WndProc(ref m);
        }
    }
    private WinFormsHostContainer? FormsHost;
    private Window? OwnerWindow;
    private EventHandler? LocationChangedHandler;
    private DeletedHandler? Error;
    /// <summary>
    /// Hooked in StartRendering and released in StopRendering only when WindowHandleCreated is
    /// true.
    /// </summary>
    private MessageWindow WindowListener;
    private bool WindowHandleCreated;

    private Surface PaneSurface()
    {
        return base.GetSurface();
    }

    private void FormsHost_Paint(object? sender, PaintEventArgs e)
    {
        if (e.Graphics != null)
        {
            // The HDC is released in finally, even when the exception is rethrown.
            var hdc = e.Graphics.GetHdc();
            try
            {
                var hRgn = base.GetWindowHandle();
                base.GetSurface().PaintScene(hRgn, hdc);
            }
            catch (Exception ex)
            {
                if (Error != null)
                    Error(this, new ExceptionEventArgs(ex));
                else
                    throw;
            }
            finally
            {
                e.Graphics.ReleaseHdc(hdc);
            }
        }
    }

    private void OwnerWindow_LocationChanged(object? sender, System.EventArgs e)
    {
        OnOwnerLocationChanged();
    }

    private void StartRendering()
    {
        FormsHost!.Attach();
        if (OwnerWindow != null)
            OwnerWindow.LocationChanged += LocationChangedHandler;
        // Only this one host is searched; if it has no owner window, nothing is hooked and
        // WindowHandleCreated stays false.
        var hostWindow = FormsHost!.FindOwnerWindow();
        if (hostWindow != null)
        {
            var hWND = new WindowInteropHelper(hostWindow).Handle;
            WindowListener.AssignHandle(hWND);
            WindowHandleCreated = true;
        }
        else
            WindowHandleCreated = false;
    }
    /// <summary>
    /// Unsubscribes first, then detaches, then releases the hook if one was assigned.
    /// </summary>
    private void StopRendering()
    {
        if (OwnerWindow != null)
            OwnerWindow.LocationChanged -= LocationChangedHandler;
        FormsHost!.Detach();
        if (WindowHandleCreated)
        {
            WindowListener.ReleaseHandle();
            WindowHandleCreated = false;
        }
    }

    // Public wrapper methods.

    public sealed override void SetOwnerHandle(nint hWnd)
    {
        // Always throws; Open calls base.SetOwnerHandle directly with the window's HWND.
        throw new InvalidOperationException();
    }

    public void Open(Window window)
    {
        nint hWnd = IntPtr.Zero;
        // A null window, or one whose HWND is not yet created, passes IntPtr.Zero.
        if (window != null)
            hWnd = new WindowInteropHelper(window).Handle;
        OwnerWindow = window;
        StartRendering();
        try
        {
            base.SetOwnerHandle(hWnd);
            // An empty page list hides the host.
            if (base.GetPages().Count() < 1)
            {
                FormsHost!.Visible = false;
            }
        }
        catch
        {
            // Rolls back StartRendering before rethrowing.
            StopRendering();
            throw;
        }
    }

    public override void Close()
    {
        // StopRendering runs only when initialized; the base Close always runs and the owner
        // reference is dropped afterward.
        if (base.IsInitialized())
        {
            StopRendering();
        }
        base.Close();
        OwnerWindow = null;
    }

    public void Refresh()
    {
        if (base.IsInitialized())
        {
            // Finds the host's owner window again and rehooks it.
            StopRendering();
            StartRendering();
        }
    }

    public Grid? ParentGrid
    {
        set
        {
            // While rendering, the host is detached before the grid swap and reattached after it;
            // otherwise the grid is only stored.
            if (base.IsInitialized())
            {
                FormsHost!.Detach();
                FormsHost!.HostGrid = value;
                FormsHost!.Attach();
            }
            else
                FormsHost!.HostGrid = value;
        }
    }

    public event DeletedHandler? OnError
    {
        // After the last remove, Error is null and exceptions are rethrown.
        add { Error = Delegate.Combine(Error, value) as DeletedHandler; }
        remove { Error = Delegate.Remove(Error, value) as DeletedHandler; }
    }

    // Protected wrapper methods

    protected override void DisposeCore(bool disposing)
    {
        if (disposing)
        {
            try
            {
                Close();
            }
            finally
            {
                // In finally, so that base cleanup runs even if Close throws.
                base.DisposeCore(true);
            }
        }
        else
        {
            // The finalizer thread leaves the Forms host and the WPF window to the UI thread;
            // only the base's own cleanup runs, once.
            base.DisposeCore(false);
        }
    }
}
