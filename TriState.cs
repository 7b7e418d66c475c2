using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
/// <summary>
/// Enumeration of three consecutive values, Value0 through Value2, declared highest first.
/// </summary>
public enum TriState
{
	Value2 = 2,
	Value1 = 1,
	Value0 = 0
}
