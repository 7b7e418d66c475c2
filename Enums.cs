/*
 * Integer-backed enums for options, states, scales and masks. Those marked Flags are meant to be
 * combined with bitwise OR, and several contain aliases that share a value with another member, so
 * ToString on such a value may print either name.
 */
using System;

[Flags]
public enum OptionFlags : int
{
    /// <summary>
    /// Each Mode member is HighBit plus low bits whose hex matches its suffix: Mode3 = -2147483645
    /// = -2147483648 + 3 = HighBit | Bit1 | Bit0, and Mode103 = HighBit | Bit8 | Bit1 | Bit0.
    /// </summary>
    Mode3F = -2147483585,
    Mode37 = -2147483593,
    Mode10F = -2147483377,
    Mode3B = -2147483589,
    Mode107 = -2147483385,
    Mode33 = -2147483597,
    Mode10B = -2147483381,
    ModeF = -2147483633,
    Mode103 = -2147483389,
    Mode7 = -2147483641,
    ModeB = -2147483637,
    ModeC = -2147483636,
    Mode3 = -2147483645,
    Mode4 = -2147483644,
    Bit30 = 1073741824,
    Bit29 = 536870912,
    Bit28 = 268435456,
    Bit27 = 134217728,
    Bit26 = 67108864,
    Bit25 = 33554432,
    Bit24 = 16777216,
    Bit23 = 8388608,
    Bit22 = 4194304,
    Bit21 = 2097152,
    Bit20 = 1048576,
    Bit19 = 524288,
    Bit18 = 262144,
    Bit17 = 131072,
    Bit16 = 65536,
    Bit15 = 32768,
    Bit14 = 16384,
    Bit13 = 8192,
    Bit12 = 4096,
    Bit11 = 2048,
    Bit10 = 1024,
    Bit9 = 512,
    Bit8 = 256,
    Bit7 = 128,
    Bit6 = 64,
    Bit5 = 32,
    Bit4 = 16,
    Bit3 = 8,
    Bit2 = 4,
    Bit1 = 2,
    Bit0 = 1,
    /// <summary>
    /// Alt0 to Alt17 repeat the values of Bit0 to Bit17, so each pair compares equal.
    /// </summary>
    Alt17 = 131072,
    Alt16 = 65536,
    Alt15 = 32768,
    Alt14 = 16384,
    Alt13 = 8192,
    Alt12 = 4096,
    Alt11 = 2048,
    Alt10 = 1024,
    Alt9 = 512,
    Alt8 = 256,
    Alt7 = 128,
    Alt6 = 64,
    Alt5 = 32,
    Alt4 = 16,
    Alt3 = 8,
    Alt2 = 4,
    Alt1 = 2,
    Alt0 = 1,
    /// <summary>
    /// AllBits sets all 31 low bits and HighBit is the sign bit, so AllBits | HighBit is -1.
    /// </summary>
    AllBits = 2147483647,
    HighBit = -2147483648,
    None = 0,
}

/// <summary>
/// Level, Quality, Importance and Rating run 0 to 2 from low to high, so a numeric comparison
/// orders them.
/// </summary>
public enum Level : int
{
    High = 2,
    Medium = 1,
    Low = 0,
}

public enum Toggle : int
{
    On = 1,
    Off = 0,
}

/// <summary>
/// All three bits together give 7: Read | Write | Execute.
/// </summary>
[Flags]
public enum AccessFlags : int
{
    Execute = 4,
    Write = 2,
    Read = 1,
    None = 0,
    d = None, // the 4th member's old name, CloneableRecord's default
}

public enum Mode : int
{
    Default = 0,
    Extended = 2,
    Basic = 1,
}

[Flags]
public enum Sharing : int
{
    Write = 2,
    Read = 1,
    None = 0,
}

/// <summary>
/// Declaration order differs from value order: Loading is 4, between Starting (3) and Running (5),
/// and numeric comparisons follow the values.
/// </summary>
public enum Status : int
{
    Completed = 11,
    Aborted = 10,
    Failed = 9,
    Timeout = 8,
    Paused = 7,
    Stopping = 6,
    Running = 5,
    Starting = 3,
    Ready = 2,
    Pending = 1,
    None = 0,
    Loading = 4,
}

