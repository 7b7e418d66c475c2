/// <summary>
/// Text table of the log file name and of the messages for the engine's failure codes. Its texts are
/// not in the source: each key stands for its own name.
/// </summary>
public class LogFileNames
{
	public enum FileNameKeys
	{
		ErrorLog,
		Hr80040001,
		Hr80040002,
		Hr80040003,
		Hr80040004,
		Hr80040005,
		Hr80040006,
		Hr80040007,
		Hr80040008,
		Hr80040009,
		Hr8004000A,
		Hr8004000B,
		Hr8004000C,
		Hr8004000D,
		Hr8004000E,
		Hr8004000F,
		Hr80040010,
		Hr80040011,
		Hr80040012,
		Hr80040013,
		Hr80040014,
		Hr80040015,
		Hr80040016,
		Hr80040017,
		Hr80040018,
		Hr80040019,
		Hr8004001A,
		Hr8004001B,
		Hr8004001C,
		Hr8004001D,
		Hr8004001E,
		Hr8004001F,
		Hr80040020,
		Hr80040021,
		Hr80040022,
		Hr80040023,
		Hr80040024,
		Hr80040025,
		Hr80040026,
		Hr80040027,
		Hr80040028,
		Hr80040029,
		Hr80060001,
		Hr80060002,
		Hr80060003,
		Hr80060004,
		Hr80060005,
		Hr80060006,
		Hr80060007,
		Hr80060008,
		Hr80060009,
		Hr8006000A,
		Hr8006000B,
		Hr8006000C,
		Hr8006000D,
		Hr8006000E,
		Hr8006000F,
		Hr80060010,
		Hr80060011,
		Hr80060012,
		Hr80060013,
		Hr80060014,
		Hr80060015,
		Hr80060016,
		Hr80060017
	}

	public static string Get(FileNameKeys key)
	{
		return key.ToString();
	}

	public static string GetName(FileNameKeys key)
	{
		return Get(key);
	}
}
