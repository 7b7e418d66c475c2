/*
 * Values 0 to 2, each with an alias: Low, Medium and High.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
public enum PriorityLevel
{
	Value2 = 2,
	Value1 = 1,
	Value0 = 0,
	High = 2,
	Medium = 1,
	Low = 0
}
