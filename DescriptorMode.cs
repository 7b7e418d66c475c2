/// <summary>
/// Mode field of a native descriptor (offset 24); its values come from the engine.
/// </summary>
public enum DescriptorMode
{
}
