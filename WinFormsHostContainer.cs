/// <summary>
/// Wraps a Windows Forms user control in a WPF WindowsFormsHost and makes that host the only child
/// of a WPF Grid. Attach fills the grid and subscribes the stored paint and size-changed handlers
/// to the inner control, and Detach undoes both. The attached flag ties these together: handlers
/// can be replaced only while detached, and swapping the grid while attached moves the host to the
/// new grid. Attach does nothing until a grid is set.
/// </summary>
internal class WinFormsHostContainer
{
	private bool attached;
	private System.Windows.Controls.Grid hostGrid;
	private System.Windows.Forms.Integration.WindowsFormsHost formsHost;
	private HostedFormsControl hostedControl;
	private SourceProvider source;
	private System.Windows.Forms.PaintEventHandler paintHandler;
	private System.EventHandler sizeChangedHandler;

	/// <summary>
	/// CreateControl is called on the inner control before the host takes it as its child, and the
	/// container starts detached with no grid.
	/// </summary>
	public WinFormsHostContainer(SourceProvider source)
	{
		if (source == null)
		{
			throw new System.ArgumentNullException("rhWPFControl");
		}
		this.source = source;
		HostedFormsControl control = new HostedFormsControl(this);
		hostedControl = control;
		control.CreateControl();
		System.Windows.Forms.Integration.WindowsFormsHost host = new System.Windows.Forms.Integration.WindowsFormsHost();
		formsHost = host;
		this.attached = false;
		host.Child = hostedControl;
	}

	/// <summary>
	/// Does nothing if already attached or if no grid is set, so repeated calls never subscribe the
	/// handlers twice. Any existing grid children are removed.
	/// </summary>
	public void Attach()
	{
		if (!attached)
		{
			System.Windows.Controls.Grid grid = hostGrid;
			if (grid != null)
			{
				grid.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
				hostGrid.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
				hostGrid.Children.Clear();
				hostGrid.Children.Add(formsHost);
				if (sizeChangedHandler != null)
				{
					hostedControl.SizeChanged += sizeChangedHandler;
				}
				if (paintHandler != null)
				{
					hostedControl.Paint += paintHandler;
				}
				attached = true;
			}
		}
	}

	/// <summary>
	/// This stays balanced with Attach because the handler setters refuse changes while attached.
	/// </summary>
	public void Detach()
	{
		if (attached)
		{
			if (sizeChangedHandler != null)
			{
				hostedControl.SizeChanged -= sizeChangedHandler;
			}
			if (paintHandler != null)
			{
				hostedControl.Paint -= paintHandler;
			}
			hostGrid.Children.Clear();
			attached = false;
		}
	}

	/// <summary>
	/// Starts at the grid itself and climbs the logical Parent chain. Returns the first Window
	/// found, or null when the chain ends or no grid is set.
	/// </summary>
	public System.Windows.Window FindOwnerWindow()
	{
		System.Windows.Controls.Grid grid = hostGrid;
		if (grid == null)
		{
			return null;
		}
		System.Windows.FrameworkElement element = grid;
		do
		{
			System.Windows.Window window = element as System.Windows.Window;
			if (window != null)
			{
				return window;
			}
			element = element.Parent as System.Windows.FrameworkElement;
		}
		while (element != null);
		return null;
	}

	/// <summary>
	/// Runs the size-changed handler by hand with the inner control as sender, but only while it is
	/// actually subscribed.
	/// </summary>
	public void RaiseSizeChanged()
	{
		if (sizeChangedHandler != null && attached)
		{
			sizeChangedHandler.Invoke(hostedControl, new System.EventArgs());
		}
	}

	public System.Windows.Controls.Grid HostGrid
	{
		get
		{
			return hostGrid;
		}

		// For example, with grid A attached, setting grid B empties A, then empties B and adds the
		// host to it. Setting null leaves the container detached.
		set
		{
			if (attached)
			{
				Detach();
				hostGrid = value;
				Attach();
			}
			else
			{
				hostGrid = value;
			}
		}
	}

	public System.Windows.Forms.Control FormsControl
	{
		get
		{
			return hostedControl;
		}
	}

	public bool Visible
	{
		get
		{
			return hostedControl.Visible;
		}

		set
		{
			hostedControl.Visible = value;
		}
	}

	public bool SuppressEraseBackground
	{
		get
		{
			return hostedControl.SuppressEraseBackground;
		}

		set
		{
			hostedControl.SuppressEraseBackground = value;
		}
	}

	public System.Windows.Forms.PaintEventHandler PaintHandler
	{
		get
		{
			return paintHandler;
		}

		set
		{
			// Swapping the delegate while subscribed would leave the old one attached, because
			// Detach would try to remove the new one.
			if (attached)
			{
				throw new System.InvalidOperationException("The event handler cannot be changed while bound to the control|Le gestionnaire d'évènements ne peut pas être changé lorsquil est attaché au contrôle");
			}
			paintHandler = value;
		}
	}

	public System.EventHandler SizeChangedHandler
	{
		get
		{
			return sizeChangedHandler;
		}

		set
		{
			if (attached)
			{
				throw new System.InvalidOperationException("The event handler cannot be changed while bound to the control|Le gestionnaire d'évènements ne peut pas être changé lorsquil est attaché au contrôle");
			}
			sizeChangedHandler = value;
		}
	}

	private class HostedFormsControl : System.Windows.Forms.UserControl
	{
		private WinFormsHostContainer owner;
		private bool suppressEraseBackground;

		internal HostedFormsControl(WinFormsHostContainer owner)
		{
			this.owner = owner;
			suppressEraseBackground = true;
		}

		internal bool SuppressEraseBackground
		{
			get
			{
				return suppressEraseBackground;
			}

			set
			{
				suppressEraseBackground = value;
			}
		}

		/// <summary>
		/// Message 0x14 skips the base handler while suppression is on, which is the default. All
		/// other messages are processed normally.
		/// </summary>
		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			if (m.Msg != 0x14 || !suppressEraseBackground)
			{
				base.WndProc(ref m);
			}
		}
	}

}
