using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
/// <summary>
/// Enumeration of values 0 through 3, plus Unspecified equal to -1.
/// </summary>
public enum ResultCode
{
	Unspecified = -1,
	Value3 = 3,
	Value2 = 2,
	Value1 = 1,
	Value0 = 0
}
