/// <summary>
/// Typed value of kind Order.Default that carries nothing beyond its kind.
/// </summary>
public class DefaultValue : TypedValueBase
{
    public DefaultValue()
        : base(Order.Default)
    {
    }
}
