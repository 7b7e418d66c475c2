/*
 * Event source built on ObservableResourceBase, whose three public events forward their
 * subscriptions to a private EventRegistry. The constructor hands that registry to
 * Module1.SetTargetObject. EventRegistry keeps one multicast delegate per event behind its own
 * ReaderWriterLock. Subscribing and unsubscribing take the writer lock, while each Raise method
 * takes the reader lock and invokes its handlers with the owning ObservableResource as the sender.
 * The registry has to exist before the native wiring, which is why the constructor creates it
 * first. DisposeCore adds no cleanup of its own and passes straight to the base.
 */
using Microsoft.VisualC;
using System;
using System.Runtime.InteropServices;
using System.Threading;
public class ObservableResource : ObservableResourceBase
{
	/// <summary>
	/// This registry, not the resource itself, is what goes to Module1.SetTargetObject; it keeps
	/// the owner only to pass it as the sender.
	/// </summary>
	internal class EventRegistry
	{
		/// <summary>
		/// Sender for every raised event, set once in the constructor.
		/// </summary>
		private ObservableResource owner;

		private ItemEventHandler stateChanged;

		private RegionChangedEventHandler dataReceived;

		private MessageEventHandler errorRaised;

		/// <summary>
		/// One lock covers all three delegate fields, so adding a handler to one event blocks
		/// raising any of the events until the add finishes.
		/// </summary>
		private readonly ReaderWriterLock syncLock;

		public event ItemEventHandler StateChanged
		{
			add
			{
				checked
				{
					WriterLockGuard guard = null;
					try
					{
						guard = new WriterLockGuard(syncLock);
						// Delegate.Combine returns value itself when the field is null, and adding
						// null leaves the list unchanged.
						stateChanged = (ItemEventHandler)Delegate.Combine(stateChanged, value);
					}
					finally
					{
						if (guard != null)
						{
							guard.Dispose();
						}
					}
				}
			}
			remove
			{
				checked
				{
					WriterLockGuard guard = null;
					try
					{
						guard = new WriterLockGuard(syncLock);
						// Delegate.Remove drops only the last matching occurrence, and removing
						// the final handler leaves the field null.
						stateChanged = (ItemEventHandler)Delegate.Remove(stateChanged, value);
					}
					finally
					{
						if (guard != null)
						{
							guard.Dispose();
						}
					}
				}
			}
		}

		/// <summary>
		/// Same locking and the same Combine and Remove behavior as StateChanged, applied to the
		/// dataReceived field.
		/// </summary>
		public event RegionChangedEventHandler DataReceived
		{
			add
			{
				checked
				{
					WriterLockGuard guard = null;
					try
					{
						guard = new WriterLockGuard(syncLock);
						dataReceived = (RegionChangedEventHandler)Delegate.Combine(dataReceived, value);
					}
					finally
					{
						if (guard != null)
						{
							guard.Dispose();
						}
					}
				}
			}
			remove
			{
				checked
				{
					WriterLockGuard guard = null;
					try
					{
						guard = new WriterLockGuard(syncLock);
						dataReceived = (RegionChangedEventHandler)Delegate.Remove(dataReceived, value);
					}
					finally
					{
						if (guard != null)
						{
							guard.Dispose();
						}
					}
				}
			}
		}

		/// <summary>
		/// Same locking and the same Combine and Remove behavior as StateChanged, applied to the
		/// errorRaised field.
		/// </summary>
		public event MessageEventHandler ErrorRaised
		{
			add
			{
				checked
				{
					WriterLockGuard guard = null;
					try
					{
						guard = new WriterLockGuard(syncLock);
						errorRaised = (MessageEventHandler)Delegate.Combine(errorRaised, value);
					}
					finally
					{
						if (guard != null)
						{
							guard.Dispose();
						}
					}
				}
			}
			remove
			{
				checked
				{
					WriterLockGuard guard = null;
					try
					{
						guard = new WriterLockGuard(syncLock);
						errorRaised = (MessageEventHandler)Delegate.Remove(errorRaised, value);
					}
					finally
					{
						if (guard != null)
						{
							guard.Dispose();
						}
					}
				}
			}
		}

		public EventRegistry(ObservableResource resource)
		{
			checked
			{
				syncLock = new ReaderWriterLock();
				owner = resource;
			}
		}

		public void RaiseStateChanged(ItemEventArgs e)
		{
			checked
			{
				ReaderLockGuard guard = null;
				try
				{
					guard = new ReaderLockGuard(syncLock);
					// The null check runs under the reader lock, so no remove can clear the field
					// between the check and the call; subscription changes from other threads wait
					// until every handler returns.
					if (stateChanged != null)
					{
						// Handlers run in subscription order, and an exception from one stops the
						// rest and propagates out after the guard is disposed.
						stateChanged(owner, e);
					}
				}
				finally
				{
					if (guard != null)
					{
						guard.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Same read-locked invocation as RaiseStateChanged, here with RegionChangedEventArgs.
		/// </summary>
		public void RaiseDataReceived(RegionChangedEventArgs e)
		{
			checked
			{
				ReaderLockGuard guard = null;
				try
				{
					guard = new ReaderLockGuard(syncLock);
					if (dataReceived != null)
					{
						dataReceived(owner, e);
					}
				}
				finally
				{
					if (guard != null)
					{
						guard.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Same read-locked invocation as RaiseStateChanged, here with MessageEventArgs.
		/// </summary>
		public void RaiseErrorRaised(MessageEventArgs e)
		{
			checked
			{
				ReaderLockGuard guard = null;
				try
				{
					guard = new ReaderLockGuard(syncLock);
					if (errorRaised != null)
					{
						errorRaised(owner, e);
					}
				}
				finally
				{
					if (guard != null)
					{
						guard.Dispose();
					}
				}
			}
		}
	}

	private readonly object syncRoot;

	private bool isEnabled;

	private int count;

	private int interval;

	/// <summary>
	/// Assigned only in the constructor, so the public event accessors can use it without a null
	/// check.
	/// </summary>
	private EventRegistry events;

	/// <summary>
	/// Constructs the native event sink and points its handle slot (44 bytes in) at this object's
	/// registry, so the engine's notifications (Module1.PostEvent and friends) raise these events.
	/// </summary>
	public unsafe ObservableResource()
	{
		// Created first so the registry already exists when it is passed to SetTargetObject.
		events = new EventRegistry(this);
		Module1.InitializeEventSink(Handle);
		// The pointer is cast to nint before the 44 is added, so the offset counts bytes and is
		// not scaled by the size of the handle type.
		Module1.SetTargetObject((HandleSlot*)((nint)Handle + 44), events);
	}

	public event ItemEventHandler StateChanged
	{
		// Forwarding means subscriptions live on the registry: they share its lock and are raised
		// with this object as the sender.
		add { events.StateChanged += value; }
		remove { events.StateChanged -= value; }
	}

	public event RegionChangedEventHandler DataReceived
	{
		add { events.DataReceived += value; }
		remove { events.DataReceived -= value; }
	}

	public event MessageEventHandler ErrorRaised
	{
		add { events.ErrorRaised += value; }
		remove { events.ErrorRaised -= value; }
	}

	/// <summary>
	/// Neither branch adds cleanup here, and the registry and its handlers are left untouched.
	/// </summary>
	protected override void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			checked
			{
				try
				{
				}
				finally
				{
					base.DisposeCore(true);
				}
			}
		}
		else
		{
			base.DisposeCore(false);
		}
	}
}
