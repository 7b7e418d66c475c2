/// <summary>
/// Three 64-bit values, filled by Module1.ReadTriple.
/// </summary>
public struct Int64Triple
{
	public long First;

	public long Second;

	public long Third;
}
