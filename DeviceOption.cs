/// <summary>
/// Device options read and written through Module1.GetOption and SetOption.
/// </summary>
public enum DeviceOption
{
	Enabled,
	Level
}
