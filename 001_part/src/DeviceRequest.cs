/// <summary>
/// Keys of the engine's hidden unit-suffix table that Module1.b(DeviceRequest) reads.
/// </summary>
public enum DeviceRequest
{
	eq,
	er,
	es,
	et,
	eu
}
