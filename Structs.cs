/*
 * Plain value structs with public fields, passed by value through events and callbacks: MoveInfo
 * and SizeInfo are the payloads of MovedHandler and ResizedHandler, and SlotInfo is the argument
 * of RectPredicate. Several pair a HasX bool with a value to say whether that value is present.
 */
using System;

public struct SlotInfo
{
    /// <summary>
    /// Code is the enum with members Value0 to Value14.
    /// </summary>
    public Code Code;
    public int Index;
    public bool Enabled;
    public int Count;
}

/// <summary>
/// Three long stamps; a default instance has all of them 0.
/// </summary>
public struct Timestamps
{
    public long Created;
    public long Modified;
    public long Accessed;
}

/// <summary>
/// Carries both a Time and Target as long and an X/Y position; Completed is false in a default
/// instance.
/// </summary>
public struct MoveInfo
{
    public long Time;
    public int Index;
    public long Target;
    public double Rate;
    public bool Completed;
    public int X;
    public int Y;
    public int Flags;
}

/// <summary>
/// Mirrors MoveInfo's layout, with Length, Scale, Width and Height in place of Target, Rate, X and
/// Y.
/// </summary>
public struct SizeInfo
{
    public long Time;
    public int Index;
    public long Length;
    public int Scale;
    public bool Completed;
    public int Width;
    public int Height;
    public int Flags;
}

public struct Wrapper
{
    public Step Value;
}

public struct Descriptor
{
    /// <summary>
    /// Permission is the Flags enum whose values carry class and group bytes that ClassMask and
    /// GroupMask extract.
    /// </summary>
    public Guid Id;
    public Permission Permission;
    public Slot Slot;
    public Choice Choice;
}

public struct IdentityInfo
{
    /// <summary>
    /// Four uint parts, so none of them can be negative.
    /// </summary>
    public Guid Id;
    public uint Major;
    public uint Minor;
    public uint Build;
    public uint Revision;
}

public struct OptionHolder
{
    public Switches Switches;
}

/// <summary>
/// Each HasX flag says whether the field after it holds a value; in a default State every flag is
/// false and every value is zero.
/// </summary>
public struct State
{
    public bool HasWidth;
    public int Width;
    public bool HasHeight;
    public int Height;
    public bool HasRange;
    public IntPair Range;
    public bool HasToggle;
    public Toggle Toggle;
    public bool HasFlag;
    public Flag Flag;
    public bool HasLimits;
    public IntPair Limits;
}

/// <summary>
/// Edges are uint, so a negative coordinate cannot be stored.
/// </summary>
public struct Bounds
{
    public uint Left;
    public uint Top;
    public uint Right;
    public uint Bottom;
}

public struct Preferences
{
    public bool Option1;
    public bool Option2;
    public bool Option3;
    public bool Option4;
    public bool Option5;
    public bool Option6;
    public int Value;
    public bool HasWidth;
    public int Width;
    public bool HasRange;
    public IntPair Range;
    public bool HasToggle;
    public Toggle Toggle;
    public bool HasFlag;
    public Flag Flag;
    public bool HasLimits;
    public IntPair Limits;
    /// <summary>
    /// HasMargins covers the four edge fields Left, Top, Right and Bottom that follow it.
    /// </summary>
    public bool HasMargins;
    public int Left;
    public int Top;
    public int Right;
    public int Bottom;
    public IntPair FirstRange;
    public IntPair SecondRange;
    public IntPair ThirdRange;
    public IntPair FourthRange;
    public bool Locked;
}

public struct Layout
{
    public bool Enabled;
    public int Width;
    public int Height;
    /// <summary>
    /// Offset is an IntPair, a pair of values stored by value inside this struct.
    /// </summary>
    public IntPair Offset;
    public int Columns;
    public int Rows;
    public int Spacing;
}

public struct Snapshot
{
    public long Id;
    public Marks Marks;
    /// <summary>
    /// Timestamps is nested by value, so copying a Snapshot copies all three stamps.
    /// </summary>
    public Timestamps Times;
}
