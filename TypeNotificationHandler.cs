/*
 * Void delegate that receives an int and a Guid.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
public delegate void TypeNotificationHandler(int p0, Guid guidType);
