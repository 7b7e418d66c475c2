/// <summary>
/// Eight access modes that use each value from zero to seven exactly once.
/// </summary>
public enum FileAccessMode
{
	ReadWriteExecute = 7,
	ReadWrite = 6,
	ReadExecute = 5,
	Read = 4,
	Execute = 1,
	None = 0,
	Write = 3,
	Append = 2
}
