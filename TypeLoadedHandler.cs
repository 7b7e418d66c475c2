/*
 * Void delegate that receives an int, a Guid and a bool marshaled as one byte.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
public delegate void TypeLoadedHandler(int p0, Guid guidType, [MarshalAs(UnmanagedType.U1)] bool bFirstLoad);
