/*
 * Wraps a native component with two resettable lists, one of records and one of links, along with
 * event fields and three swappable callbacks: a predicate, a transformer and a mapper. The
 * internal Raise methods fire the stored events with this component as sender, while the protected
 * On methods pass on whatever sender they are given. The callbacks are read and written under
 * handlerLock, and ValidateInput, Transform and Convert each copy one of them under that lock
 * before calling it. Event subscriptions are synchronized on the instance instead, and the
 * Extension getter reads under componentLock.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

public partial class ManagedComponent : ManagedComponentBase
{
	/// <summary>
	/// Taken only by the Extension getter when it reads extension.
	/// </summary>
	private readonly object componentLock = new object();

	private ExtensibleComponent extension;

	private ResettableList<FullRecord> records;

	/// <summary>
	/// Guards only the three handler fields, kept apart from componentLock so handler swaps do not
	/// wait on extension reads.
	/// </summary>
	private readonly object handlerLock = new object();

	private ResettableList<LinkedRecord> links;

	private RectPredicate predicate;

	private RecordTransform transformer;

	private Mapper mapper;

	private AlertHandler timestampChanged;

	private HitHandler durationChanged;

	private ItemHandler payloadChanged;

	private RecordHandler statusChanged;

	private RecordHandler progressChanged;

	private RecordHandler completedChanged;

	private EventHandler changed;

	private void Initialize()
	{
		// The extension starts out null, so Extension returns null until something assigns it.
		extension = null;
		// Each list is built from callbacks on this object for count, item access, clearing and
		// adding.
		records = new ResettableList<FullRecord>(GetRecordCount, GetRecordAt, ClearRecords, this.AddRecord);
		links = new ResettableList<LinkedRecord>(this.GetLinkCount, this.GetLinkAt, ClearLinks, this.AddLink);
	}

	internal unsafe ManagedComponent(NativeComponent* nativePointer)
		: base(nativePointer)
	{
		// If Initialize throws, the native base is disposed here, because a caller never receives
		// the half-built object to dispose.
		bool constructed = false;
		try
		{
			Initialize();
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				base.Dispose(true);
			}
		}
	}

	/// <summary>
	/// Each Raise method fires its event with this component as sender, and does nothing when no
	/// handler is subscribed.
	/// </summary>
	internal void RaiseTimestampChanged(TimestampEventArgs args)
	{
		timestampChanged?.Invoke(this, args);
	}

	internal void RaiseDurationChanged(DurationEventArgs args)
	{
		durationChanged?.Invoke(this, args);
	}

	internal void RaisePayloadChanged(PayloadEventArgs args)
	{
		payloadChanged?.Invoke(this, args);
	}

	internal void RaiseStatusChanged(CodeEventArgs args)
	{
		statusChanged?.Invoke(this, args);
	}

	internal void RaiseProgressChanged(CodeEventArgs args)
	{
		progressChanged?.Invoke(this, args);
	}

	internal void RaiseCompletedChanged(CodeEventArgs args)
	{
		completedChanged?.Invoke(this, args);
	}

	internal void RaiseChanged(EventArgs args)
	{
		changed?.Invoke(this, args);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal bool ValidateInput(SlotInfo slot)
	{
		// The handler is copied under the lock and invoked outside it, so a slow or re-entrant
		// handler cannot block setters.
		RectPredicate handler = null;
		MonitorLock scope = null;
		try
		{
			scope = new MonitorLock(handlerLock);
			handler = predicate;
		}
		finally
		{
			scope?.Dispose();
		}
		if (handler == null)
		{
			// With no predicate set, every slot is rejected.
			return false;
		}
		return handler(this, slot);
	}

	/// <summary>
	/// Uses the same snapshot pattern as ValidateInput: the transformer is read under handlerLock
	/// and called after the lock is released, so a slow transformer does not hold up the
	/// Transformer setter.
	/// </summary>
	internal FullRecord Transform(FullRecord record)
	{
		RecordTransform handler = null;
		MonitorLock scope = null;
		try
		{
			scope = new MonitorLock(handlerLock);
			handler = transformer;
		}
		finally
		{
			scope?.Dispose();
		}
		if (handler == null)
		{
			// With no transformer set, the result is null, not the input record.
			return null;
		}
		return handler(this, record);
	}

	/// <summary>
	/// Follows the same pattern with the mapper. A mapper swapped in during the call takes effect
	/// only on the next call.
	/// </summary>
	internal LinkedRecord Convert(LinkedRecord record)
	{
		Mapper handler = null;
		MonitorLock scope = null;
		try
		{
			scope = new MonitorLock(handlerLock);
			handler = mapper;
		}
		finally
		{
			scope?.Dispose();
		}
		if (handler == null)
		{
			// With no mapper set, the result is null, not the input record.
			return null;
		}
		return handler(this, record);
	}

	private void DisposeManaged()
	{
	}

	private void DisposeOnFinalize()
	{
		if (this != null)
		{
			Dispose();
		}
	}

	/// <summary>
	/// Forwards to AssignSlot with its second argument fixed to false.
	/// </summary>
	public void Assign(SlotInfo slot)
	{
		AssignSlot(slot, false);
	}

	/// <summary>
	/// This property is write-only. Setting it calls Seek with the new value and both flags false,
	/// and there is no getter to read the position back.
	/// </summary>
	public long Position
	{
		set
		{
			Seek(value, false, false);
		}
	}

	/// <summary>
	/// The value is returned from inside the try, and the finally block still releases
	/// componentLock before the caller gets it.
	/// </summary>
	public ExtensibleComponent Extension
	{
		get
		{
			MonitorLock scope = null;
			try
			{
				scope = new MonitorLock(componentLock);
				return extension;
			}
			finally
			{
				scope?.Dispose();
			}
		}
	}

	public ResettableList<FullRecord> Records => records;

	public ResettableList<LinkedRecord> Links => links;

	/// <summary>
	/// Add and remove are synchronized on this instance, so concurrent subscriptions are not lost.
	/// </summary>
	public event AlertHandler TimestampChanged
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			timestampChanged = (AlertHandler)Delegate.Combine(timestampChanged, value);
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			timestampChanged = (AlertHandler)Delegate.Remove(timestampChanged, value);
		}
	}

	/// <summary>
	/// Unlike RaiseTimestampChanged, the On methods take the sender as a parameter, so a subclass
	/// can forward an event from another object.
	/// </summary>
	[SpecialName]
	protected void OnTimestampChanged(object sender, TimestampEventArgs args)
	{
		timestampChanged?.Invoke(sender, args);
	}

	public event HitHandler DurationChanged
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			durationChanged = (HitHandler)Delegate.Combine(durationChanged, value);
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			durationChanged = (HitHandler)Delegate.Remove(durationChanged, value);
		}
	}

	[SpecialName]
	protected void OnDurationChanged(object sender, DurationEventArgs args)
	{
		durationChanged?.Invoke(sender, args);
	}

	public event ItemHandler PayloadChanged
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			payloadChanged = (ItemHandler)Delegate.Combine(payloadChanged, value);
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			payloadChanged = (ItemHandler)Delegate.Remove(payloadChanged, value);
		}
	}

	[SpecialName]
	protected void OnPayloadChanged(object sender, PayloadEventArgs args)
	{
		payloadChanged?.Invoke(sender, args);
	}

	public event RecordHandler StatusChanged
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			statusChanged = (RecordHandler)Delegate.Combine(statusChanged, value);
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			statusChanged = (RecordHandler)Delegate.Remove(statusChanged, value);
		}
	}

	[SpecialName]
	protected void OnStatusChanged(object sender, CodeEventArgs args)
	{
		statusChanged?.Invoke(sender, args);
	}

	/// <summary>
	/// Progress and completion have no public event in this file; these methods fire only what the
	/// fields already hold.
	/// </summary>
	[SpecialName]
	protected void OnProgressChanged(object sender, CodeEventArgs args)
	{
		progressChanged?.Invoke(sender, args);
	}

	[SpecialName]
	protected void OnCompletedChanged(object sender, CodeEventArgs args)
	{
		completedChanged?.Invoke(sender, args);
	}

	public event EventHandler Changed
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			changed = (EventHandler)Delegate.Combine(changed, value);
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			changed = (EventHandler)Delegate.Remove(changed, value);
		}
	}

	[SpecialName]
	protected void OnChanged(object sender, EventArgs args)
	{
		changed?.Invoke(sender, args);
	}

	/// <summary>
	/// Both accessors take handlerLock, so the next ValidateInput call snapshots whatever value was
	/// last set here. Setting null makes ValidateInput return false.
	/// </summary>
	public RectPredicate Predicate
	{
		get
		{
			MonitorLock scope = null;
			try
			{
				scope = new MonitorLock(handlerLock);
				return predicate;
			}
			finally
			{
				scope?.Dispose();
			}
		}
		set
		{
			MonitorLock scope = null;
			try
			{
				scope = new MonitorLock(handlerLock);
				predicate = value;
			}
			finally
			{
				scope?.Dispose();
			}
		}
	}

	/// <summary>
	/// Setting null makes Transform return null for every record until a transformer is set again.
	/// </summary>
	public RecordTransform Transformer
	{
		get
		{
			MonitorLock scope = null;
			try
			{
				scope = new MonitorLock(handlerLock);
				return transformer;
			}
			finally
			{
				scope?.Dispose();
			}
		}
		set
		{
			MonitorLock scope = null;
			try
			{
				scope = new MonitorLock(handlerLock);
				transformer = value;
			}
			finally
			{
				scope?.Dispose();
			}
		}
	}

	/// <summary>
	/// Setting null makes Convert return null for every record until a mapper is set again.
	/// </summary>
	public Mapper Mapper
	{
		get
		{
			MonitorLock scope = null;
			try
			{
				scope = new MonitorLock(handlerLock);
				return mapper;
			}
			finally
			{
				scope?.Dispose();
			}
		}
		set
		{
			MonitorLock scope = null;
			try
			{
				scope = new MonitorLock(handlerLock);
				mapper = value;
			}
			finally
			{
				scope?.Dispose();
			}
		}
	}

	/// <summary>
	/// The managed path releases only the base; the finalizer path first runs the public Dispose,
	/// then base release.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			// Returning here skips DisposeOnFinalize, so on the disposing path only the base class
			// releases anything.
			base.Dispose(true);
			return;
		}
		try
		{
			DisposeOnFinalize();
		}
		finally
		{
			// The finally block makes the base release run even if DisposeOnFinalize throws.
			base.Dispose(false);
		}
	}
}
