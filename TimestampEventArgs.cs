/*
 * Event data carrying one long timestamp, fixed when constructed and read-only.
 */
using System;

public class TimestampEventArgs : EventArgs
{
	private readonly long timestamp;

	public TimestampEventArgs(long timestamp)
	{
		this.timestamp = timestamp;
	}

	public long Timestamp => timestamp;
}
