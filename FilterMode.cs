using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
/// <summary>
/// Enumeration of values 0, 1 and 2; the order of declaration has no effect.
/// </summary>
public enum FilterMode
{
	Value1 = 1,
	Value2 = 2,
	Value0 = 0
}
