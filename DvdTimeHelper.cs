/*
 * Turns second counts into display strings in several styles, scales values by a ratio, fits a
 * stretched target size into a source size, and builds file-filter strings and extension lists
 * from the disc title formats. The time formatters round, then split the total into hours, minutes
 * and seconds by truncating decimal division, with separators from the current culture and part
 * suffixes from Module1.GetText. LoadDiscFileLists fills the six static fields that the filter and
 * extension properties return, so it has to run before those are read.
 */
using System;
using System.Runtime.InteropServices;

public class DvdTimeHelper
{
	/// <summary>
	/// These six fields are filled together by LoadDiscFileLists and each stays null until it has
	/// run.
	/// </summary>
	private static string muxedFileFilter;

	private static string videoFileFilter;

	private static string audioFileFilter;

	private static string[] muxedExtensions;

	private static string[] videoExtensions;

	private static string[] audioExtensions;

	/// <summary>
	/// Multiplies by ratio.Numerator, then divides by ratio.Denominator and rounds to the nearest int; e.g. value 10
	/// with Numerator=3, Denominator=2 gives 15.
	/// </summary>
	public static int RoundScaledInt(double value, ScaleRatio ratio)
	{
		// Math.Round rounds halves to even here, so 2.5 gives 2 and 3.5 gives 4.
		return (int)Math.Round(ratio.Numerator * value / ratio.Denominator);
	}

	/// <summary>
	/// Inverse of RoundScaledInt: multiplies by ratio.Denominator and divides by ratio.Numerator, without rounding.
	/// </summary>
	public static double ScaleToDouble(long value, ScaleRatio ratio)
	{
		// The division is in double, so a zero Numerator yields infinity or NaN rather than
		// throwing.
		return (double)ratio.Denominator * (double)value / ratio.Numerator;
	}

	/// <summary>
	/// Hours, minutes, seconds and centiseconds, each at least two digits, are joined by the
	/// culture's time separator, with its decimal separator before centiseconds; e.g. 3723.456 s is
	/// 372346 centiseconds, giving 01:02:03.46 when the separators are ':' and '.'.
	/// </summary>
	public static string FormatTimecode(double seconds)
	{
		int centisecondsPerHour = 360000;
		int centisecondsPerMinute = 6000;
		int centisecondsPerSecond = 100;
		string timeSeparator = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.TimeSeparator;
		string numberDecimalSeparator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
		// Adding 0.5 before the cast to long rounds to the nearest centisecond for non-negative
		// input.
		decimal total = (long)(seconds * 100.0 + 0.5);
		// decimal.ToInt32 truncates, so each step is a whole division and subtracting the product
		// back leaves the remainder for the next unit.
		int hours = decimal.ToInt32(total / (decimal)centisecondsPerHour);
		decimal remainder = total - (decimal)(hours * centisecondsPerHour);
		int minutes = decimal.ToInt32(remainder / (decimal)centisecondsPerMinute);
		decimal rest = remainder - (decimal)(minutes * centisecondsPerMinute);
		int secs = decimal.ToInt32(rest / (decimal)centisecondsPerSecond);
		int centiseconds = decimal.ToInt32(rest % (decimal)centisecondsPerSecond);
		object[] args = new object[6]
		{
			hours,
			minutes,
			secs,
			centiseconds,
			timeSeparator,
			numberDecimalSeparator
		};
		// D2 sets only a minimum width, so 100 or more hours print with three or more digits.
		return string.Format("{0:D2}{4}{1:D2}{4}{2:D2}{5}{3:D2}", args);
	}