public enum Kind : int
{
    Primary = 1,
    Tertiary = 3,
    Secondary = 2,
    None = 0,
}

[Flags]
public enum Modifiers : int
{
    Bit8 = 256,
    Bit7 = 128,
    Bit6 = 64,
    Bit5 = 32,
    Bit4 = 16,
    Bit3 = 8,
    Bit2 = 4,
    Bit1 = 2,
    Bit0 = 1,
    None = 0,
}

public enum Code : int
{
    Value6 = 6,
    Value14 = 14,
    Value13 = 13,
    Value12 = 12,
    Value11 = 11,
    Value10 = 10,
    Value9 = 9,
    Value8 = 8,
    Value7 = 7,
    Value5 = 5,
    Value4 = 4,
    Value3 = 3,
    Value2 = 2,
    Value1 = 1,
    Value0 = 0,
}

public enum Choice : int
{
    Alternate = 2,
    Secondary = 1,
    Primary = 0,
}

/// <summary>
/// Rank runs from Lowest = 0 to Highest = 4, so a larger value means a higher rank.
/// </summary>
public enum Rank : int
{
    Highest = 4,
    High = 3,
    Normal = 2,
    Low = 1,
    Lowest = 0,
}

[Flags]
public enum Permission : int
{
    /// <summary>
    /// Each P name is the hex of its value: P01010001 = 16842753 = 0x01010001, so masking P02030005
    /// with GroupMask gives Group0203 and with ClassMask gives Class2.
    /// </summary>
    P02030008 = 33751048,
    P02030007 = 33751047,
    P02030006 = 33751046,
    P02030005 = 33751045,
    P02030004 = 33751044,
    P02030003 = 33751043,
    P02030002 = 33751042,
    P02030001 = 33751041,
    P02030000 = 33751040,
    P02020000 = 33685504,
    P02010001 = 33619969,
    P02010000 = 33619968,
    P01030001 = 16973825,
    P01030000 = 16973824,
    P01020000 = 16908288,
    P01010202 = 16843266,
    P01010201 = 16843265,
    P01010200 = 16843264,
    P01010107 = 16843015,
    P01010106 = 16843014,
    P01010105 = 16843013,
    P01010104 = 16843012,
    P01010103 = 16843011,
    P01010102 = 16843010,
    P01010101 = 16843009,
    P01010100 = 16843008,
    P01010007 = 16842759,
    P01010006 = 16842758,
    P01010005 = 16842757,
    P01010004 = 16842756,
    P01010003 = 16842755,
    P01010002 = 16842754,
    P01010001 = 16842753,
    P01010000 = 16842752,
    /// <summary>
    /// Group values equal the P members ending in 0000, such as Group0203 = P02030000 = 33751040.
    /// </summary>
    Group0203 = 33751040,
    Group0202 = 33685504,
    Group0201 = 33619968,
    Group0103 = 16973824,
    Group0102 = 16908288,
    Group0101 = 16842752,
    /// <summary>
    /// GroupMask = 0xFFFF0000 keeps the top two bytes; ClassMask = 0xFF000000 keeps the top byte
    /// only.
    /// </summary>
    GroupMask = -65536,
    Class2 = 33554432,
    Class1 = 16777216,
    ClassMask = -16777216,
    None = 0,
    @as = None, // the 45th member's old name, CloneableRecord's default
}

public enum Steps : int
{
    Final = 4,
    Third = 3,
    Second = 2,
    First = 1,
    None = 0,
    e = None, // the 5th member's old name, FullRecord's default
}

[Flags]
public enum Switches : int
{
    Secondary = 2,
    Primary = 1,
}

public enum Slot : int
{
    None = 0,
    Second = 2,
    First = 1,
}

public enum Flag : int
{
    Set = 1,
    Clear = 0,
}

public enum Phase : int
{
    Done = 3,
    Running = 2,
    Starting = 1,
    Idle = 0,
}

