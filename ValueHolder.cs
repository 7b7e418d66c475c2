/// <summary>
/// Mutable pair of an object value and a Validator callback, both public fields.
/// </summary>
internal class ValueHolder
{
    public object Value;

    public Validator Callback;
}
