/*
 * Predicate over an int, a Guid and a FrameReader, with the bool marshaled as one byte.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
[return: MarshalAs(UnmanagedType.U1)]
public delegate bool ScopeFilter(int p0, Guid guidType, FrameReader objScope);
