/// <summary>
/// Three connection states; Disconnected is zero, so it is the default for unassigned fields.
/// </summary>
public enum ConnectionState
{
	Connecting = 2,
	Connected = 1,
	Disconnected = 0
}
