/// <summary>
/// A GuidStore made either empty or over a native drive handle cast to DriveHandle.
/// </summary>
public class DriveSession : GuidStore
{
	public DriveSession()
	{
	}

	internal unsafe DriveSession(DriveNativeHandle* handle)
		: base((DriveHandle*)handle)
	{
	}
}
