/// <summary>
/// Release step between NativeSectorBase and DiscOpener: owns the disc session's native object and
/// the drive session it opens through, and releases both together.
/// </summary>
public abstract unsafe class DiscSessionBase : NativeSectorBase
{
	private readonly DriveSession drive;

	private protected DiscSessionBase(DriveSession session)
		: base((NativeSectorHandle*)Module1.Allocate((uint)sizeof(NativeSectorHandle)))
	{
		drive = session;
	}

	private protected override bool TryReleaseSector(NativeSectorHandle* nativeHandle)
	{
		Module1.Deallocate(nativeHandle);
		drive.Dispose();
		return true;
	}

	/// <summary>
	/// Opens the disc at path through the drive session, the same open call FileOpener makes.
	/// </summary>
	internal void OpenDisc(string path)
	{
		drive.Open(path, true);
	}
}
