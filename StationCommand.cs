using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
/// <summary>
/// Enumeration of values 0 to 5; Value4 is listed out of order, which changes nothing.
/// </summary>
public enum StationCommand
{
	Value5 = 5,
	Value3 = 3,
	Value2 = 2,
	Value1 = 1,
	Value4 = 4,
	Value0 = 0
}
