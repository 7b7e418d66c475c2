/*
 * Sort bit flags: Primary and Secondary may be combined; None clears both.
 */
using System;

[Flags]
public enum SortOptions
{
	None = 0,
	Secondary = 2,
	Primary = 1
}
