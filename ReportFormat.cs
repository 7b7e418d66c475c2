/// <summary>
/// Five report formats valued zero to four, with Binary as the zero default.
/// </summary>
public enum ReportFormat
{
	Json = 4,
	Xml = 3,
	Csv = 2,
	Text = 1,
	Binary = 0
}
