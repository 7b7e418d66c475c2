using System;
using System.Threading;

/// <summary>
/// Holds a Monitor on a target object from construction until Dispose and is meant for use in a
/// using scope.
/// </summary>
class MonitorLock : IDisposable
{
    protected object LockTarget;

    public MonitorLock(object target)
    {
        MonitorLock previous = default;
        {
            MonitorLock placeholder = new MonitorLock();
            bool assigned = false;
            try
            {
                previous = placeholder;
                assigned = true;
            }
            finally
            {
                if (!assigned)
                {
                    previous.Dispose();
                }
            }
            previous.Dispose();
        }
        // The lock is entered before LockTarget is set, so IsLocked turns true only after the
        // monitor is held.
        Monitor.Enter(target);
        LockTarget = target;
    }

    protected MonitorLock()
    {
        LockTarget = null;
    }

    public bool IsLocked
    {
        get
        {
            return LockTarget != null;
        }
    }

    public object Target
    {
        get
        {
            return LockTarget;
        }
    }

    /// <summary>
    /// Exits only when disposing and a target is set; disposing twice calls Monitor.Exit twice and
    /// throws if the lock is no longer held.
    /// </summary>
    protected virtual void Dispose3(bool disposing)
    {
        if (disposing)
        {
            object target = LockTarget;
            if (target != null)
            {
                Monitor.Exit(target);
            }
        }
    }

    public void Dispose()
    {
        Dispose3(true);
        GC.SuppressFinalize(this);
    }
}
