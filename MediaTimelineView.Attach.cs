/*
 * Connects a media timeline view to its playback engine, an optional multi-pane host, a host
 * element, an owner window and a set of WPF buttons and sliders, and removes those connections
 * again. Attach and DetachControls both run under syncRoot and flip isAttached, so control
 * properties can only change while detached, a second Attach throws, and a Detach on a detached
 * view does nothing. The handler delegates are held in fields, so DetachControls removes the very
 * instances Attach added. Pane and keyboard callbacks drive scrubbing, preview cancelling and
 * ProcessKey, and operation results return to the UI through the host element's dispatcher.
 */
using System;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;

public partial class MediaTimelineView
{
    /// <summary>
    /// Each button property goes through GetControl and SetControl, so a swap is ordered with
    /// Attach and DetachControls, which walk the same fields under the same lock.
    /// </summary>
    public ButtonBase PauseButton
    {
        get { return GetControl(ref pauseButton); }
        set { SetControl(ref pauseButton, value); }
    }

    public ButtonBase StepBackButton
    {
        get { return GetControl(ref stepBackButton); }
        set { SetControl(ref stepBackButton, value); }
    }

    public ButtonBase GoToStartButton
    {
        get { return GetControl(ref goToStartButton); }
        set { SetControl(ref goToStartButton, value); }
    }

    public ButtonBase GoToEndButton
    {
        get { return GetControl(ref goToEndButton); }
        set { SetControl(ref goToEndButton, value); }
    }

    public ButtonBase StepForwardButton
    {
        get { return GetControl(ref stepForwardButton); }
        set { SetControl(ref stepForwardButton, value); }
    }

    public ButtonBase RepeatButton
    {
        get { return GetControl(ref repeatButton); }
        set { SetControl(ref repeatButton, value); }
    }

    /// <summary>
    /// Reads the field under syncRoot, the lock that SetControl, Attach and DetachControls also
    /// hold, so the read never interleaves with one of them.
    /// </summary>
    private T GetControl<T>(ref T field)
    {
        using (new MonitorLock(syncRoot))
        {
            return field;
        }
    }

    /// <summary>
    /// Null is accepted. Attach and DetachControls skip null controls, so a null button simply gets
    /// no Click handler.
    /// </summary>
    private void SetControl<T>(ref T field, T value)
    {
        using (new MonitorLock(syncRoot))
        {
            // Controls can only be replaced while the view is not attached.
            if (isAttached)
            {
                // If a control were replaced while attached, the old control would keep its
                // handler and DetachControls would unsubscribe the new one, which never had it.
                throw new InvalidOperationException();
            }
            field = value;
        }
    }

