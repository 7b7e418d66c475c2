/*
 * Renders a document surface and its vertical and horizontal scroll-bar surfaces into three
 * Windows Forms hosts placed in WPF grids, and listens to the owner window's native messages. Open
 * records the WPF owner window and calls StartRendering, which attaches the hosts and hooks the
 * owner's HWND through AuxiliaryMessageWindow, then hands the handle to the base class. Close and
 * DisposeCore undo this through StopRendering. While the hook is active, display, sync-paint and
 * composition changes invalidate or repaint the surfaces. Exceptions go to the Error or
 * ScrollBarError delegates when these are set and are rethrown otherwise.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Interop;

public partial class MultiPaneHost : MultiPaneBase
{
    private const int WM_DISPLAYCHANGE = 0x007E;
    private const int WM_SYNCPAINT = 0x0088;
    private const int WM_ENTERSIZEMOVE = 0x0231;
    private const int WM_EXITSIZEMOVE = 0x0232;
    private const int WM_DWMCOMPOSITIONCHANGED = 0x031E;

    /// <summary>
    /// Every use dereferences it with !, so it must be set before Open, Close, Refresh or the
    /// DocumentHost setter runs.
    /// </summary>
    private WinFormsHostContainer? FormsHost;
    private WinFormsHostContainer? VScrollBarFormsHost;
    private WinFormsHostContainer? HScrollBarFormsHost;
    private Window? OwnerWindow;
    private EventHandler? LocationChangedHandler;
    /// <summary>
    /// Receives document-surface exceptions and gets its delegates through OnError; when it is
    /// null, the catching code rethrows instead.
    /// </summary>
    private DeletedHandler? Error;
    /// <summary>
    /// Same role for the scroll-bar surfaces, used by the message hook and the two scroll-bar Paint
    /// handlers.
    /// </summary>
    private DeletedHandler? ScrollBarError;

    // Custom NativeWindow implementation
    private class AuxiliaryMessageWindow : NativeWindow
    {
        private MultiPaneHost owner;

        internal AuxiliaryMessageWindow(MultiPaneHost owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Runs for each message sent to the hooked owner window; after the switch the message
        /// still reaches base.WndProc unless an exception is rethrown.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_ENTERSIZEMOVE:
                    // Set when a move or resize loop starts; WM_EXITSIZEMOVE clears it.
                    owner.IsSizing = true;
                    break;
                case WM_DISPLAYCHANGE:
                case WM_SYNCPAINT:
                    // Until the base reports initialization, no surface is touched, but the
                    // message still goes on to base.WndProc.
                    if (!owner.IsInitialized())
                        break;
                    try
                    {
                        var documentSurface = owner.GetDocument().GetSurface();
                        if (documentSurface != null && documentSurface.IsCreated())
                        {
                            // WM_DISPLAYCHANGE always invalidates the surface; WM_SYNCPAINT
                            // invalidates it only when Module1.IsIconic returns false for it.
                            if (m.Msg == WM_DISPLAYCHANGE || (m.Msg == WM_SYNCPAINT && !Module1.IsIconic(documentSurface)))
                                documentSurface.Invalidate();
                        }
                    }
                    catch (Exception e)
                    {
                        if (owner.Error != null)
                            owner.Error(this, new ExceptionEventArgs(e));
                        else
                            throw;
                    }
                    // This is a separate try block, so when Error is set a document failure does
                    // not stop the scroll bars being invalidated; the scroll bars get no iconic
                    // check.
                    try
                    {
                        var scrollBarSurface = owner.GetVerticalScrollBar().GetSurface();
                        if (scrollBarSurface != null && scrollBarSurface.IsCreated())
                            scrollBarSurface.Invalidate();
                        // If the vertical bar throws, this horizontal bar is skipped.
                        scrollBarSurface = owner.GetHorizontalScrollBar().GetSurface();
                        if (scrollBarSurface != null && scrollBarSurface.IsCreated())
                            scrollBarSurface.Invalidate();
                    }
                    catch (Exception e)
                    {
                        if (owner.ScrollBarError != null)
                            owner.ScrollBarError(this, new ExceptionEventArgs(e));
                        else
                            throw;
                    }
                    break;
                case WM_EXITSIZEMOVE:
                    owner.IsSizing = false;
                    // When the move or resize loop ends, all three hosts raise their size change
                    // and the scroll bars are repainted; nothing here is caught, so exceptions
                    // leave WndProc.
                    owner.FormsHost!.RaiseSizeChanged();
                    owner.VScrollBarFormsHost!.RaiseSizeChanged();
                    owner.HScrollBarFormsHost!.RaiseSizeChanged();
                    owner.RepaintScrollBars();
                    break;
                case WM_DWMCOMPOSITIONCHANGED:
                    try
                    {
                        // Repaints directly instead of invalidating, passing zero for both
                        // arguments where the Paint handlers pass a window handle and an HDC.
                        var documentSurface = owner.GetDocument().GetSurface();
                        if (documentSurface != null && documentSurface.IsCreated())
                            documentSurface.PaintScene(IntPtr.Zero, IntPtr.Zero);
                    }
                    catch (Exception e)
                    {
                        if (owner.Error != null)
                            owner.Error(this, new ExceptionEventArgs(e));
                        else
                            throw;
                    }
                    // Scroll-bar repaint errors go to ScrollBarError, whatever happened to the
                    // document repaint above.
                    try
                    {
                        owner.RepaintScrollBars();
                    }
                    catch (Exception e)
                    {
                        if (owner.ScrollBarError != null)
                            owner.ScrollBarError(this, new ExceptionEventArgs(e));
                        else
                            throw;
                    }
                    break;
            }
            base.WndProc(ref m);
        }
    }
    /// <summary>
    /// StartRendering hooks it to the owner window's HWND and StopRendering releases it.
    /// </summary>
    private AuxiliaryMessageWindow WindowListener;
    /// <summary>
    /// True only while WindowListener holds a handle, so ReleaseHandle is called only after a
    /// successful AssignHandle.
    /// </summary>
    private bool WindowHandleCreated;
    private bool IsSizing;

    private void FormsHost_Paint(object? sender, PaintEventArgs e)
    {
        if (e.Graphics != null)
        {
            // GetHdc locks the Graphics object until ReleaseHdc; the finally block releases it
            // even when the exception is rethrown.
            IntPtr hdc = e.Graphics.GetHdc();
            try
            {
                // The variable named hRgn receives the document's window handle, which is passed
                // to PaintScene with the HDC.
                IntPtr hRgn = base.GetDocument().GetWindowHandle();
                base.GetDocument().GetSurface().PaintScene(hRgn, hdc);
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

    /// <summary>
    /// Same pattern as FormsHost_Paint for the vertical bar, with errors going to ScrollBarError.
    /// </summary>
    private void VScrollBarHost_Paint(object sender, PaintEventArgs e)
    {
        if (e.Graphics != null)
        {
            IntPtr hdc = e.Graphics.GetHdc();
            try
            {
                IntPtr hRgn = base.GetVerticalScrollBar().GetWindowHandle();
                base.GetVerticalScrollBar().GetSurface().PaintScene(hRgn, hdc);
            }
            catch (Exception ex)
            {
                if (ScrollBarError != null)
                    ScrollBarError(this, new ExceptionEventArgs(ex));
                else
                    throw;
            }
            finally
            {
                e.Graphics.ReleaseHdc(hdc);
            }
        }
    }

    /// <summary>
    /// Same pattern for the horizontal bar, also reporting to ScrollBarError.
    /// </summary>
    private void HScrollBarHost_Paint(object sender, PaintEventArgs e)
    {
        if (e.Graphics != null)
        {
            IntPtr hdc = e.Graphics.GetHdc();
            try
            {
                IntPtr hRgn = base.GetHorizontalScrollBar().GetWindowHandle();
                base.GetHorizontalScrollBar().GetSurface().PaintScene(hRgn, hdc);
            }
            catch (Exception ex)
            {
                if (ScrollBarError != null)
                    ScrollBarError(this, new ExceptionEventArgs(ex));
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
        // Forwards each move of the WPF owner window to the base class.
        OnOwnerLocationChanged();
    }

    private Surface DocumentSurface()
    {
        return base.GetDocument().GetSurface();
    }

    private Surface VerticalScrollBarSurface()
    {
        return base.GetVerticalScrollBar().GetSurface();
    }

    private Surface HorizontalScrollBarSurface()
    {
        return base.GetHorizontalScrollBar().GetSurface();
    }

    /// <summary>
    /// Attaches all three hosts, subscribes to the owner's LocationChanged and resets IsSizing
    /// before hooking an owner window.
    /// </summary>
    private void StartRendering()
    {
        FormsHost!.Attach();
        VScrollBarFormsHost!.Attach();
        HScrollBarFormsHost!.Attach();

        if (OwnerWindow != null)
            OwnerWindow.LocationChanged += LocationChangedHandler;
        IsSizing = false;

        // Takes the first non-null result in this order: if the document host finds no window but
        // the vertical bar host does, the vertical bar's window is hooked.
        var hostWindow = FormsHost.FindOwnerWindow() ?? VScrollBarFormsHost.FindOwnerWindow() ?? HScrollBarFormsHost.FindOwnerWindow();
        if (hostWindow != null)
        {
            var hWND = new WindowInteropHelper(hostWindow).Handle;
            // AssignHandle subclasses that HWND, so AuxiliaryMessageWindow.WndProc sees its
            // messages.
            WindowListener.AssignHandle(hWND);
            WindowHandleCreated = true;
        }
        else
            WindowHandleCreated = false;
    }
    /// <summary>
    /// Reverses StartRendering: it unsubscribes, detaches the hosts, and releases the hook only if
    /// one was assigned, so a second call does not release it again.
    /// </summary>
    private void StopRendering()
    {
        if (OwnerWindow != null)
            OwnerWindow.LocationChanged -= LocationChangedHandler;

        FormsHost!.Detach();
        VScrollBarFormsHost!.Detach();
        HScrollBarFormsHost!.Detach();
        if (WindowHandleCreated)
        {
            WindowListener.ReleaseHandle();
            WindowHandleCreated = false;
        }
    }

    // Public wrapper methods.

    public void Open(Window window, RenderContext context)
    {
        // A null window, or one whose HWND is not yet created, gives the base IntPtr.Zero.
        nint hWnd = IntPtr.Zero;
        if (window != null)
            hWnd = new WindowInteropHelper(window).Handle;
        // Set before StartRendering so that the LocationChanged subscription goes to this window.
        OwnerWindow = window;
        StartRendering();
        try
        {
            // Calls the base implementation directly, because this class's override throws.
            base.SetParentHandle(hWnd, context);
            // With no pages the document host is hidden; the scroll-bar hosts are left as they
            // are.
            if (base.GetDocument().GetPages().Count() < 1)
            {
                FormsHost!.Visible = false;
            }
        }
        catch
        {
            // Undoes StartRendering, then rethrows with the original stack trace.
            StopRendering();
            throw;
        }
    }

    public sealed override void SetParentHandle(nint hWnd, RenderContext context)
    {
        // Sealed and always throwing, so callers must go through Open, which supplies the window
        // and context.
        throw new InvalidOperationException();      // Not allowed.
    }

    public override void Close()
    {
        // StopRendering runs only when initialized, but the base Close always runs and the owner
        // reference is dropped after it.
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
            // Detaches and reattaches everything and finds the owner window to hook again.
            StopRendering();
            StartRendering();
        }
    }

    public Grid? DocumentHost
    {
        set
        {
            // While rendering, the host is detached from the old grid and reattached after the
            // swap; before initialization the grid is only stored.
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

    public Grid? VScrollBarHost
    {
        set
        {
            if (base.IsInitialized())
            {
                // Same detach, swap and reattach order as DocumentHost, for the vertical
                // scroll-bar host.
                VScrollBarFormsHost!.Detach();
                VScrollBarFormsHost!.HostGrid = value;
                VScrollBarFormsHost!.Attach();
            }
            else
                VScrollBarFormsHost!.HostGrid = value;
        }
    }

    public Grid? HScrollBarHost
    {
        set
        {
            if (base.IsInitialized())
            {
                // Same order, for the horizontal scroll-bar host.
                HScrollBarFormsHost!.Detach();
                HScrollBarFormsHost!.HostGrid = value;
                HScrollBarFormsHost!.Attach();
            }
            else
                HScrollBarFormsHost!.HostGrid = value;
        }
    }

    public event DeletedHandler? OnError
    {
        // Delegates are kept in Error; removing the last one leaves Error null, so the catch
        // blocks go back to rethrowing.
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
                // Placed in finally so that base cleanup runs even if Close throws.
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
