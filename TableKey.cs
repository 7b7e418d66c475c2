using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
/// <summary>
/// Enumeration of values 0, 1 and 2, declared in mixed order.
/// </summary>
public enum TableKey
{
	Value2 = 2,
	Value0 = 0,
	Value1 = 1
}
