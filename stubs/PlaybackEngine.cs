// Stand-in for the native engine's playback classes that the WPF front end builds on (PaneHost,
// MultiPaneHost, MediaTimelineView): panes, surfaces, modes, bindings and the engine's events. The
// real engine is not here; values set are values read back and status calls succeed.
using System;
using System.Windows.Forms;

/// <summary>
/// Imitates the engine's pane, mode, binding and playback types with plain fields:
/// Surface.IsCreated always gives true, PageList.Count gives zero, window handles are IntPtr.Zero,
/// and both ProcessKey methods give false. Execute(CommandKind) sets the playing flag to true for
/// Play and to false for Pause or Stop, and ignores other kinds. Execute(CommandRequest), Preview,
/// painting and focus calls do nothing. The events are field-like and no member here raises them,
/// so handlers attached to them never run. Dispose on PlaybackEngine and MultiPaneBase calls the
/// empty virtual DisposeCore(true) and then GC.SuppressFinalize, so any cleanup has to come from an
/// override.
/// </summary>
public class Surface
{
    private bool created = true;

    public bool IsCreated() { return created; }

    public void Invalidate() { }

    public void PaintScene(IntPtr region, IntPtr hdc) { }
}

public class RenderContext { }

public class PageList
{
    private int count;

    public int Count() { return count; }
}

/// <summary>A native pane: its surface, window handle and pages.</summary>
public class EnginePane
{
    private readonly Surface surface = new Surface();
    private readonly PageList pages = new PageList();

    public Surface GetSurface() { return surface; }

    public IntPtr GetWindowHandle() { return IntPtr.Zero; }

    public PageList GetPages() { return pages; }
}

public abstract class ModeHandler : IDisposable
{
    public void Dispose() { }
}

public class NormalMode : ModeHandler { }

public class AltMode : ModeHandler { }

public class FallbackMode : ModeHandler { }

public class LayoutBinding : IDisposable
{
    public LayoutBinding(PlaybackEngine engine) { }

    public void Dispose() { }
}

public class StateSource : IDisposable
{
    public StateSource(PlaybackEngine engine) { }

    public void Dispose() { }
}

public class OwnedResource : IDisposable
{
    public OwnedResource(PlaybackEngine engine) { }

    public void Dispose() { }
}

public class PaneLayout
{
    private LayoutBinding binding;

    public void SetBinding(LayoutBinding value) { binding = value; }
}

public class PaneStateView
{
    private StateSource source;

    public void SetSource(StateSource value) { source = value; }
}

/// <summary>Keyboard hook: WParam is the virtual key, LParam the keystroke flags.</summary>
public class HookManager
{
    private readonly RecordEventHandler handler;
    private bool installed;

    public HookManager(RecordEventHandler handler) { this.handler = handler; }

    public void Install() { installed = true; }

    public void Uninstall() { installed = false; }
}

public struct CommandRequest
{
    public CommandKind Kind;
    public int Amount;
}

public enum OverlayMode { None = 0, Scrub = 1 }

public enum KeyKind { Down = 0, Up = 1 }

[Flags]
public enum ActionKind { None = 0, Busy = 1 }

public class StatusArgs : EventArgs
{
    private readonly ActionKind action;

    public StatusArgs(ActionKind action) { this.action = action; }

    public ActionKind GetAction() { return action; }
}

public class OperationArgs : EventArgs
{
    private readonly int result;

    public OperationArgs(int result) { this.result = result; }

    public int GetResult() { return result; }
}

public delegate void StateTracker(object sender, PositionArgs e);
public delegate void LayoutTracker(object sender, DurationArgs e);
public delegate void MediaTracker(object sender, StatusArgs e);
public delegate void InputHandler(object sender, OperationArgs e);
public delegate void FocusTracker(object sender, ExceptionEventArgs e);

public class PlaybackEngine : EnginePane, IDisposable
{
    private bool initialized;
    private bool playing;
    private bool repeat;
    private int level;
    private long position;
    private ModeHandler mode;

    public event StateTracker PositionChanged;
    public event LayoutTracker DurationChanged;
    public event MediaTracker StatusChanged;
    public event InputHandler OperationCompleted;
    public event InputHandler LoadCompleted;
    public event InputHandler OpenCompleted;
    public event InputHandler StopCompleted;
    public event InputHandler ApplyCompleted;
    public event InputHandler SaveCompleted;
    public event EventHandler Failed;
    public event MouseEventHandler MouseWheel;

    public virtual void SetOwnerHandle(IntPtr hWnd) { initialized = true; }

    public bool IsInitialized() { return initialized; }

    public virtual void Close() { initialized = false; }

    protected void OnOwnerLocationChanged() { }

    public void SetMode(ModeHandler value) { mode = value; }

    public void Execute(CommandKind kind)
    {
        if (kind == CommandKind.Play || kind == CommandKind.Pause || kind == CommandKind.Stop)
            playing = kind == CommandKind.Play;
    }

    public void Execute(CommandRequest request) { }

    public bool IsPlaying() { return playing; }

    public bool IsRepeatEnabled() { return repeat; }

    public void SetRepeatEnabled(bool value) { repeat = value; }

    public void SetLevel(int value) { level = value; }

    public void Seek(long value, bool exact, bool intermediate) { position = value; }

    public long GetPosition() { return position; }

    public bool ProcessKey(int key, KeyKind kind, bool repeated) { return false; }

    public void RestoreFocus() { }

    public void Dispose()
    {
        DisposeCore(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void DisposeCore(bool disposing) { }
}

public class MultiPaneBase : IDisposable
{
    private readonly EnginePane document = new EnginePane();
    private readonly EnginePane verticalScrollBar = new EnginePane();
    private readonly EnginePane horizontalScrollBar = new EnginePane();
    private readonly PaneLayout layout = new PaneLayout();
    private readonly PaneStateView stateView = new PaneStateView();
    private bool initialized;
    private bool updates = true;
    private int refreshDelay;
    private long position;
    private OverlayMode overlayMode;

    public event EventHandler Activated;
    public event EventHandler Deactivated;
    public event EventHandler Closed;
    public event MouseEventHandler MouseDown;
    public event MouseEventHandler MouseUp;
    public event MouseEventHandler MouseMove;
    public event FocusTracker PreviewFailed;

    public EnginePane GetDocument() { return document; }

    public EnginePane GetVerticalScrollBar() { return verticalScrollBar; }

    public EnginePane GetHorizontalScrollBar() { return horizontalScrollBar; }

    public virtual void SetParentHandle(IntPtr hWnd, RenderContext context) { initialized = true; }

    public bool IsInitialized() { return initialized; }

    public virtual void Close() { initialized = false; }

    protected void OnOwnerLocationChanged() { }

    protected void RepaintScrollBars() { }

    public PaneLayout GetLayout() { return layout; }

    public PaneStateView GetStateView() { return stateView; }

    public void CancelPreview() { }

    public void Preview(int x) { }

    public bool ProcessKey(int key, KeyKind kind) { return false; }

    public void SetRefreshDelay(int value) { refreshDelay = value; }

    public void EnableUpdates(bool value) { updates = value; }

    public void SetPosition(long value) { position = value; }

    public OverlayMode GetOverlayMode() { return overlayMode; }

    public void RestoreFocus() { }

    public void Dispose()
    {
        DisposeCore(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void DisposeCore(bool disposing) { }
}