    /// <summary>
    /// Subscribes every handler Initialize made to the controls that are set, the engine and the
    /// optional multi-pane host, and starts the update timer.
    /// </summary>
    public void Attach(MultiPaneHost pane)
    {
        // The whole subscription runs under syncRoot, so SetControl cannot swap a control between
        // its null check and the += on it.
        using (new MonitorLock(syncRoot))
        {
            if (isAttached)
            {
                // A second Attach without DetachControls would add every handler again, and each
                // event would then run its handler twice.
                throw new InvalidOperationException();
            }
            // Pane handlers below are subscribed only when pane is not null, which is what lets
            // OnPaneMouseDown and ScrubTo use multiPane without a null check.
            multiPane = pane;
            // Every control is optional and is tested the same way in DetachControls, so the
            // subscribe and unsubscribe lists have to stay in step.
            if (playButton != null) playButton.Click += playClickHandler;
            if (pauseButton != null) pauseButton.Click += pauseClickHandler;
            if (stepBackButton != null) stepBackButton.Click += stepBackClickHandler;
            if (goToStartButton != null) goToStartButton.Click += goToStartClickHandler;
            if (goToEndButton != null) goToEndButton.Click += goToEndClickHandler;
            if (stepForwardButton != null) stepForwardButton.Click += stepForwardClickHandler;
            if (repeatButton != null) repeatButton.Click += repeatClickHandler;
            if (levelSlider != null) levelSlider.ValueChanged += levelChangedHandler;
            if (timelineSlider != null)
            {
                timelineSlider.ThumbDragStarted += thumbDragStartedHandler;
                timelineSlider.ThumbDragCompleted += thumbDragCompletedHandler;
                timelineSlider.ThumbDragDelta += thumbDragDeltaHandler;
                timelineSlider.StepForward += stepForwardHandler;
                timelineSlider.StepBack += stepBackHandler;
            }
            // engine is used without a null check, so it has to be set before Attach or this line
            // throws NullReferenceException.
            engine.PositionChanged += positionChangedHandler;
            engine.DurationChanged += durationChangedHandler;
            engine.StatusChanged += statusChangedHandler;
            engine.OperationCompleted += operationCompletedHandler;
            engine.LoadCompleted += loadCompletedHandler;
            engine.OpenCompleted += openCompletedHandler;
            engine.StopCompleted += stopCompletedHandler;
            engine.ApplyCompleted += applyCompletedHandler;
            engine.SaveCompleted += saveCompletedHandler;
            engine.Failed += engineFailedHandler;
            engine.MouseWheel += paneMouseWheelHandler;
            if (pane != null)
            {
                // The engine-side objects are made once and released by Dispose.
                if (layoutBinding == null)
                {
                    // The four objects are created together, so testing layoutBinding alone stands
                    // for all of them. A later Attach, even with a different pane, reuses them.
                    layoutBinding = new LayoutBinding(engine);
                    stateSource = new StateSource(engine);
                    secondaryStateSource = new StateSource(engine);
                    ownedResource = new OwnedResource(engine);
                }
                // Binding happens on every Attach that has a pane, including when the objects
                // already existed, so each newly attached pane is bound.
                pane.GetLayout().SetBinding(layoutBinding);
                pane.GetStateView().SetSource(stateSource);
                pane.PreviewFailed += previewFailedHandler;
                pane.Activated += paneActivatedHandler;
                pane.Deactivated += paneDeactivatedHandler;
                pane.Closed += paneClosedHandler;
                pane.MouseDown += paneMouseDownHandler;
                pane.MouseUp += paneMouseUpHandler;
                pane.MouseMove += paneMouseMoveHandler;
            }
            // Without a host element no wheel or key events are taken, and ReportResult shows
            // nothing.
            if (hostElement != null)
            {
                hostElement.PreviewMouseWheel += previewMouseWheelHandler;
                hostElement.KeyDown += keyDownHandler;
                hostElement.KeyUp += keyUpHandler;
            }
            if (ownerWindow != null)
            {
                // WindowInteropHelper gives IntPtr.Zero as the handle while the window's source
                // has not been created yet. focusWindowAssigned records the assignment so
                // DetachControls releases only what was assigned.
                focusWindow.AssignHandle(new WindowInteropHelper(ownerWindow).Handle);
                focusWindowAssigned = true;
            }
            // positionLock is taken inside syncRoot. Any code that needs both must take them in
            // this order to avoid a deadlock.
            using (new MonitorLock(positionLock))
            {
                // -1 marks position and duration as not yet known, so values left from an earlier
                // attachment are not shown.
                pendingPosition = -1L;
                pendingDuration = -1L;
            }
            UpdateRepeatButton();
            updateTimer.Start();
            // isAttached is set last. If a subscription above throws, it stays false, and
            // SetControl and a retried Attach are not blocked.
            isAttached = true;
        }
    }

    /// <summary>
    /// Safe to call when not attached: DetachControls returns at once in that case.
    /// </summary>
    public void Detach()
    {
        DetachControls();
    }

    /// <summary>
    /// Stops the timer and unsubscribes what Attach subscribed; the multi-pane host is kept so
    /// Dispose can still unbind it.
    /// </summary>
    private void DetachControls()
    {
        using (new MonitorLock(syncRoot))
        {
            if (!isAttached)
            {
                return;
            }
            updateTimer.Stop();
            // The keyboard hook is removed here too, because OnPaneActivated can install it
            // without a later deactivation removing it.
            hookManager.Uninstall();
            if (focusWindowAssigned)
            {
                focusWindow.ReleaseHandle();
                focusWindowAssigned = false;
            }
            if (playButton != null) playButton.Click -= playClickHandler;
            if (pauseButton != null) pauseButton.Click -= pauseClickHandler;
            if (stepBackButton != null) stepBackButton.Click -= stepBackClickHandler;
            if (goToStartButton != null) goToStartButton.Click -= goToStartClickHandler;
            if (goToEndButton != null) goToEndButton.Click -= goToEndClickHandler;
            if (stepForwardButton != null) stepForwardButton.Click -= stepForwardClickHandler;
            if (repeatButton != null) repeatButton.Click -= repeatClickHandler;
            if (levelSlider != null) levelSlider.ValueChanged -= levelChangedHandler;
            if (timelineSlider != null)
            {
                timelineSlider.ThumbDragStarted -= thumbDragStartedHandler;
                timelineSlider.ThumbDragCompleted -= thumbDragCompletedHandler;
                timelineSlider.ThumbDragDelta -= thumbDragDeltaHandler;
                timelineSlider.StepForward -= stepForwardHandler;
                timelineSlider.StepBack -= stepBackHandler;
            }
            engine.PositionChanged -= positionChangedHandler;
            engine.DurationChanged -= durationChangedHandler;
            engine.StatusChanged -= statusChangedHandler;
            engine.OperationCompleted -= operationCompletedHandler;
            engine.LoadCompleted -= loadCompletedHandler;
            engine.OpenCompleted -= openCompletedHandler;
            engine.StopCompleted -= stopCompletedHandler;
            engine.ApplyCompleted -= applyCompletedHandler;
            engine.SaveCompleted -= saveCompletedHandler;
            engine.Failed -= engineFailedHandler;
            engine.MouseWheel -= paneMouseWheelHandler;
            MultiPaneHost pane = multiPane;
            if (pane != null)
            {
                pane.PreviewFailed -= previewFailedHandler;
                pane.Activated -= paneActivatedHandler;
                pane.Deactivated -= paneDeactivatedHandler;
                pane.Closed -= paneClosedHandler;
                pane.MouseDown -= paneMouseDownHandler;
                pane.MouseUp -= paneMouseUpHandler;
                pane.MouseMove -= paneMouseMoveHandler;
            }
            if (hostElement != null)
            {
                hostElement.PreviewMouseWheel -= previewMouseWheelHandler;
                hostElement.KeyDown -= keyDownHandler;
                hostElement.KeyUp -= keyUpHandler;
            }
            isAttached = false;
        }
    }

