/// <summary>
/// Empty class with no members, carrying no data or behavior.
/// </summary>
public class Placeholder
{
}
