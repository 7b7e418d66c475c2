/// <summary>
/// Twelve quality levels whose numeric values match the numbers in their names, zero to eleven.
/// </summary>
public enum ImageQuality
{
	Level11 = 11,
	Level10 = 10,
	Level9 = 9,
	Level8 = 8,
	Level7 = 7,
	Level6 = 6,
	Level5 = 5,
	Level4 = 4,
	Level3 = 3,
	Level2 = 2,
	Level1 = 1,
	Level0 = 0
}
