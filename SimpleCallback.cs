/*
 * Parameterless delegate type that returns nothing.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
public delegate void SimpleCallback();
