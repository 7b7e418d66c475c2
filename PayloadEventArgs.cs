/*
 * Event data carrying one Options2 value, fixed when constructed and read-only.
 */
using System;

public class PayloadEventArgs : EventArgs
{
	private readonly Options2 options;

	public PayloadEventArgs(Options2 options)
	{
		this.options = options;
	}

	public Options2 Options => options;
}
