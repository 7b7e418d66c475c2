/*
 * Publishes five notifications from a native handle: value changes with a kind and a stage, kind
 * changes, and three code-carrying events (updated, refreshed, invalidated). Internal Raise
 * methods fire each one with this object as the sender, while the protected On methods forward a
 * sender supplied by the caller. Explicit disposal disposes the held component, session and handle
 * owner before handing off to the base.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

public class PropertyBroadcaster : EventPublisherBase
{
    internal unsafe PropertyBroadcaster(NativeHandleData* handle)
        : base(handle)
    {
    }

    internal void RaiseValueChanged(ValueChangedEventArgs e)
    {
        // The local copy guards against a handler being removed between the null check and the
        // call.
        ValueChangedHandler handler = this.valueChanged;
        if (handler != null)
        {
            handler(this, e);
        }
    }

    internal void RaiseKindChanged(KindEventArgs e)
    {
        ItemChangedHandler handler = this.kindChanged;
        if (handler != null)
        {
            handler(this, e);
        }
    }

    internal void RaiseUpdated(CodeEventArgs e)
    {
        // Updated, Refreshed and Invalidated share the RecordHandler type and the CodeEventArgs
        // payload, but each reads its own field.
        RecordHandler handler = this.updated;
        if (handler != null)
        {
            handler(this, e);
        }
    }

    internal void RaiseRefreshed(CodeEventArgs e)
    {
        RecordHandler handler = this.refreshed;
        if (handler != null)
        {
            handler(this, e);
        }
    }

    internal void RaiseInvalidated(CodeEventArgs e)
    {
        RecordHandler handler = this.invalidated;
        if (handler != null)
        {
            handler(this, e);
        }
    }

    private void DisposeMembers()
    {
        // Members are disposed in a fixed order: component, then session, then handle owner. A
        // throw from one stops the rest, but DisposeCore's finally still reaches the base.
        IDisposable component = this.component;
        if (component != null)
        {
            component.Dispose();
        }
        IDisposable session = this.session;
        if (session != null)
        {
            session.Dispose();
        }
        IDisposable handleOwner = this.handleOwner;
        if (handleOwner != null)
        {
            handleOwner.Dispose();
        }
    }

    private void OnFinalize()
    {
        if (this != null)
        {
            Dispose();
        }
    }

    public event ValueChangedHandler ValueChanged
    {
        // Synchronized locks the instance, so two threads subscribing at once cannot drop one
        // delegate from the Combine.
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            this.valueChanged = (ValueChangedHandler)Delegate.Combine(this.valueChanged, value);
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            this.valueChanged = (ValueChangedHandler)Delegate.Remove(this.valueChanged, value);
        }
    }

    protected void OnValueChanged(object sender, ValueChangedEventArgs e)
    {
        ValueChangedHandler handler = this.valueChanged;
        if (handler != null)
        {
            handler(sender, e);
        }
    }

    public event ItemChangedHandler KindChanged
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            this.kindChanged = (ItemChangedHandler)Delegate.Combine(this.kindChanged, value);
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            this.kindChanged = (ItemChangedHandler)Delegate.Remove(this.kindChanged, value);
        }
    }

    protected void OnKindChanged(object sender, KindEventArgs e)
    {
        ItemChangedHandler handler = this.kindChanged;
        if (handler != null)
        {
            handler(sender, e);
        }
    }

    public event RecordHandler Updated
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            this.updated = (RecordHandler)Delegate.Combine(this.updated, value);
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            this.updated = (RecordHandler)Delegate.Remove(this.updated, value);
        }
    }

    /// <summary>
    /// This forwards the given sender unchanged, so a subclass can re-raise the event on behalf of
    /// another object.
    /// </summary>
    protected void OnUpdated(object sender, CodeEventArgs e)
    {
        RecordHandler handler = this.updated;
        if (handler != null)
        {
            handler(sender, e);
        }
    }

    protected void OnRefreshed(object sender, CodeEventArgs e)
    {
        RecordHandler handler = this.refreshed;
        if (handler != null)
        {
            handler(sender, e);
        }
    }

    protected void OnInvalidated(object sender, CodeEventArgs e)
    {
        RecordHandler handler = this.invalidated;
        if (handler != null)
        {
            handler(sender, e);
        }
    }

    protected override void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            try
            {
                // Members go first and the base follows in finally, so the base cleanup runs even
                // if a member's Dispose throws.
                this.DisposeMembers();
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
                // On the finalizer path OnFinalize runs, then base.DisposeCore(false) runs in
                // finally whatever it throws.
                this.OnFinalize();
            }
            finally
            {
                base.DisposeCore(false);
            }
        }
    }

    /// <summary>
    /// Public static field shared by all instances; any caller can overwrite it.
    /// </summary>
    public static double DefaultRate = 20.0;

    /// <summary>
    /// Like session and handleOwner, this may be null; DisposeMembers skips null members.
    /// </summary>
    private ManagedComponent component;

    private SyncedSession session;

    private NativeHandleOwner handleOwner;

    /// <summary>
    /// Backing delegate for ValueChanged; it is null when no handler is attached.
    /// </summary>
    private ValueChangedHandler valueChanged;

    private ItemChangedHandler kindChanged;

    private RecordHandler updated;

    private RecordHandler refreshed;

    private RecordHandler invalidated;
}
