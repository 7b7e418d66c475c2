/// <summary>
/// Event data pairing a Quality with the code passed to CodeEventArgs; ItemCollection's ItemChanged
/// event carries it.
/// </summary>
public class ItemEventArgs2 : CodeEventArgs
{
    internal ItemEventArgs2(Quality quality, int code)
        : base(code)
    {
        this.quality = quality;
    }

    public Quality Quality
    {
        get
        {
            return this.quality;
        }
    }

    private Quality quality;
}
