/*
 * Enumeration with two members, Value0 equal to 0 and Value1 equal to 1.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
public enum ConfirmState
{
	Value1 = 1,
	Value0 = 0
}
