using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
/// <summary>
/// Enumeration of three values, Value0 through Value2, declared highest first.
/// </summary>
public enum ResourceKey
{
	Value2 = 2,
	Value1 = 1,
	Value0 = 0
}
