/// <summary>
/// Kind field of a native descriptor (offset 16); its values come from the engine.
/// </summary>
public enum DescriptorKind
{
}
