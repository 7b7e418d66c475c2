/*
 * Delegate that builds a FrameReader from an int and a Guid.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
public delegate FrameReader ScopeFactory(int p0, Guid guidType);
