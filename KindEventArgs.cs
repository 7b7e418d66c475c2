/// <summary>
/// Event data pairing an Order kind with a code; PropertyBroadcaster's KindChanged event carries
/// it.
/// </summary>
public class KindEventArgs : CodeEventArgs
{
    internal KindEventArgs(Order kind, int code)
        : base(code)
    {
        this.kind = kind;
    }

    public Order Kind
    {
        get
        {
            return this.kind;
        }
    }

    private Order kind;
}
