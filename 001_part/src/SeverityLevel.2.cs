/// <summary>
/// Zero is the default, so an unset field reads as Info.
/// </summary>
public enum SeverityLevel
{
	Critical = 2,
	Warning = 1,
	Info = 0
}
