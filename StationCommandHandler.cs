/*
 * Delegate that takes a StationCommand, a one-byte bool, a double, two ints and a string, and
 * returns a bool.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
[return: MarshalAs(UnmanagedType.U1)]
public delegate bool StationCommandHandler(StationCommand nCmd, [MarshalAs(UnmanagedType.U1)] bool bSet, double dLat, int iZone, int iSta, string strData);
