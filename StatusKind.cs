/*
 * Enumeration of values 0 through 4, with Value1 declared last.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
public enum StatusKind
{
	Value4 = 4,
	Value3 = 3,
	Value2 = 2,
	Value0 = 0,
	Value1 = 1
}
