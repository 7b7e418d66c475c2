/*
 * Holds move and resize subscribers together with a Validator and a Tag, and AnalyzeCallbackHandle
 * keeps one alive through a GCHandle. Every event accessor, raise method and Validator access
 * locks on the instance itself. The raise methods call their handlers while holding that lock, so
 * a handler that blocks also blocks subscribers being added or removed on other threads.
 */
using System;

/// <summary>
/// 移動・サイズ変更の通知を中継する
/// </summary>
internal class LayoutWatcher
{
    private MovedHandler moved;
    private ResizedHandler resized;
    private Validator validator;
    /// <summary>
    /// Tag has no lock here; AnalyzeCallbackHandle guards it with its own syncRoot.
    /// </summary>
    internal object Tag;

    internal event MovedHandler Moved
    {
        add
        {
            using (new MonitorLock(this))
            {
                // Combine with a null list gives just value; removing the last handler makes the
                // field null again.
                moved = (MovedHandler)Delegate.Combine(moved, value);
            }
        }
        remove
        {
            using (new MonitorLock(this))
            {
                moved = (MovedHandler)Delegate.Remove(moved, value);
            }
        }
    }

    internal void RaiseMoved(object sender, MoveInfo info)
    {
        using (new MonitorLock(this))
        {
            // The null check skips the call when no handler is subscribed.
            if (moved != null)
            {
                moved(sender, info);
            }
        }
    }

    internal event ResizedHandler Resized
    {
        add
        {
            using (new MonitorLock(this))
            {
                resized = (ResizedHandler)Delegate.Combine(resized, value);
            }
        }
        remove
        {
            using (new MonitorLock(this))
            {
                resized = (ResizedHandler)Delegate.Remove(resized, value);
            }
        }
    }

    internal void RaiseResized(object sender, SizeInfo info)
    {
        using (new MonitorLock(this))
        {
            // Same pattern as RaiseMoved: the handler list is read and invoked inside the lock.
            if (resized != null)
            {
                resized(sender, info);
            }
        }
    }

    internal Validator Validator
    {
        get
        {
            using (new MonitorLock(this))
            {
                return validator;
            }
        }
        set
        {
            using (new MonitorLock(this))
            {
                validator = value;
            }
        }
    }

    public LayoutWatcher()
    {
    }
}
