/*
 * Open rejects a null path, then builds a DiscOpener over a new DriveSession and calls OpenDisc on
 * it before returning it.
 */
using System;

public partial class DiscOpener : DiscSessionBase
{
	private DiscOpener(DriveSession session)
		: base(session)
	{
	}

	public static DiscOpener Open(string path)
	{
		if (path == null)
		{
			throw new ArgumentNullException();
		}
		DiscOpener opener = new DiscOpener(new DriveSession());
		opener.OpenDisc(path);
		return opener;
	}
}
