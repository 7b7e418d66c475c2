using System;
/// <summary>
/// Flags field of a native descriptor (offset 20); its values come from the engine.
/// </summary>
[Flags]
public enum DescriptorFlags
{
}
