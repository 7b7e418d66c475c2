using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
/// <summary>
/// Enumeration of values 0 through 4, with Value4 and Value3 listed last.
/// </summary>
public enum FormatKind
{
	Value2 = 2,
	Value1 = 1,
	Value0 = 0,
	Value4 = 4,
	Value3 = 3
}
