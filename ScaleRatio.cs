/// <summary>
/// A rational scale such as a frame rate: Numerator over Denominator (for example 30000/1001).
/// </summary>
public struct ScaleRatio
{
	public int Numerator;

	public int Denominator;
}
