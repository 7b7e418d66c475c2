using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
/// <summary>
/// Enumeration of five single-bit values, 1 through 16, with no zero member.
/// </summary>
public enum OptionBits
{
	Bit4 = 16,
	Bit3 = 8,
	Bit2 = 4,
	Bit1 = 2,
	Bit0 = 1
}
