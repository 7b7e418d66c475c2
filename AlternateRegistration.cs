/// <summary>
/// Passes a NativeResource2 straight to RegistrationBase and adds no members.
/// </summary>
public class AlternateRegistration : RegistrationBase
{
	public AlternateRegistration(NativeResource2 resource)
		: base(resource)
	{
	}
}
