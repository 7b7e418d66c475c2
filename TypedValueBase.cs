/// <summary>
/// Base for typed values; stores the Order kind each subclass passes in, read-only afterwards.
/// </summary>
public class TypedValueBase
{
    protected TypedValueBase(Order kind)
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