	public static string FormatHms(double seconds)
	{
		int secondsPerHour = 3600;
		int secondsPerMinute = 60;
		string timeSeparator = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.TimeSeparator;
		// 36000000 s is 10000 hours, the first count needing five hour digits; from there on the
		// result is dashes instead of digits.
		if (seconds >= 36000000.0)
		{
			return $"--{timeSeparator}--{timeSeparator}--";
		}
		// Adding 0.005 and truncating rounds up from .995, so 59.994 s stays at 59 s but 59.996 s
		// shows as 00:01:00, as FormatTimecode shows 00:01:00.00.
		decimal total = (int)(seconds + 0.005);
		int hours = decimal.ToInt32(total / (decimal)secondsPerHour);
		decimal remainder = total - (decimal)(hours * secondsPerHour);
		int minutes = decimal.ToInt32(remainder / (decimal)secondsPerMinute);
		decimal rest = remainder - (decimal)(minutes * secondsPerMinute);
		int secs = decimal.ToInt32(rest);
		object[] args = new object[4]
		{
			hours,
			minutes,
			secs,
			timeSeparator
		};
		return string.Format("{0:D2}{3}{1:D2}{3}{2:D2}", args);
	}

	/// <summary>
	/// The text that Module1.GetText returns for DeviceRequest.eq follows the number directly, with
	/// no space.
	/// </summary>
	public static unsafe string FormatFrameCount(long count)
	{
		return $"{count}{new string(Module1.GetText(DeviceRequest.eq))}";
	}

	public static unsafe string FormatSizeCount(long count)
	{
		return $"{count}{new string(Module1.GetText(DeviceRequest.er))}";
	}

	/// <summary>
	/// Writes only the parts needed, each followed by a space: hours with the DeviceRequest.es
	/// text, minutes with et, seconds with eu, then bare centiseconds, rounded as in
	/// FormatTimecode.
	/// </summary>
	public static unsafe string FormatDuration(double seconds)
	{
		int centisecondsPerHour = 360000;
		int centisecondsPerMinute = 6000;
		int centisecondsPerSecond = 100;
		string text = "";
		decimal total = (decimal)(long)(seconds * 100.0 + 0.5);
		int hours = decimal.ToInt32(total / (decimal)centisecondsPerHour);
		decimal remainder = total - (decimal)(hours * centisecondsPerHour);
		int minutes = decimal.ToInt32(remainder / (decimal)centisecondsPerMinute);
		decimal rest = remainder - (decimal)(minutes * centisecondsPerMinute);
		int secs = decimal.ToInt32(rest / (decimal)centisecondsPerSecond);
		int centiseconds = decimal.ToInt32(rest % (decimal)centisecondsPerSecond);
		// Once hours are written, minutes follow even when zero, so 3600 s gives hours 1 and
		// minutes 0 and nothing more.
		bool started = false;
		if (hours > 0)
		{
			text = string.Concat(text, string.Concat(hours.ToString(), new string(Module1.GetText(DeviceRequest.es)), " "));
			started = true;
		}
		if (minutes > 0 || started)
		{
			text = string.Concat(text, string.Concat(minutes.ToString(), new string(Module1.GetText(DeviceRequest.et)), " "));
			started = true;
		}
		// Seconds appear when nonzero or when no earlier part was written, so 0 s gives only a
		// zero seconds part.
		if (secs > 0 || !started)
		{
			text = string.Concat(text, string.Concat(secs.ToString(), new string(Module1.GetText(DeviceRequest.eu)), " "));
			started = true;
		}
		// started is always true by here, so centiseconds appear only when nonzero; e.g. 65.5 s
		// gives minutes 1, seconds 5 and 50.
		if (centiseconds > 0 || !started)
		{
			text = string.Concat(text, centiseconds.ToString(), " ");
		}
		// At least one part is always written, so the result always ends with a space.
		return text;
	}

