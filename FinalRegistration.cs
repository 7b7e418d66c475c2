/// <summary>
/// Passes a NativeResource2 straight to RegistrationBase and adds no members.
/// </summary>
public class FinalRegistration : RegistrationBase
{
	public FinalRegistration(NativeResource2 resource)
		: base(resource)
	{
	}
}
