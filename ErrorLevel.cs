/*
 * Enumeration of values 0 through 4, plus Unspecified equal to -1.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
public enum ErrorLevel
{
	Unspecified = -1,
	Value4 = 4,
	Value3 = 3,
	Value2 = 2,
	Value1 = 1,
	Value0 = 0
}
