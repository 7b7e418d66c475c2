/*
 * Native record with a fixed 28-byte sequential layout, handled through pointers. Assign copies
 * source into target with Module1.CopyRecord, and Release frees one record with
 * Module1.ReleaseRecord.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 28), NativeCppClass, Microsoft.VisualC.MiscellaneousBits(64), Microsoft.VisualC.DebugInfoInPDB, UnsafeValueType]
internal partial struct NativeRecord
{
    [SpecialName]
    public static unsafe void Assign(NativeRecord* target, NativeRecord* source)
    {
        Module1.CopyRecord(target, source);
    }

    [SpecialName]
    public static unsafe void Release(NativeRecord* record)
    {
        Module1.ReleaseRecord(record);
    }
}
