/*
 * Enumeration of fourteen consecutive values, Value0 through Value13, declared in descending
 * order.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
public enum ObjectKind
{
	Value13 = 13,
	Value12 = 12,
	Value11 = 11,
	Value10 = 10,
	Value9 = 9,
	Value8 = 8,
	Value7 = 7,
	Value6 = 6,
	Value5 = 5,
	Value4 = 4,
	Value3 = 3,
	Value2 = 2,
	Value1 = 1,
	Value0 = 0
}