	/// <summary>
	/// Works like FormatDuration at whole-second precision; the seconds part has no trailing space,
	/// but a result ending on minutes keeps one.
	/// </summary>
	public static unsafe string FormatShortDuration(double seconds)
	{
		int secondsPerHour = 3600;
		int secondsPerMinute = 60;
		string text = "";
		// The sum is not truncated here; ToInt32 on the remainder drops the fraction, so 59.996 s
		// becomes 60.001 and shows as one minute with seconds left out. NaN, infinity or a value
		// beyond the decimal range throws OverflowException.
		decimal total = (decimal)(seconds + 0.005);
		int hours = decimal.ToInt32(total / (decimal)secondsPerHour);
		decimal remainder = total - (decimal)(hours * secondsPerHour);
		int minutes = decimal.ToInt32(remainder / (decimal)secondsPerMinute);
		decimal rest = remainder - (decimal)(minutes * secondsPerMinute);
		int secs = decimal.ToInt32(rest);
		bool started = false;
		if (hours > 0)
		{
			text = string.Concat(text, string.Concat(hours.ToString(), new string(Module1.GetText(DeviceRequest.es)), " "));
			started = true;
		}
		if (minutes > 0 || started)
		{
			text = string.Concat(text, string.Concat(minutes.ToString(), new string(Module1.GetText(DeviceRequest.et)), " "));
			started = true;
		}
		if (secs > 0 || !started)
		{
			text = string.Concat(text, string.Concat(secs.ToString(), new string(Module1.GetText(DeviceRequest.eu))));
		}
		return text;
	}

	public static unsafe string FormatTimeAndFrames(double seconds, long frames)
	{
		// FormatDuration already ends with a space, so two spaces come before the parenthesis.
		return $"{FormatDuration(seconds)} ({frames} {new string(Module1.GetText(DeviceRequest.eq))})";
	}

	public static unsafe string FormatDurationAndFrames(double seconds, long frames)
	{
		return $"{FormatShortDuration(seconds)} ({frames} {new string(Module1.GetText(DeviceRequest.eq))})";
	}

	public static unsafe string FormatDurationAndBytes(double seconds, long size)
	{
		return $"{FormatDuration(seconds)} ({size} {new string(Module1.GetText(DeviceRequest.er))})";
	}

	/// <summary>
	/// width and height get the target, stretched by the aspect and scaled by the Math.Min factor,
	/// so it fits the source.
	/// </summary>
	public static void ComputeScaleFactor(int sourceWidth, int sourceHeight, int targetWidth, int targetHeight, double aspect, out int width, out int height)
	{
		double horizontalScale = 1.0;
		double verticalScale = 1.0;
		// For positive aspect one axis is stretched by at least 1 and the other stays 1: below 1
		// the height takes 1/aspect, otherwise the width takes aspect.
		if (1.0 > aspect)
		{
			verticalScale = 1.0 / aspect;
		}
		else
		{
			horizontalScale = aspect;
		}
		// The smaller ratio makes the stretched target fit both source sides; e.g. source 720x576,
		// target 16x9, aspect 0.5 gives vertical 2, scale min(45, 32) = 32 and a result of
		// 512x576.
		double scale = Math.Min((double)sourceWidth / ((double)targetWidth * horizontalScale), (double)sourceHeight / ((double)targetHeight * verticalScale));
		width = (int)Math.Round(targetWidth * horizontalScale * scale);
		height = (int)Math.Round(targetHeight * verticalScale * scale);
	}

