/*
 * Flags enumeration over uint with three bits, 0x1, 0x10 and 0x100, combinable by OR.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
[Flags]
public enum AttributeFlags : uint
{
	Bit8 = 0x100,
	Bit4 = 0x10,
	Bit0 = 0x1
}
