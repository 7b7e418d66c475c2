using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
/// <summary>
/// Enumeration of values 0 through 4, declared in mixed order.
/// </summary>
public enum ViewKind
{
	Value1 = 1,
	Value0 = 0,
	Value4 = 4,
	Value2 = 2,
	Value3 = 3
}
