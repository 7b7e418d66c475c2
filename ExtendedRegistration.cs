/// <summary>
/// Passes a NativeResource2 straight to RegistrationBase and adds no members.
/// </summary>
public class ExtendedRegistration : RegistrationBase
{
	public ExtendedRegistration(NativeResource2 resource)
		: base(resource)
	{
	}
}
