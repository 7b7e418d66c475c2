/// <summary>
/// Keys of the engine's hidden unit-suffix table that Module1.GetText(DeviceRequest) reads.
/// </summary>
public enum DeviceRequest
{
	eq,
	er,
	es,
	et,
	eu
}
