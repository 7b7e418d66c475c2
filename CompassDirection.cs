/// <summary>
/// Four compass points, numbered from West at zero up to North at three.
/// </summary>
public enum CompassDirection
{
	North = 3,
	East = 2,
	South = 1,
	West = 0
}
