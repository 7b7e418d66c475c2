/*
 * Connects WPF playback controls (transport buttons, a level slider and a multi-thumb timeline
 * slider) to a playback engine provided by a pane host. Engine callbacks either write lock-guarded
 * pending fields, which a 100 ms dispatcher timer drains into the timeline thumb, or post work
 * through the host element's dispatcher to show message boxes, update the play button and raise
 * PositionChanged. The control and host setters throw while isAttached is set. Dragging or
 * stepping the timeline seeks directly and mutes engine position reports until the drag completes.
 * Disposal clears the engine mode and pane bindings, then disposes the owned modes and sources.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;

public partial class MediaTimelineView : IDisposable
{
    /// <summary>
    /// Virtual-key code of the Shift key, as passed to GetKeyState.
    /// </summary>
    private const int VirtualKeyShift = 0x10;
    /// <summary>
    /// GetKeyState sets the high bit of its 16-bit result while the key is down, so masking with
    /// 0x8000 tests only that bit and ignores the toggle bit.
    /// </summary>
    private const int KeyPressedMask = 0x8000;

    /// <summary>
    /// Reads the live Shift state when a timeline drag moves or ends, to decide whether the engine
    /// should seek exactly.
    /// </summary>
    [DllImport("user32.dll")]
    private static extern short GetKeyState(int virtualKey);

    /// <summary>
    /// Guards the attach flag, the mode switch and the control and setting properties, so that a
    /// property set cannot interleave with another thread's read.
    /// </summary>
    private readonly object syncRoot = new object();
    private bool isAttached;
    /// <summary>
    /// Ticks every 100 ms on the dispatcher thread and moves the pending position into the timeline
    /// thumb.
    /// </summary>
    private DispatcherTimer updateTimer;
    private FocusWindow focusWindow;
    private bool focusWindowAssigned;
    /// <summary>
    /// Number of units moved by the slider's step requests; a backward step negates it.
    /// </summary>
    private int stepSize;
    /// <summary>
    /// Read by both drag handlers together with the Shift key to choose the exact flag passed to
    /// Seek.
    /// </summary>
    private bool precisionMode;
    private ElementOffset offset;
    /// <summary>
    /// Elements hit-tested by the pane mouse wheel; the first one under the pointer receives the
    /// wheel as an ElementWheel event instead of a step.
    /// </summary>
    private List<UIElement> wheelTargets;
    private PaneHost paneHost;
    private MultiPaneHost multiPane;
    private PlaybackEngine engine;
    private bool alternateModeEnabled;
    private ModeHandler normalMode;
    private ModeHandler alternateMode;
    /// <summary>
    /// Reapplied to the pane's layout after a playback error, and disposed on teardown.
    /// </summary>
    private LayoutBinding layoutBinding;
    /// <summary>
    /// Reapplied to the pane's state view after a playback error, and disposed on teardown.
    /// </summary>
    private StateSource stateSource;
    private OwnedResource ownedResource;
    private StateSource secondaryStateSource;
    /// <summary>
    /// True from thumb drag start, or from a slider step request, until the drag completes. While
    /// it is set, engine position reports are ignored so they do not move the thumb under the user.
    /// </summary>
    private bool isDragging;
    /// <summary>
    /// Cleared when the right button is released; while it is set and the pane overlay is in scrub
    /// mode, mouse moves scrub.
    /// </summary>
    private bool isScrubbing;
    /// <summary>
    /// Last key code that the engine or pane consumed on key down; reset to 0 when a key up is
    /// consumed.
    /// </summary>
    private int lastKey;
    /// <summary>
    /// Guards pendingPosition, pendingDuration and currentDuration, which engine callbacks write
    /// and the timer tick reads.
    /// </summary>
    private readonly object positionLock = new object();
    /// <summary>
    /// Position waiting to be shown on the thumb; -1 means nothing new since the last tick.
    /// </summary>
    private long pendingPosition;
    /// <summary>
    /// Duration reported by the engine but not yet taken by the timer; -1 means unchanged.
    /// </summary>
    private long pendingDuration;
    private long currentDuration;
    /// <summary>
    /// Target of the single seek made when the drag completes; set at drag start, on each delta and
    /// after each slider step.
    /// </summary>
    private long dragPosition;
    /// <summary>
    /// Window found by walking up from the host element. It owns the message boxes and may be null.
    /// </summary>
    private Window ownerWindow;
    private UIElement hostElement;
    private ButtonBase playButton;
    private ButtonBase pauseButton;
    private ButtonBase stepBackButton;
    private ButtonBase goToStartButton;
    private ButtonBase goToEndButton;
    private ButtonBase stepForwardButton;
    private ButtonBase repeatButton;
    private Slider levelSlider;
    private MultiSelectSlider timelineSlider;
    private HookManager hookManager;
    /// <summary>
    /// Delegates created once in Initialize, so the same instances can be added to and later
    /// removed from the controls and the engine.
    /// </summary>
    private RoutedEventHandler playClickHandler;
    private RoutedEventHandler pauseClickHandler;
    private RoutedEventHandler stepBackClickHandler;
    private RoutedEventHandler goToStartClickHandler;
    private RoutedEventHandler goToEndClickHandler;
    private RoutedEventHandler stepForwardClickHandler;
    private RoutedEventHandler repeatClickHandler;
    private RoutedPropertyChangedEventHandler<double> levelChangedHandler;
    private MultiSelectSlider.ThumbDragEvent thumbDragStartedHandler;
    private MultiSelectSlider.ThumbDragEvent thumbDragCompletedHandler;
    private MultiSelectSlider.ThumbDragEvent thumbDragDeltaHandler;
    private MultiSelectSlider.ThumbDragEvent stepForwardHandler;
    private MultiSelectSlider.ThumbDragEvent stepBackHandler;
    private StateTracker positionChangedHandler;
    private LayoutTracker durationChangedHandler;
    private MediaTracker statusChangedHandler;
    private InputHandler operationCompletedHandler;
    private InputHandler loadCompletedHandler;
    private InputHandler openCompletedHandler;
    private EventHandler engineFailedHandler;
    private FocusTracker previewFailedHandler;
    private InputHandler stopCompletedHandler;
    private InputHandler applyCompletedHandler;
    private InputHandler saveCompletedHandler;
    private System.Windows.Forms.MouseEventHandler paneMouseWheelHandler;
    private MouseWheelEventHandler previewMouseWheelHandler;
    private EventHandler paneActivatedHandler;
    private EventHandler paneDeactivatedHandler;
    private EventHandler paneClosedHandler;
    private System.Windows.Forms.MouseEventHandler paneMouseDownHandler;
    private System.Windows.Forms.MouseEventHandler paneMouseUpHandler;
    private System.Windows.Forms.MouseEventHandler paneMouseMoveHandler;
    private KeyEventHandler keyDownHandler;
    private KeyEventHandler keyUpHandler;
    private StateTracker positionChanged;
    private ActionHandler actionHandler;
    private MessageHandler showErrorHandler;
    private MessageHandler showWarningHandler;
    /// <summary>
    /// Guards canShowMessage, so at most one error or warning box is open at a time.
    /// </summary>
    private readonly object messageLock = new object();
    private bool canShowMessage;
    private CursorHandler cursorHandler;
    private ItemEventHandler2 elementWheel;
    private RecordEventHandler positionUpdated;

    /// <summary>
    /// Guards the lazily loaded feature flags read by the static capability properties.
    /// </summary>
    private static readonly object staticLock = new object();
    private static bool featureFlagsLoaded = false;
    /// <summary>
    /// Filled by EnsureFeatureFlags; Initialize refuses to build a view while this is still None.
    /// </summary>
    private static AccessFlags2 accessFlags = AccessFlags2.None;
    private static SortOptions sortOptions = SortOptions.None;
    private static LookupFlags lookupFlags = LookupFlags.None;
    /// <summary>
    /// Caption shared by every message box from every view; it is not locked.
    /// </summary>
    private static string messageCaption = null;

    /// <summary>
    /// Throws ArgumentNullException for a null host. The host serves both as pane host and as
    /// playback engine, which starts in normal mode.
    /// </summary>
    public MediaTimelineView(PaneHost host)
    {
        if (host == null)
        {
            throw new ArgumentNullException(nameof(host));
        }
        // Initialize must run first, because it resets paneHost and engine to null and creates
        // normalMode, which the lines below need.
        Initialize();
        // Host errors are forwarded to ReportResult.
        host.OnError += new DeletedHandler(OnHostError);
        paneHost = host;
        engine = host;
        engine.SetMode(normalMode);
    }

    ~MediaTimelineView()
    {
        // The finalizer path calls Dispose(false), which skips teardown.
        Dispose(false);
    }

    /// <summary>
    /// Builds the timer, the mode handlers and every handler delegate. Throws
    /// InvalidOperationException when the feature flags leave accessFlags as None.
    /// </summary>
    private void Initialize()
    {
        EnsureFeatureFlags();
        if (accessFlags == AccessFlags2.None)
        {
            throw new InvalidOperationException();
        }
        focusWindow = new FocusWindow(this);
        focusWindowAssigned = false;
        updateTimer = new DispatcherTimer();
        updateTimer.Interval = TimeSpan.FromMilliseconds(100d);
        isAttached = false;
        alternateModeEnabled = false;
        paneHost = null;
        multiPane = null;
        engine = null;
        playButton = null;
        pauseButton = null;
        stepBackButton = null;
        goToStartButton = null;
        goToEndButton = null;
        stepForwardButton = null;
        repeatButton = null;
        levelSlider = null;
        isDragging = false;
        isScrubbing = false;
        hookManager = new HookManager(OnHookMessage);
        updateTimer.Tick += new EventHandler(OnUpdateTimerTick);
        playClickHandler = new RoutedEventHandler(OnPlayClick);
        pauseClickHandler = new RoutedEventHandler(OnPauseClick);
        stepBackClickHandler = new RoutedEventHandler(OnStepBackClick);
        goToStartClickHandler = new RoutedEventHandler(OnGoToStartClick);
        goToEndClickHandler = new RoutedEventHandler(OnGoToEndClick);
        stepForwardClickHandler = new RoutedEventHandler(OnStepForwardClick);
        repeatClickHandler = new RoutedEventHandler(OnRepeatClick);
        levelChangedHandler = new RoutedPropertyChangedEventHandler<double>(OnLevelChanged);
        thumbDragStartedHandler = new MultiSelectSlider.ThumbDragEvent(OnThumbDragStarted);
        thumbDragCompletedHandler = new MultiSelectSlider.ThumbDragEvent(OnThumbDragCompleted);
        thumbDragDeltaHandler = new MultiSelectSlider.ThumbDragEvent(OnThumbDragDelta);
        stepForwardHandler = new MultiSelectSlider.ThumbDragEvent(OnStepForwardRequested);
        stepBackHandler = new MultiSelectSlider.ThumbDragEvent(OnStepBackRequested);
        positionChangedHandler = new StateTracker(OnPositionChanged);
        durationChangedHandler = new LayoutTracker(OnDurationChanged);
        statusChangedHandler = new MediaTracker(OnStatusChanged);
        operationCompletedHandler = new InputHandler(OnOperationCompleted);
        loadCompletedHandler = new InputHandler(OnLoadCompleted);
        openCompletedHandler = new InputHandler(OnOpenCompleted);
        engineFailedHandler = new EventHandler(OnEngineFailed);
        previewFailedHandler = new FocusTracker(OnPlaybackError);
        stopCompletedHandler = new InputHandler(OnStopCompleted);
        applyCompletedHandler = new InputHandler(OnApplyCompleted);
        saveCompletedHandler = new InputHandler(OnSaveCompleted);
        paneMouseWheelHandler = new System.Windows.Forms.MouseEventHandler(OnPaneMouseWheel);
        previewMouseWheelHandler = new MouseWheelEventHandler(OnPreviewMouseWheel);
        paneActivatedHandler = new EventHandler(OnPaneActivated);
        paneDeactivatedHandler = new EventHandler(OnPaneDeactivated);
        paneClosedHandler = new EventHandler(OnPaneClosed);
        paneMouseDownHandler = new System.Windows.Forms.MouseEventHandler(OnPaneMouseDown);
        paneMouseUpHandler = new System.Windows.Forms.MouseEventHandler(OnPaneMouseUp);
        paneMouseMoveHandler = new System.Windows.Forms.MouseEventHandler(OnPaneMouseMove);
        keyDownHandler = new KeyEventHandler(OnKeyDown);
        keyUpHandler = new KeyEventHandler(OnKeyUp);
        actionHandler = new ActionHandler(UpdatePlayButton);
        showErrorHandler = new MessageHandler(ShowError);
        showWarningHandler = new MessageHandler(ShowWarning);
        cursorHandler = new CursorHandler(SetOverrideCursor);
        positionChanged = null;
        normalMode = new NormalMode();
        // The Archived access bit chooses the alternate mode type; IsAlternateModeSupported
        // reports the same bit.
        if ((accessFlags & AccessFlags2.Archived) == AccessFlags2.Archived)
        {
            alternateMode = new AltMode();
        }
        else
        {
            alternateMode = new FallbackMode();
        }
        // Allows the first error or warning box to appear.
        canShowMessage = true;
        wheelTargets = new List<UIElement>();
    }

    /// <summary>
    /// Runs on the UI thread through actionHandler. A play button that is a ProgressableIconButton
    /// shows busy exactly when the action's Busy bit is set; other button types are left unchanged.
    /// </summary>
    private void UpdatePlayButton(ActionKind action)
    {
        ButtonBase button = playButton;
        if (button != null)
        {
            ProgressableIconButton progressButton = button as ProgressableIconButton;
            if (progressButton != null)
            {
                progressButton.SetBusy((action & ActionKind.Busy) == ActionKind.Busy);
            }
        }
    }

    /// <summary>
    /// Mirrors the engine's repeat state onto the repeat button when that button is a ToggleButton.
    /// </summary>
    private void UpdateRepeatButton()
    {
        ButtonBase button = repeatButton;
        if (button != null)
        {
            ToggleButton toggle = button as ToggleButton;
            if (toggle != null)
            {
                toggle.IsChecked = engine.IsRepeatEnabled();
            }
        }
    }

    private void CancelMultiPanePreview()
    {
        MultiPaneHost pane = multiPane;
        if (pane != null)
        {
            pane.CancelPreview();
        }
    }

    /// <summary>
    /// Offers the key to the engine first, so the multi-pane host only sees keys the engine did not
    /// consume. Returns true when either one handled the key.
    /// </summary>
    private bool ProcessKey(int key, KeyKind kind)
    {
        if (engine.ProcessKey(key, kind, false))
        {
            return true;
        }
        MultiPaneHost pane = multiPane;
        if (pane != null && pane.ProcessKey(key, kind))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Stops playback, reapplies the saved layout binding and state source to the pane, and posts a
    /// warning that does not stop playback again. If any of these steps throws, it posts an error
    /// that also stops playback; with no host element to post through, the exception is rethrown.
    /// </summary>
    private void HandlePlaybackError(Exception error)
    {
        try
        {
            engine.Execute(CommandKind.Stop);
            multiPane.GetLayout().SetBinding(layoutBinding);
            multiPane.GetStateView().SetSource(stateSource);
            if (hostElement != null)
            {
                string message = string.Format(StringResources.Get(StringResources.Id.PlaybackFailed), DescribeError(error));
                hostElement.Dispatcher.BeginInvoke(DispatcherPriority.Normal, showWarningHandler, message, false);
            }
        }
        catch (Exception ex)
        {
            if (hostElement == null)
            {
                throw;
            }
            string message = string.Format(StringResources.Get(StringResources.Id.StopFailed), ex.Message);
            hostElement.Dispatcher.BeginInvoke(DispatcherPriority.Normal, showErrorHandler, message, true);
        }
    }

    /// <summary>
    /// Optionally stops playback, then shows an error box. The stop still happens when another box
    /// is already open, but the message itself is then dropped, not queued.
    /// </summary>
    private void ShowError(string message, bool stopPlayback)
    {
        if (stopPlayback)
        {
            engine.Execute(CommandKind.Stop);
        }
        // The flag is claimed under the lock but the box is shown outside it, so the lock is not
        // held while the modal box is open.
        using (new MonitorLock(messageLock))
        {
            if (!canShowMessage)
            {
                return;
            }
            canShowMessage = false;
        }
        PMessageBox.Show(ownerWindow, message, messageCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
        using (new MonitorLock(messageLock))
        {
            canShowMessage = true;
        }
    }

    /// <summary>
    /// Works like ShowError, using the exclamation icon instead of the hand icon.
    /// </summary>
    private void ShowWarning(string message, bool stopPlayback)
    {
        if (stopPlayback)
        {
            engine.Execute(CommandKind.Stop);
        }
        using (new MonitorLock(messageLock))
        {
            if (!canShowMessage)
            {
                return;
            }
            canShowMessage = false;
        }
        PMessageBox.Show(ownerWindow, message, messageCaption, MessageBoxButton.OK, MessageBoxImage.Exclamation);
        using (new MonitorLock(messageLock))
        {
            canShowMessage = true;
        }
    }

    private void SetOverrideCursor(Cursor cursor)
    {
        Mouse.OverrideCursor = cursor;
    }

    /// <summary>
    /// Takes and clears the pending position under the lock, and uses a newly arrived duration if
    /// there is one, otherwise the last known duration. Example: a pending position of 1500, a
    /// pending duration of -1 and a currentDuration of 9000 move the thumb to 1500 and raise
    /// PositionUpdated with (1500, 9000). The next tick then reads -1 and does nothing.
    /// </summary>
    private void OnUpdateTimerTick(object sender, EventArgs e)
    {
        long position;
        long duration;
        using (new MonitorLock(positionLock))
        {
            position = pendingPosition;
            pendingPosition = -1L;
            long newDuration = pendingDuration;
            if (newDuration < 0L)
            {
                duration = currentDuration;
            }
            else
            {
                duration = newDuration;
                currentDuration = newDuration;
                pendingDuration = -1L;
            }
        }
        // A duration change on its own does not raise PositionUpdated; it is only carried along
        // with the next position.
        if (position >= 0L)
        {
            timelineSlider.SetThumbValue(position);
            LongPairEventArgs args = new LongPairEventArgs(position, duration);
            RecordEventHandler handler = positionUpdated;
            if (handler != null)
            {
                handler(this, args);
            }
        }
    }

    /// <summary>
    /// Each transport button cancels any pane preview before sending its command to the engine.
    /// </summary>
    private void OnPlayClick(object sender, RoutedEventArgs e)
    {
        MultiPaneHost pane = multiPane;
        if (pane != null)
        {
            pane.CancelPreview();
        }
        engine.Execute(CommandKind.Play);
    }

    private void OnPauseClick(object sender, RoutedEventArgs e)
    {
        MultiPaneHost pane = multiPane;
        if (pane != null)
        {
            pane.CancelPreview();
        }
        engine.Execute(CommandKind.Pause);
    }

    private void OnStepBackClick(object sender, RoutedEventArgs e)
    {
        MultiPaneHost pane = multiPane;
        if (pane != null)
        {
            pane.CancelPreview();
        }
        // A step amount of -1 moves back by one unit; the forward button uses +1.
        CommandRequest request = default(CommandRequest);
        request.Kind = CommandKind.Step;
        request.Amount = -1;
        engine.Execute(request);
    }

    private void OnGoToStartClick(object sender, RoutedEventArgs e)
    {
        MultiPaneHost pane = multiPane;
        if (pane != null)
        {
            pane.CancelPreview();
        }
        engine.Execute(CommandKind.GoToStart);
    }

    private void OnGoToEndClick(object sender, RoutedEventArgs e)
    {
        MultiPaneHost pane = multiPane;
        if (pane != null)
        {
            pane.CancelPreview();
        }
        engine.Execute(CommandKind.GoToEnd);
    }

    private void OnStepForwardClick(object sender, RoutedEventArgs e)
    {
        MultiPaneHost pane = multiPane;
        if (pane != null)
        {
            pane.CancelPreview();
        }
        CommandRequest request = default(CommandRequest);
        request.Kind = CommandKind.Step;
        request.Amount = 1;
        engine.Execute(request);
    }

    private void OnRepeatClick(object sender, RoutedEventArgs e)
    {
        MultiPaneHost pane = multiPane;
        if (pane != null)
        {
            pane.CancelPreview();
        }
        // Toggles repeat, then reads the engine's state back into the button rather than relying
        // on the button's own toggle.
        engine.SetRepeatEnabled(!engine.IsRepeatEnabled());
        UpdateRepeatButton();
    }

    /// <summary>
    /// The slider's double value is truncated to an int; for example, 37.9 becomes 37.
    /// </summary>
    private void OnLevelChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
    {
        engine.SetLevel((int)e.NewValue);
    }

    /// <summary>
    /// Starts a drag. It stops engine positions from moving the thumb, records the starting thumb
    /// value, and makes the pane hold its updates with a 500 refresh delay while showing the drag
    /// position.
    /// </summary>
    private void OnThumbDragStarted()
    {
        MultiPaneHost pane = multiPane;
        if (pane != null)
        {
            pane.CancelPreview();
        }
        isDragging = true;
        dragPosition = (long)timelineSlider.GetThumbValue();
        pane = multiPane;
        if (pane != null)
        {
            pane.SetRefreshDelay(500);
            multiPane.EnableUpdates(false);
            multiPane.SetPosition(dragPosition);
        }
    }

    /// <summary>
    /// Ends a drag with one seek to dragPosition while a wait cursor is shown. Here exact is true
    /// only when Shift is held and precision mode is off.
    /// </summary>
    private void OnThumbDragCompleted()
    {
        isDragging = false;
        bool exact = false;
        if (!precisionMode && (GetKeyState(VirtualKeyShift) & KeyPressedMask) != 0)
        {
            exact = true;
        }
        Mouse.OverrideCursor = Cursors.Wait;
        try
        {
            // This seek goes to the last position recorded at drag start or by a delta or step, not
            // to a fresh read of the thumb.
            engine.Seek(dragPosition, exact, false);
        }
        finally
        {
            // Runs even when Seek throws, so the cursor, the pane updates and the refresh delay
            // are restored in every case.
            Mouse.OverrideCursor = null;
            MultiPaneHost pane = multiPane;
            if (pane != null)
            {
                pane.EnableUpdates(true);
                multiPane.SetRefreshDelay(0);
            }
        }
    }

    /// <summary>
    /// Runs for each thumb movement. It seeks with exact set when precision mode is on or Shift is
    /// held, moves the pane, and queues the position for the next timer tick.
    /// </summary>
    private void OnThumbDragDelta()
    {
        bool exact = false;
        if (precisionMode || (GetKeyState(VirtualKeyShift) & KeyPressedMask) != 0)
        {
            exact = true;
        }
        long position = (long)timelineSlider.GetThumbValue();
        dragPosition = position;
        engine.Seek(position, exact, true);
        MultiPaneHost pane = multiPane;
        if (pane != null)
        {
            pane.SetPosition(position);
        }
        // Reads the duration under the same lock so that the pair passed to PositionUpdated
        // matches what the timer would use.
        long duration;
        using (new MonitorLock(positionLock))
        {
            pendingPosition = position;
            duration = currentDuration;
        }
        // Raised directly here because OnPositionChanged ignores engine reports while dragging.
        RaisePositionChanged(this, new PositionArgs(position));
        LongPairEventArgs args = new LongPairEventArgs(position, duration);
        RecordEventHandler handler = positionUpdated;
        if (handler != null)
        {
            handler(this, args);
        }
    }

    /// <summary>
    /// Steps forward by stepSize and treats the step as part of a drag. The engine's position after
    /// the step becomes both the pending thumb value and the seek target used when the drag
    /// completes.
    /// </summary>
    private void OnStepForwardRequested()
    {
        MultiPaneHost pane = multiPane;
        if (pane != null)
        {
            pane.CancelPreview();
        }
        isDragging = true;
        CommandRequest request = default(CommandRequest);
        request.Kind = CommandKind.Step;
        request.Amount = stepSize;
        engine.Execute(request);
        using (new MonitorLock(positionLock))
        {
            pendingPosition = engine.GetPosition();
            dragPosition = pendingPosition;
        }
    }

    /// <summary>
    /// Same as the forward step request, using -stepSize.
    /// </summary>
    private void OnStepBackRequested()
    {
        MultiPaneHost pane = multiPane;
        if (pane != null)
        {
            pane.CancelPreview();
        }
        isDragging = true;
        CommandRequest request = default(CommandRequest);
        request.Kind = CommandKind.Step;
        request.Amount = -stepSize;
        engine.Execute(request);
        using (new MonitorLock(positionLock))
        {
            pendingPosition = engine.GetPosition();
            dragPosition = pendingPosition;
        }
    }

    /// <summary>
    /// Engine position reports are ignored during a drag or step. Otherwise the position is queued
    /// for the timer only when a timeline slider exists, and PositionChanged is raised in either
    /// case.
    /// </summary>
    private void OnPositionChanged(object sender, PositionArgs e)
    {
        if (!isDragging)
        {
            if (timelineSlider != null)
            {
                using (new MonitorLock(positionLock))
                {
                    pendingPosition = e.GetPosition();
                }
            }
            RaisePositionChanged(this, e);
        }
    }

    /// <summary>
    /// Only records the duration; the timer copies it into currentDuration on its next tick.
    /// </summary>
    private void OnDurationChanged(object sender, DurationArgs e)
    {
        using (new MonitorLock(positionLock))
        {
            pendingDuration = e.GetDuration();
        }
    }

    /// <summary>
    /// Marshals the engine status to the UI thread for the play button; with no host element the
    /// status is dropped.
    /// </summary>
    private void OnStatusChanged(object sender, StatusArgs e)
    {
        if (hostElement != null)
        {
            hostElement.Dispatcher.BeginInvoke(DispatcherPriority.Normal, actionHandler, e.GetAction());
        }
    }

    /// <summary>
    /// ThrowIfFailed turns a failed result into an exception, so success and failure both reach
    /// ReportResult, with null meaning success.
    /// </summary>
    private void OnOperationCompleted(object sender, OperationArgs e)
    {
        try
        {
            ComInteropException.ThrowIfFailed(e.GetResult());
            ReportResult(null);
        }
        catch (Exception ex)
        {
            ReportResult(ex);
        }
    }

    /// <summary>
    /// For this handler and the open, stop, apply and save handlers below, a failure is posted as
    /// an error box that also stops playback. Success produces nothing, and so does a missing host
    /// element.
    /// </summary>
    private void OnLoadCompleted(object sender, OperationArgs e)
    {
        if (hostElement != null)
        {
            try
            {
                ComInteropException.ThrowIfFailed(e.GetResult());
            }
            catch (Exception ex)
            {
                string message = string.Format(StringResources.Get(StringResources.Id.LoadFailed), ex.Message);
                hostElement.Dispatcher.BeginInvoke(DispatcherPriority.Normal, showErrorHandler, message, true);
            }
        }
    }

    private void OnOpenCompleted(object sender, OperationArgs e)
    {
        if (hostElement != null)
        {
            try
            {
                ComInteropException.ThrowIfFailed(e.GetResult());
            }
            catch (Exception ex)
            {
                string message = string.Format(StringResources.Get(StringResources.Id.OpenFailed), ex.Message);
                hostElement.Dispatcher.BeginInvoke(DispatcherPriority.Normal, showErrorHandler, message, true);
            }
        }
    }

    /// <summary>
    /// Posts a fixed engine-failure message that also stops playback.
    /// </summary>
    private void OnEngineFailed(object sender, EventArgs e)
    {
        if (hostElement != null)
        {
            hostElement.Dispatcher.BeginInvoke(DispatcherPriority.Normal, showErrorHandler, StringResources.Get(StringResources.Id.EngineFailed), true);
        }
    }

    private void OnStopCompleted(object sender, OperationArgs e)
    {
        if (hostElement != null)
        {
            try
            {
                ComInteropException.ThrowIfFailed(e.GetResult());
            }
            catch (Exception ex)
            {
                string message = string.Format(StringResources.Get(StringResources.Id.StopFailed), ex.Message);
                hostElement.Dispatcher.BeginInvoke(DispatcherPriority.Normal, showErrorHandler, message, true);
            }
        }
    }

    private void OnApplyCompleted(object sender, OperationArgs e)
    {
        if (hostElement != null)
        {
            try
            {
                ComInteropException.ThrowIfFailed(e.GetResult());
            }
            catch (Exception ex)
            {
                string message = string.Format(StringResources.Get(StringResources.Id.ApplyFailed), ex.Message);
                hostElement.Dispatcher.BeginInvoke(DispatcherPriority.Normal, showErrorHandler, message, true);
            }
        }
    }

    private void OnSaveCompleted(object sender, OperationArgs e)
    {
        if (hostElement != null)
        {
            try
            {
                ComInteropException.ThrowIfFailed(e.GetResult());
            }
            catch (Exception ex)
            {
                string message = string.Format(StringResources.Get(StringResources.Id.SaveFailed), ex.Message);
                hostElement.Dispatcher.BeginInvoke(DispatcherPriority.Normal, showErrorHandler, message, true);
            }
        }
    }

    /// <summary>
    /// A wheel over the enabled level slider changes the level by 5 per event, with a negative
    /// Delta raising it. A wheel over a wheel target raises ElementWheel for that target. Otherwise
    /// it steps one unit: a Delta of 120 steps back, -120 steps forward, and 0 also steps back.
    /// </summary>
    private void OnPaneMouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
    {
        MultiPaneHost pane = multiPane;
        if (pane != null)
        {
            pane.CancelPreview();
        }
        Slider slider = levelSlider;
        if (slider != null && slider.IsEnabled)
        {
            Point point = Mouse.GetPosition(levelSlider);
            Size size = levelSlider.RenderSize;
            // Hit test in the slider's own coordinates: the pointer is inside when 0 <= X < width
            // and 0 <= Y < height.
            if (point.X >= 0d && point.X < size.Width && point.Y >= 0d && point.Y < size.Height)
            {
                double change = e.Delta < 0 ? 5d : -5d;
                levelSlider.Value = levelSlider.Value + change;
                return;
            }
        }
        // Only the first target in list order that contains the pointer gets the event.
        foreach (UIElement element in wheelTargets)
        {
            Point point = Mouse.GetPosition(element);
            Size size = element.RenderSize;
            if (point.X >= 0d && point.X < size.Width && point.Y >= 0d && point.Y < size.Height)
            {
                ElementEventArgs args = new ElementEventArgs(element, e.Delta);
                ItemEventHandler2 handler = elementWheel;
                if (handler != null)
                {
                    handler(this, args);
                }
                return;
            }
        }
        CommandRequest request = default(CommandRequest);
        request.Kind = CommandKind.Step;
        request.Amount = e.Delta >= 0 ? -1 : 1;
        engine.Execute(request);
    }

    /// <summary>
    /// Releasing the right button cancels the pane preview and ends scrubbing.
    /// </summary>
    private void OnPaneMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
    {
        if ((e.Button & System.Windows.Forms.MouseButtons.Right) == System.Windows.Forms.MouseButtons.Right)
        {
            multiPane.CancelPreview();
            isScrubbing = false;
        }
    }

    /// <summary>
    /// Scrubs to the mouse X only while scrubbing is on and the pane overlay is in scrub mode.
    /// </summary>
    private void OnPaneMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
    {
        if (isScrubbing && multiPane.GetOverlayMode() == OverlayMode.Scrub)
        {
            ScrubTo(e.X);
        }
    }

    private void OnKeyDown(object sender, KeyEventArgs e)
    {
        // Maps the WPF key to a virtual-key code; the event is marked handled only when the engine
        // or the pane consumed it.
        int key = KeyMap.ToVirtualKey(e.Key);
        if (ProcessKey(key, KeyKind.Down))
        {
            e.Handled = true;
            lastKey = key;
        }
    }

    private void OnKeyUp(object sender, KeyEventArgs e)
    {
        int key = KeyMap.ToVirtualKey(e.Key);
        if (ProcessKey(key, KeyKind.Up))
        {
            e.Handled = true;
            lastKey = 0;
        }
    }

    private void OnHostError(object sender, ExceptionEventArgs e)
    {
        ReportResult(e.GetException());
    }

    /// <summary>
    /// Preview failures go through HandlePlaybackError, which stops playback and restores the pane.
    /// </summary>
    private void OnPlaybackError(object sender, ExceptionEventArgs e)
    {
        HandlePlaybackError(e.GetException());
    }

    /// <summary>
    /// Detaches the controls first, then clears the engine mode and the pane bindings before
    /// disposing the objects they refer to. An already disposed engine or pane is ignored so the
    /// owned objects are still disposed. Each field is nulled after disposal, so a second call does
    /// not dispose anything twice.
    /// </summary>
    private void ReleaseResources()
    {
        DetachControls();
        try
        {
            engine.SetMode(null);
            MultiPaneHost pane = multiPane;
            if (pane != null)
            {
                pane.GetLayout().SetBinding(null);
                multiPane.GetStateView().SetSource(null);
            }
        }
        catch (ObjectDisposedException)
        {
        }
        if (normalMode != null)
        {
            normalMode.Dispose();
            normalMode = null;
        }
        if (alternateMode != null)
        {
            alternateMode.Dispose();
            alternateMode = null;
        }
        if (layoutBinding != null)
        {
            layoutBinding.Dispose();
            layoutBinding = null;
        }
        if (ownedResource != null)
        {
            ownedResource.Dispose();
            ownedResource = null;
        }
        if (stateSource != null)
        {
            stateSource.Dispose();
            stateSource = null;
        }
        if (secondaryStateSource != null)
        {
            secondaryStateSource.Dispose();
            secondaryStateSource = null;
        }
    }

    private void OnFinalize()
    {
        // Nothing here is native: the modes, bindings and controls are managed and UI-thread
        // objects that the finalizer thread leaves to their own finalizers.
    }

    public event StateTracker PositionChanged
    {
        add
        {
            positionChanged += value;
        }
        remove
        {
            positionChanged -= value;
        }
    }

    /// <summary>
    /// With a host element, the handlers run later on that element's dispatcher thread; without
    /// one, they run synchronously on the caller's thread.
    /// </summary>
    public void RaisePositionChanged(object sender, PositionArgs e)
    {
        if (positionChanged != null)
        {
            if (hostElement != null)
            {
                hostElement.Dispatcher.BeginInvoke(DispatcherPriority.Normal, positionChanged, sender, e);
            }
            else
            {
                positionChanged(sender, e);
            }
        }
    }

    public event ItemEventHandler2 ElementWheel
    {
        // Synchronized accessors lock on the instance while they change the delegate.
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            elementWheel += value;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            elementWheel -= value;
        }
    }

    protected void RaiseElementWheel(object sender, ElementEventArgs e)
    {
        // Copies the delegate to a local, so a removal on another thread between the null test and
        // the call cannot lead to a null invocation.
        ItemEventHandler2 handler = elementWheel;
        if (handler != null)
        {
            handler(sender, e);
        }
    }

    public event RecordEventHandler PositionUpdated
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            positionUpdated += value;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            positionUpdated -= value;
        }
    }

    protected void RaisePositionUpdated(object sender, LongPairEventArgs e)
    {
        RecordEventHandler handler = positionUpdated;
        if (handler != null)
        {
            handler(sender, e);
        }
    }

    /// <summary>
    /// True only when, after the flags are loaded, both the Secondary sort option and the Extended
    /// lookup flag are set.
    /// </summary>
    public static bool IsAdvancedFeatureAvailable
    {
        get
        {
            using (new MonitorLock(staticLock))
            {
                EnsureFeatureFlags();
                if ((sortOptions & SortOptions.Secondary) != SortOptions.Secondary)
                {
                    return false;
                }
                if ((lookupFlags & LookupFlags.Extended) != LookupFlags.Extended)
                {
                    return false;
                }
                return true;
            }
        }
    }

    /// <summary>
    /// Reports the same Archived bit that chooses between AltMode and FallbackMode.
    /// </summary>
    public static bool IsAlternateModeSupported
    {
        get
        {
            using (new MonitorLock(staticLock))
            {
                EnsureFeatureFlags();
                return (accessFlags & AccessFlags2.Archived) == AccessFlags2.Archived;
            }
        }
    }

    public static string MessageCaption
    {
        get
        {
            return messageCaption;
        }
        set
        {
            messageCaption = value;
        }
    }

    public bool IsAttached
    {
        get
        {
            using (new MonitorLock(syncRoot))
            {
                return isAttached;
            }
        }
    }

    public PaneHost Host
    {
        get
        {
            return paneHost;
        }
    }

    public MultiPaneHost MultiPane
    {
        get
        {
            return multiPane;
        }
    }

    /// <summary>
    /// Under syncRoot, a new value stops any running playback and switches the engine to the
    /// matching mode; setting the current value does nothing.
    /// </summary>
    public bool AlternateModeEnabled
    {
        get
        {
            using (new MonitorLock(syncRoot))
            {
                return alternateModeEnabled;
            }
        }
        set
        {
            using (new MonitorLock(syncRoot))
            {
                if (alternateModeEnabled == value)
                {
                    return;
                }
                if (engine.IsPlaying())
                {
                    engine.Execute(CommandKind.Stop);
                }
                if (value)
                {
                    engine.SetMode(alternateMode);
                }
                else
                {
                    engine.SetMode(normalMode);
                }
                alternateModeEnabled = value;
            }
        }
    }

    public OwnedResource Resource
    {
        get
        {
            return ownedResource;
        }
    }

    public UIElement HostElement
    {
        get
        {
            using (new MonitorLock(syncRoot))
            {
                return hostElement;
            }
        }
        // Throws InvalidOperationException while attached. Otherwise it walks up the Parent chain
        // to the nearest Window, which becomes the message box owner; an element outside any
        // Window leaves the owner null.
        set
        {
            using (new MonitorLock(syncRoot))
            {
                if (isAttached)
                {
                    throw new InvalidOperationException();
                }
                hostElement = value;
                ownerWindow = null;
                FrameworkElement element = value as FrameworkElement;
                while (element != null)
                {
                    ownerWindow = element as Window;
                    if (ownerWindow != null)
                    {
                        break;
                    }
                    element = element.Parent as FrameworkElement;
                }
            }
        }
    }

    public ButtonBase PlayButton
    {
        get
        {
            using (new MonitorLock(syncRoot))
            {
                return playButton;
            }
        }
        // Like the other control setters, this throws InvalidOperationException while attached.
        set
        {
            using (new MonitorLock(syncRoot))
            {
                if (isAttached)
                {
                    throw new InvalidOperationException();
                }
                playButton = value;
            }
        }
    }

    public Slider LevelSlider
    {
        get
        {
            using (new MonitorLock(syncRoot))
            {
                return levelSlider;
            }
        }
        set
        {
            using (new MonitorLock(syncRoot))
            {
                if (isAttached)
                {
                    throw new InvalidOperationException();
                }
                levelSlider = value;
            }
        }
    }

    public MultiSelectSlider TimelineSlider
    {
        get
        {
            using (new MonitorLock(syncRoot))
            {
                return timelineSlider;
            }
        }
        set
        {
            using (new MonitorLock(syncRoot))
            {
                if (isAttached)
                {
                    throw new InvalidOperationException();
                }
                timelineSlider = value;
            }
        }
    }

    public int StepSize
    {
        get
        {
            using (new MonitorLock(syncRoot))
            {
                return stepSize;
            }
        }
        // Any int is accepted; OnStepBackRequested negates it for backward steps.
        set
        {
            using (new MonitorLock(syncRoot))
            {
                stepSize = value;
            }
        }
    }

    public ElementOffset Offset
    {
        get
        {
            using (new MonitorLock(syncRoot))
            {
                return offset;
            }
        }
        set
        {
            using (new MonitorLock(syncRoot))
            {
                offset = value;
            }
        }
    }

    /// <summary>
    /// Returns the live list, so callers add and remove wheel targets directly.
    /// </summary>
    public List<UIElement> WheelTargets
    {
        get
        {
            return wheelTargets;
        }
    }

    /// <summary>
    /// disposing is true when called from Dispose and false when called from the finalizer.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            ReleaseResources();
        }
        else
        {
            // The finalizer path does not tear down: ReleaseResources touches the UI and the engine.
            OnFinalize();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        // Teardown has already run, so the finalizer is not needed.
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Native window that, on WM_SETFOCUS, asks the engine and then the multi-pane host, if
    /// present, to restore focus. It always passes the message on to the base processing.
    /// </summary>
    private class FocusWindow : System.Windows.Forms.NativeWindow
    {
        /// <summary>
        /// Windows message sent to a window when it gains keyboard focus.
        /// </summary>
        private const int WmSetFocus = 0x0007;

        private readonly MediaTimelineView owner;

        internal FocusWindow(MediaTimelineView owner)
        {
            this.owner = owner;
        }

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            if (m.Msg == WmSetFocus)
            {
                owner.engine.RestoreFocus();
                if (owner.multiPane != null)
                {
                    owner.multiPane.RestoreFocus();
                }
            }
            base.WndProc(ref m);
        }
    }

    /// <summary>
    /// Delegate types passed to Dispatcher.BeginInvoke to run cursor, message and play-button
    /// updates on the UI thread.
    /// </summary>
    private delegate void CursorHandler(Cursor cursor);

    private delegate void MessageHandler(string message, bool stopPlayback);

    private delegate void ActionHandler(ActionKind action);
}
