using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
/// <summary>
/// Enumeration with a single member, Value0, equal to 0.
/// </summary>
public enum RecordOwner
{
	Value0 = 0
}
