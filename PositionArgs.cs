/// <summary>
/// TimestampEventArgs under the name and accessor the timeline view uses.
/// </summary>
public class PositionArgs : TimestampEventArgs
{
    public PositionArgs(long position) : base(position)
    {
    }

    public long GetPosition()
    {
        return Timestamp;
    }
}
