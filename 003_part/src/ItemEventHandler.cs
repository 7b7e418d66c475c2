public delegate void ItemEventHandler(object sender, ElementEventArgs e);

/// <summary>
/// Ascending is zero, so an unset value means ascending.
/// </summary>
public enum SortDirection
{
	Descending = 1,
	Ascending = 0
}
