/// <summary>
/// DurationEventArgs under the name and accessor the timeline view uses.
/// </summary>
public class DurationArgs : DurationEventArgs
{
    public DurationArgs(long duration) : base(duration)
    {
    }

    public long GetDuration()
    {
        return Duration;
    }
}
