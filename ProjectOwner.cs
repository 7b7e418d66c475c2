using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
/// <summary>
/// Enumeration of four consecutive values, Value0 through Value3, declared highest first.
/// </summary>
public enum ProjectOwner
{
	Value3 = 3,
	Value2 = 2,
	Value1 = 1,
	Value0 = 0
}