    /// <summary>
    /// The edition check: reads the flags once from the engine.
    /// </summary>
    private static void EnsureFeatureFlags()
    {
        using (new MonitorLock(staticLock))
        {
            // featureFlagsLoaded is set only after all three values are stored. If GetEditionFlags
            // throws, the flag stays false and the next call tries again.
            if (featureFlagsLoaded)
            {
                return;
            }
            int access;
            int sort;
            int lookup;
            Module1.GetEditionFlags(out access, out sort, out lookup);
            // The ints are cast straight to the enums with no range check, so bits that the enums
            // do not name are kept as they are.
            accessFlags = (AccessFlags2)access;
            sortOptions = (SortOptions)sort;
            lookupFlags = (LookupFlags)lookup;
            featureFlagsLoaded = true;
        }
    }

    /// <summary>
    /// An operation has ended: the override cursor is cleared and a failure is shown. Without a
    /// host element there is no dispatcher, so nothing is shown.
    /// </summary>
    private void ReportResult(Exception error)
    {
        if (hostElement == null)
        {
            return;
        }
        // BeginInvoke only queues the call, so ReportResult does not block and may be called off
        // the UI thread. Both calls use Normal priority, so the cursor reset runs before the error
        // is shown.
        hostElement.Dispatcher.BeginInvoke(DispatcherPriority.Normal, cursorHandler, (Cursor)null);
        if (error != null)
        {
            // The message text is built on the calling thread before queuing; the false is handed
            // to showErrorHandler as its second argument.
            hostElement.Dispatcher.BeginInvoke(DispatcherPriority.Normal, showErrorHandler, DescribeError(error), false);
        }
    }

    /// <summary>
    /// Only the exception's Message is shown; its type and any inner exception are not included.
    /// </summary>
    private static string DescribeError(Exception error)
    {
        return error.Message;
    }

    /// <summary>
    /// multiPane is read without a check. Here it is only called from OnPaneMouseDown, a handler
    /// that Attach subscribes only when a pane is given.
    /// </summary>
    private void ScrubTo(int x)
    {
        multiPane.Preview(x);
    }

    /// <summary>
    /// Keyboard hook while the pane is active: WParam is the virtual key, and bit 31 of LParam is set
    /// on a key release.
    /// </summary>
    private void OnHookMessage(object sender, LongPairEventArgs e)
    {
        // For example, an LParam of 0xC0000001 has bit 31 set and gives KeyKind.Up, while
        // 0x00000001 gives KeyKind.Down.
        ProcessKey((int)e.WParam, (e.LParam & 0x80000000L) != 0L ? KeyKind.Up : KeyKind.Down);
    }

    private void OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {
        // Copying multiPane to a local means a change to the field between the test and the call
        // cannot turn it null. The event is not marked handled, so the wheel still reaches its
        // usual target.
        MultiPaneHost pane = multiPane;
        if (pane != null)
        {
            pane.CancelPreview();
        }
    }

    private void OnPaneActivated(object sender, EventArgs e)
    {
        // The hook lives only while the pane is active: activation installs it, and deactivation,
        // closing and DetachControls remove it.
        hookManager.Install();
    }

    private void OnPaneDeactivated(object sender, EventArgs e)
    {
        hookManager.Uninstall();
    }

    private void OnPaneClosed(object sender, EventArgs e)
    {
        hookManager.Uninstall();
        // Closing also clears isScrubbing, so a scrub started before the pane closed does not stay
        // on.
        isScrubbing = false;
    }

    private void OnPaneMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
    {
        // The flags are masked, so a press counts even while other buttons are also held.
        if ((e.Button & System.Windows.Forms.MouseButtons.Right) == System.Windows.Forms.MouseButtons.Right)
        {
            // Pressing the right button starts scrubbing; OnPaneMouseUp ends it.
            isScrubbing = true;
            // The preview follows the pointer at once only in Scrub overlay mode. In other modes
            // isScrubbing is still set.
            if (multiPane.GetOverlayMode() == OverlayMode.Scrub)
            {
                ScrubTo(e.X);
            }
        }
    }
}
