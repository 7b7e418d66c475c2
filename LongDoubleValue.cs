/// <summary>
/// Typed value of kind Order.LongDouble holding a long and a double side by side, both set in the
/// constructor and exposed read-only.
/// </summary>
public class LongDoubleValue : TypedValueBase
{
    public LongDoubleValue(long longValue, double value)
        : base(Order.LongDouble)
    {
        this.longValue = longValue;
        this.value = value;
    }

    public long LongValue
    {
        get
        {
            return this.longValue;
        }
    }

    public double Value
    {
        get
        {
            return this.value;
        }
    }

    private long longValue;

    private double value;
}
