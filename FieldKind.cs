/*
 * Enumeration of twenty-five consecutive integer values, Value0 through Value24, declared in
 * descending order with no gaps between them.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
public enum FieldKind
{
	Value24 = 24,
	Value23 = 23,
	Value22 = 22,
	Value21 = 21,
	Value20 = 20,
	Value19 = 19,
	Value18 = 18,
	Value17 = 17,
	Value16 = 16,
	Value15 = 15,
	Value14 = 14,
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