	public static unsafe void LoadDiscFileLists()
	{
		DiscTitleInfo[] items = DiscTitleSource.GetFormats();
		// The merged info supplies the extension lists and the first entry of each filter; each
		// separate item then adds one entry.
		DiscTitleInfo info = DiscTitleSource.MergeFormats(items);
		string muxedList = string.Concat(info.GetAllPatterns(), ";*.vob;*.vro");
		// Stripping '*' turns a pattern like "*.vob" into ".vob"; Split keeps empty pieces, so an
		// empty pattern list yields one empty entry.
		muxedList = muxedList.Replace("*", "");
		DvdTimeHelper.muxedExtensions = muxedList.Split(new char[1] { ';' });
		string videoList = string.Concat(info.GetVideoPatterns(), ";*.vob;*.vro");
		videoList = videoList.Replace("*", "");
		DvdTimeHelper.videoExtensions = videoList.Split(new char[1] { ';' });
		string audioList = info.GetAudioPatterns();
		audioList = audioList.Replace("*", "");
		DvdTimeHelper.audioExtensions = audioList.Split(new char[1] { ';' });
		System.Text.StringBuilder muxedFilter = new System.Text.StringBuilder();
		System.Text.StringBuilder videoFilter = new System.Text.StringBuilder();
		System.Text.StringBuilder audioFilter = new System.Text.StringBuilder();
		string format = new string(Module1.GetText(CharCode.FileFilterFormat));
		// Only the muxed and video first entries also accept VIDEO_TS.IFO and VR_MANGR.IFO.
		muxedFilter.AppendFormat(format, info.GetAllPatterns() + ";VIDEO_TS.IFO;VR_MANGR.IFO");
		videoFilter.AppendFormat(format, info.GetVideoPatterns() + ";VIDEO_TS.IFO;VR_MANGR.IFO");
		audioFilter.AppendFormat(format, info.GetAudioPatterns());
		for (int i = 0; i < items.Length; i++)
		{
			DiscTitleInfo item = items[i];
			// Both flags set puts an entry in the muxed filter, only HasVideo() puts it in video, and
			// only HasAudio() puts it in audio. Entries with neither flag are left out.
			if (item.HasVideo() && item.HasAudio())
			{
				muxedFilter.AppendFormat("|{0}", item.GetAllPatterns());
			}
			if (item.HasVideo() && !item.HasAudio())
			{
				videoFilter.AppendFormat("|{0}", item.GetVideoPatterns());
			}
			if (!item.HasVideo() && item.HasAudio())
			{
				audioFilter.AppendFormat("|{0}", item.GetAudioPatterns());
			}
		}
		DvdTimeHelper.muxedFileFilter = muxedFilter.ToString();
		// Each filter ends with '|' followed by the AllFilesFilter text as its last entry.
		DvdTimeHelper.muxedFileFilter += "|";
		DvdTimeHelper.muxedFileFilter += new string(Module1.GetText(CharCode.AllFilesFilter));
		DvdTimeHelper.videoFileFilter = videoFilter.ToString();
		DvdTimeHelper.videoFileFilter += "|";
		DvdTimeHelper.videoFileFilter += new string(Module1.GetText(CharCode.AllFilesFilter));
		DvdTimeHelper.audioFileFilter = audioFilter.ToString();
		DvdTimeHelper.audioFileFilter += "|";
		DvdTimeHelper.audioFileFilter += new string(Module1.GetText(CharCode.AllFilesFilter));
	}

	/// <summary>
	/// Returns null until LoadDiscFileLists has run.
	/// </summary>
	public static string MuxedFileFilter
	{
		get
		{
			return DvdTimeHelper.muxedFileFilter;
		}
	}

	public static string VideoFileFilter
	{
		get
		{
			return DvdTimeHelper.videoFileFilter;
		}
	}

	public static string AudioFileFilter
	{
		get
		{
			return DvdTimeHelper.audioFileFilter;
		}
	}

	/// <summary>
	/// The same array is returned on each read, so changes a caller makes to it show in later
	/// reads.
	/// </summary>
	public static string[] MuxedExtensions
	{
		get
		{
			return DvdTimeHelper.muxedExtensions;
		}
	}

	public static string[] VideoExtensions
	{
		get
		{
			return DvdTimeHelper.videoExtensions;
		}
	}

	public static string[] AudioExtensions
	{
		get
		{
			return DvdTimeHelper.audioExtensions;
		}
	}

	/// <summary>
	/// As flags, Main | Alternate is 3 and selects both, while None is 0.
	/// </summary>
	[Flags]
	public enum TitleSelection
	{
		Alternate = 2,
		None = 0,
		Main = 1
	}
}
