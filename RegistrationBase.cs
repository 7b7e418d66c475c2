/// <summary>
/// Shared TypeRegistry subclass for the Alternate, Extended and Final registrations, forwarding the
/// resource.
/// </summary>
public class RegistrationBase : TypeRegistry
{
	public RegistrationBase(NativeResource2 resource)
		: base(resource)
	{
	}
}
