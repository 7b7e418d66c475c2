/*
 * Void delegate taking one int, the same shape as IndexCallback.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
public delegate void ValueCallback(int p0);
