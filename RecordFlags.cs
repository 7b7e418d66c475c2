/*
 * Flags enumeration of three bits, 1, 2 and 4, which together combine to 7.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
[Flags]
public enum RecordFlags
{
	Bit2 = 4,
	Bit1 = 2,
	Bit0 = 1
}
