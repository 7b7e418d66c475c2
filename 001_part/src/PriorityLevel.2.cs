/// <summary>
/// Zero is the default, so an unset field reads as Low.
/// </summary>
public enum PriorityLevel
{
	High = 2,
	Medium = 1,
	Low = 0
}
