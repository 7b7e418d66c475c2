/*
 * Keeps a list of NativeDeviceBinding wrappers for a native target and raises list, timestamp and
 * item events. The public Items view has no storage of its own: its count, indexer, reset and add
 * are the four private methods handed to it in the constructor. Every change therefore goes
 * through ClearBindings or AddBinding under syncRoot. Each added item is wrapped in a fresh
 * binding that the collection owns and disposes on reset or on Dispose.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

public class ItemCollection : ObservableBase
{
    internal unsafe ItemCollection(NativeTarget* target)
        : base(target)
    {
        this.syncRoot = new object();
        this.bindings = new List<NativeDeviceBinding>();
        this.items = new ResettableList<NativeDeviceBinding>(this.GetCount, this.GetAt, this.ClearBindings, this.AddBinding);
    }

    private int GetCount()
    {
        return this.bindings.Count;
    }

    private void ClearBindings()
    {
        using (new MonitorLock(this.syncRoot))
        {
            // While isLocked is set this throws rather than clearing, and nothing is disposed.
            if (this.isLocked)
            {
                throw new InvalidOperationException();
            }
            // Each binding is disposed before the list is emptied, so none is dropped undisposed;
            // the null check is defensive, since AddBinding never stores null.
            foreach (NativeDeviceBinding binding in this.bindings)
            {
                IDisposable disposable = binding;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            this.bindings.Clear();
        }
    }

    private NativeDeviceBinding GetAt(int index)
    {
        // An out-of-range index throws ArgumentOutOfRangeException from List<T>.
        return this.bindings[index];
    }

    private void AddBinding(NativeDeviceBinding item)
    {
        using (new MonitorLock(this.syncRoot))
        {
            if (this.isLocked)
            {
                throw new InvalidOperationException();
            }
            if (item == null)
            {
                throw new ArgumentNullException();
            }
            // The caller's item is not stored. A new binding built from it is, and the collection
            // owns that one.
            NativeDeviceBinding binding = new NativeDeviceBinding(item);
            try
            {
                this.bindings.Add(binding);
            }
            catch (Exception)
            {
                // If Add fails, the new binding is disposed before rethrowing, so a failed add
                // leaves no undisposed wrapper behind.
                if (binding != null)
                {
                    binding.Dispose();
                }
                throw;
            }
        }
    }

    internal void RaiseListChanged(ListChangedEventArgs e)
    {
        // Copying the delegate to a local keeps a concurrent unsubscribe from nulling it between
        // the check and the call; handlers see this collection as the sender.
        ArgHandler handler = this.listChanged;
        if (handler != null)
        {
            handler(this, e);
        }
    }

    internal void RaiseTimestampChanged(TimestampedEventArgs e)
    {
        // The same local-copy pattern, for TimestampChanged.
        OpenedHandler handler = this.timestampChanged;
        if (handler != null)
        {
            handler(this, e);
        }
    }

    internal void RaiseItemChanged(ItemEventArgs2 e)
    {
        MetaHandler handler = this.itemChanged;
        if (handler != null)
        {
            handler(this, e);
        }
    }

    private void OnFinalize()
    {
        // The finalizer thread leaves the managed members to their own finalizers; the base
        // releases the native object in the finally block.
    }

    /// <summary>
    /// View over the bindings: Add wraps the item in a new binding, Reset disposes them all.
    /// </summary>
    public ResettableList<NativeDeviceBinding> Items
    {
        get
        {
            return this.items;
        }
    }

    public event ArgHandler ListChanged
    {
        // Synchronized accessors lock the instance, so concurrent subscribes and unsubscribes do
        // not lose each other's Delegate.Combine result.
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            this.listChanged = (ArgHandler)Delegate.Combine(this.listChanged, value);
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            this.listChanged = (ArgHandler)Delegate.Remove(this.listChanged, value);
        }
    }

    /// <summary>
    /// Unlike RaiseListChanged, this forwards the caller's sender, so a subclass can report another
    /// object as the source.
    /// </summary>
    protected void OnListChanged(object sender, ListChangedEventArgs e)
    {
        ArgHandler handler = this.listChanged;
        if (handler != null)
        {
            handler(sender, e);
        }
    }

    public event OpenedHandler TimestampChanged
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            this.timestampChanged = (OpenedHandler)Delegate.Combine(this.timestampChanged, value);
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            this.timestampChanged = (OpenedHandler)Delegate.Remove(this.timestampChanged, value);
        }
    }

    protected void OnTimestampChanged(object sender, TimestampedEventArgs e)
    {
        OpenedHandler handler = this.timestampChanged;
        if (handler != null)
        {
            handler(sender, e);
        }
    }

    public event MetaHandler ItemChanged
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            this.itemChanged = (MetaHandler)Delegate.Combine(this.itemChanged, value);
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            this.itemChanged = (MetaHandler)Delegate.Remove(this.itemChanged, value);
        }
    }

    protected void OnItemChanged(object sender, ItemEventArgs2 e)
    {
        MetaHandler handler = this.itemChanged;
        if (handler != null)
        {
            handler(sender, e);
        }
    }

    /// <summary>
    /// Disposing disposes and clears the bindings, then delegates to the base; the finalizer path
    /// adds OnFinalize first.
    /// </summary>
    protected override void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            try
            {
                // This sits inside try so that base.DisposeCore still runs when isLocked makes
                // ClearBindings throw or when a binding's Dispose throws.
                this.ClearBindings();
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
                this.OnFinalize();
            }
            finally
            {
                base.DisposeCore(false);
            }
        }
    }

    private readonly object syncRoot;

    private ResettableList<NativeDeviceBinding> items;

    /// <summary>
    /// Backing store for Items; it holds only wrappers created by AddBinding.
    /// </summary>
    private List<NativeDeviceBinding> bindings;

    /// <summary>
    /// When set, AddBinding and ClearBindings throw InvalidOperationException instead of changing
    /// the list.
    /// </summary>
    private bool isLocked;

    private ArgHandler listChanged;

    private OpenedHandler timestampChanged;

    private MetaHandler itemChanged;
}
