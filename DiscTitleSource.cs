using System.Collections.Generic;
/// <summary>
/// The media formats the engine knows (GetFormats(), from the engine) and their union (MergeFormats(items)).
/// </summary>
internal static partial class DiscTitleSource
{
	/// <summary>
	/// One entry holding every video, audio and all-media pattern of the items, each once and in
	/// order; it carries video or audio when any item does.
	/// </summary>
	public static DiscTitleInfo MergeFormats(DiscTitleInfo[] items)
	{
		List<string> video = new List<string>(), audio = new List<string>(), all = new List<string>();
		bool hasVideo = false, hasAudio = false;
		foreach (DiscTitleInfo item in items)
		{
			hasVideo |= item.HasVideo();
			hasAudio |= item.HasAudio();
			Add(video, item.GetVideoPatterns());
			Add(audio, item.GetAudioPatterns());
			Add(all, item.GetAllPatterns());
		}
		return new DiscTitleInfo(hasVideo, hasAudio, string.Join(";", video), string.Join(";", audio), string.Join(";", all));
	}

	private static void Add(List<string> list, string patterns)
	{
		foreach (string pattern in (patterns ?? "").Split(';'))
		{
			if (pattern.Length != 0 && !list.Contains(pattern))
			{
				list.Add(pattern);
			}
		}
	}
}
