/// <summary>
/// Type mapped to four GUIDs in TypeRegistry.RegisterTypes; it only forwards its resource.
/// </summary>
public class PrimaryRegistration : TypeRegistry
{
	public PrimaryRegistration(NativeResource2 resource)
		: base(resource)
	{
	}
}
