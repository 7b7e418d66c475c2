/// <summary>
/// Declares an element event callback delegate and an ascending/descending sort direction.
/// </summary>
public delegate void ItemEventHandler2(object sender, ElementEventArgs e);

public enum SortDirection
{
	Descending = 1,
	Ascending = 0
}
