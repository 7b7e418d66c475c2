using System;
/// <summary>
/// Managed copy of a native descriptor, filled by Module1.ReadDescriptor.
/// </summary>
public struct DescriptorInfo
{
	public Guid Id;

	public DescriptorKind Kind;

	public DescriptorFlags Flags;

	public DescriptorMode Mode;
}
