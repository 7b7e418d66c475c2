/*
 * Enumeration of eight consecutive values, Value0 through Value7, declared highest first.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
public enum LineStyle
{
	Value7 = 7,
	Value6 = 6,
	Value5 = 5,
	Value4 = 4,
	Value3 = 3,
	Value2 = 2,
	Value1 = 1,
	Value0 = 0
}
