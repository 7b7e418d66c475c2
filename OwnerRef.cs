/*
 * Enumeration of values 0 through 4, with Value1 declared first.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
public enum OwnerRef
{
	Value1 = 1,
	Value4 = 4,
	Value3 = 3,
	Value2 = 2,
	Value0 = 0
}
