/// <summary>
/// A GuidStore built over a native image handle, cast to DriveHandle for its base.
/// </summary>
public class ImageStream : GuidStore
{
	internal unsafe ImageStream(ImageNativeHandle* handle)
		: base((DriveHandle*)handle)
	{
	}
}
