/// <summary>
/// One media format the engine opens: whether it carries video (HasVideo) and audio (HasAudio), and its file
/// patterns for the video (GetVideoPatterns), audio (GetAudioPatterns) and all-media (GetAllPatterns) lists, each "*.ext;*.ext".
/// </summary>
public class DiscTitleInfo
{
	private readonly bool video;

	private readonly bool audio;

	private readonly string videoPatterns;

	private readonly string audioPatterns;

	private readonly string patterns;

	public DiscTitleInfo(bool video, bool audio, string videoPatterns, string audioPatterns, string patterns)
	{
		this.video = video;
		this.audio = audio;
		this.videoPatterns = videoPatterns;
		this.audioPatterns = audioPatterns;
		this.patterns = patterns;
	}

	public bool HasAudio()
	{
		return audio;
	}

	public bool HasVideo()
	{
		return video;
	}

	public string GetVideoPatterns()
	{
		return videoPatterns;
	}

	public string GetAudioPatterns()
	{
		return audioPatterns;
	}

	public string GetAllPatterns()
	{
		return patterns;
	}
}
