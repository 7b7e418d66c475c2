/// <summary>
/// Four ordinal positions, where First holds the largest value, three, and Fourth is zero.
/// </summary>
public enum SortOrder
{
	First = 3,
	Second = 2,
	Third = 1,
	Fourth = 0
}
