/*
 * Event data carrying one long duration, fixed when constructed and read-only.
 */
using System;

public class DurationEventArgs : EventArgs
{
	private readonly long duration;

	public DurationEventArgs(long duration)
	{
		this.duration = duration;
	}

	public long Duration => duration;
}
