/*
 * Enumeration of seven values, 0 through 6, declared in mixed order.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
public enum LayerKind
{
	Value4 = 4,
	Value3 = 3,
	Value2 = 2,
	Value0 = 0,
	Value6 = 6,
	Value5 = 5,
	Value1 = 1
}
