/*
 * Combinable lookup bit flags, so Basic | Extended equals 3.
 */
using System;

[Flags]
public enum LookupFlags
{
	None = 0,
	Extended = 2,
	Basic = 1
}
