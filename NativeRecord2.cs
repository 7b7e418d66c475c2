/*
 * Plain struct holding a RecordFlags value and three int fields, Value1 through Value3.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
public struct NativeRecord2
{
	public RecordFlags Flags;

	public int Value1;

	public int Value2;

	public int Value3;
}
