/// <summary>
/// Four color channels, numbered from Alpha at zero up to Red at three.
/// </summary>
public enum ColorChannel
{
	Red = 3,
	Green = 2,
	Blue = 1,
	Alpha = 0
}
