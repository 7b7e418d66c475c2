/*
 * Enumeration of six consecutive values, Value0 through Value5, declared highest first.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
public enum StageKind
{
	Value5 = 5,
	Value4 = 4,
	Value3 = 3,
	Value2 = 2,
	Value1 = 1,
	Value0 = 0
}
