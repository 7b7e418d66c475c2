/// <summary>
/// Wraps a native drive handle.
/// </summary>
public class DriveSession : GuidStore
{
	internal unsafe DriveSession(DriveNativeHandle* handle)
		: base((DriveHandle*)handle)
	{
	}
}
