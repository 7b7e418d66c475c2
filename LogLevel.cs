/// <summary>
/// Three log levels, where Error is zero and Debug has the highest value, two.
/// </summary>
public enum LogLevel
{
	Debug = 2,
	Information = 1,
	Error = 0
}
