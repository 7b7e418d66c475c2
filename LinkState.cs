/*
 * Enumeration of values 0 through 4, with Value2 declared before Value3.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
public enum LinkState
{
	Value4 = 4,
	Value2 = 2,
	Value3 = 3,
	Value1 = 1,
	Value0 = 0
}
