/// <summary>
/// Subclass of ResourceBase that adds no members.
/// </summary>
public class ResourceIndex : ResourceBase
{
}
