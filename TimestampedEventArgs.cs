/*
 * Event data carrying a Quality and a long timestamp, delivered by ItemCollection's
 * TimestampChanged event; both values are fixed at construction.
 */
using System;

public class TimestampedEventArgs : EventArgs
{
    internal TimestampedEventArgs(Quality quality, long timestamp)
    {
        this.quality = quality;
        this.timestamp = timestamp;
    }

    public Quality Quality
    {
        get
        {
            return this.quality;
        }
    }

    public long Timestamp
    {
        get
        {
            return this.timestamp;
        }
    }

    private Quality quality;

    private long timestamp;
}
