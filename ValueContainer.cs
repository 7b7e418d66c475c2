/// <summary>
/// An empty public class with no members, state or behavior of its own.
/// </summary>
public class ValueContainer
{
}
