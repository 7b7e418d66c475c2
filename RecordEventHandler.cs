/*
 * Declares a long-pair event delegate and three combinable access bit flags.
 */
using System;

public delegate void RecordEventHandler(object sender, LongPairEventArgs e);

[Flags]
public enum AccessFlags2
{
	None = 0,
	Archived = 4,
	Locked = 2,
	Visible = 1
}
