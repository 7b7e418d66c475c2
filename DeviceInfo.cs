/*
 * Enumeration with Value0 as 0 and Value1 as 1, plus Unspecified as -1.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
public enum DeviceInfo
{
	Value1 = 1,
	Value0 = 0,
	Unspecified = -1
}
