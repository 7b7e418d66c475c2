/*
 * Base for the registration types, derived from ComInteropException and built from a
 * NativeResource2. Its static RegisterTypes pairs seven GUIDs with managed types through
 * RegisterComType. Four of them map to PrimaryRegistration and one each to the Alternate, Extended
 * and Final subclasses.
 */
using System;

public class TypeRegistry : ComInteropException
{
	internal static void RegisterTypes()
	{
		// Each Guid is built from its uint, two ushort and eight byte components.
		RegisterComType(new Guid(2129883063u, 28164, 19363, 159, 145, 245, 54, 75, 43, 115, 224), typeof(PrimaryRegistration));
		RegisterComType(new Guid(2155423412u, 18403, 16441, 135, 106, 97, 139, 247, 136, 61, 7), typeof(PrimaryRegistration));
		RegisterComType(new Guid(2491954288u, 58505, 16414, 146, 183, 15, 44, 130, 187, 182, 128), typeof(PrimaryRegistration));
		RegisterComType(new Guid(801216697u, 43385, 16536, 185, 9, 110, 220, 211, 66, 202, 101), typeof(PrimaryRegistration));
		RegisterComType(new Guid(3481482522u, 2059, 19641, 187, 178, 103, 154, 111, 59, 143, 112), typeof(AlternateRegistration));
		RegisterComType(new Guid(3736620844u, 51466, 19465, 163, 115, 69, 75, 212, 139, 10, 14), typeof(ExtendedRegistration));
		RegisterComType(new Guid(391561117u, 58326, 17663, 146, 102, 42, 181, 116, 153, 95, 180), typeof(FinalRegistration));
	}

	public TypeRegistry(NativeResource2 resource)
		: base(resource)
	{
	}
}
