/*
 * Predicate delegate over a Guid, with its bool result marshaled as one byte.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
[return: MarshalAs(UnmanagedType.U1)]
public delegate bool GuidFilter(Guid guidType);
