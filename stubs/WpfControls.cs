// Stand-in for the maker's separate WPF control library (MultiSelectSlider, ProgressableIconButton,
// PMessageBox) that MediaTimelineView uses; declared in the global namespace.
using System.Windows;
using System.Windows.Controls;

/// <summary>
/// Slider and Button subclasses keep plain state and never raise their drag events, and PMessageBox
/// calls WPF MessageBox.Show, passing the owner only when it is not null.
/// </summary>
public class MultiSelectSlider : Slider
{
    public delegate void ThumbDragEvent();

    public event ThumbDragEvent ThumbDragStarted;
    public event ThumbDragEvent ThumbDragCompleted;
    public event ThumbDragEvent ThumbDragDelta;
    public event ThumbDragEvent StepForward;
    public event ThumbDragEvent StepBack;

    public void SetThumbValue(double value) { Value = value; }

    public double GetThumbValue() { return Value; }
}

public class ProgressableIconButton : Button
{
    private bool busy;

    public void SetBusy(bool value) { busy = value; }
}

public static class PMessageBox
{
    public static MessageBoxResult Show(Window owner, string message, string caption, MessageBoxButton button, MessageBoxImage icon)
    {
        return owner != null ? MessageBox.Show(owner, message, caption, button, icon) : MessageBox.Show(message, caption, button, icon);
    }
}