/// <summary>
/// Fifth, Fourth and Third are declared after First but keep their numeric values 5, 4 and 3.
/// </summary>
public enum Stage : int
{
    Second = 2,
    First = 1,
    Fifth = 5,
    Fourth = 4,
    Third = 3,
    None = 0,
}

public enum Direction : int
{
    Both = 2,
    Reverse = 1,
    Forward = 0,
}

public enum Step : int
{
    None = 0,
    Step6 = 6,
    Step5 = 5,
    Step4 = 4,
    Step3 = 3,
    Step2 = 2,
    Step1 = 1,
}

[Flags]
public enum Visibility : int
{
    /// <summary>
    /// Shown, Hidden and Collapsed are separate bits, so a value can combine them; None is 0.
    /// </summary>
    Shown = 1,
    Collapsed = 4,
    Hidden = 2,
    None = 0,
}

public enum Quality : int
{
    High = 2,
    Medium = 1,
    Low = 0,
}

[Flags]
public enum Attributes : int
{
    Bit7 = 128,
    Bit6 = 64,
    Bit5 = 32,
    Bit4 = 16,
    Bit3 = 8,
    Bit2 = 4,
    Bit1 = 2,
    Bit0 = 1,
    None = 0,
}

/// <summary>
/// Access2, Sharing and Sharing2 share the shape Read = 1, Write = 2 but are distinct types, so
/// moving a value between them needs a cast.
/// </summary>
[Flags]
public enum Access2 : int
{
    Write = 2,
    Read = 1,
    None = 0,
}

[Flags]
public enum Rights : int
{
    Bit5 = 32,
    Bit4 = 16,
    Bit3 = 8,
    Bit2 = 4,
    Bit1 = 2,
    Bit0 = 1,
    None = 0,
}

public enum Importance : int
{
    High = 2,
    Normal = 1,
    Low = 0,
}

public enum Switch : int
{
    On = 1,
    Off = 0,
}

public enum Tier : int
{
    Upper = 2,
    Base = 0,
    Middle = 1,
}

[Flags]
public enum Marks : int
{
    Second = 2,
    First = 1,
}

public enum Rating : int
{
    Good = 2,
    Fair = 1,
    Poor = 0,
}

[Flags]
public enum Pattern : int
{
    /// <summary>
    /// HighMask (56) covers Bit3 to Bit5 and LowMask (7) covers Bit0 to Bit2, splitting a value
    /// into two 3-bit fields: 42 &amp; LowMask = 2, and (42 &amp; HighMask) &gt;&gt; 3 = 5.
    /// </summary>
    HighMask = 56,
    Bit5 = 32,
    Bit4 = 16,
    Bit3 = 8,
    LowMask = 7,
    Bit2 = 4,
    Bit1 = 2,
    Bit0 = 1,
    None = 0,
}

[Flags]
public enum Scope : int
{
    Bit5 = 32,
    Bit4 = 16,
    Bit3 = 8,
    Bit2 = 4,
    Bit1 = 2,
    Bit0 = 1,
    None = 0,
}

public enum Ranking : int
{
    Third = 3,
    Second = 2,
    First = 1,
    None = 0,
}

[Flags]
public enum Sharing2 : int
{
    Write = 2,
    Read = 1,
    None = 0,
}

[Flags]
public enum Capabilities : int
{
    Bit6 = 64,
    Bit5 = 32,
    Bit4 = 16,
    Bit3 = 8,
    Bit2 = 4,
    Bit1 = 2,
    Bit0 = 1,
    None = 0,
}

[Flags]
public enum Options2 : int
{
    Bit6 = 64,
    Bit5 = 32,
    Bit4 = 16,
    Bit3 = 8,
    Bit2 = 4,
    Bit1 = 2,
    Bit0 = 1,
    None = 0,
}

public enum Order : int
{
    Third = 3,
    Second = 2,
    First = 1,
    None = 0,
    // The typed values' names: no payload, then one, two and four fields.
    Default = None,
    /// <summary>
    /// The aliases share values with First, Second and Third, so a switch cannot have case labels
    /// for both Order.First and Order.Double.
    /// </summary>
    Double = First,
    LongDouble = Second,
    Complex = Third,
}
