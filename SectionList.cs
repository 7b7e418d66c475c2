/*
 * Holds an array of report sections, with a count and a read-only indexer that treat a null array
 * as empty, and forwards disposal to ListBase.
 */
using System;
using System.Runtime.InteropServices;

public class SectionList : ListBase
{
    private ReportSection[] sections;

    public int Count
    {
        get
        {
            // Reads the field once into a local so the null check and Length use the same array.
            ReportSection[] snapshot = sections;
            if (snapshot == null)
            {
                return 0;
            }
            return snapshot.Length;
        }
    }

    public ReportSection this[int index]
    {
        get
        {
            ReportSection[] snapshot = sections;
            // With a null array every index throws ArgumentOutOfRangeException; otherwise a bad
            // index throws IndexOutOfRangeException from the array.
            if (snapshot == null)
            {
                throw new ArgumentOutOfRangeException();
            }
            return snapshot[index];
        }
    }

    protected override void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        // Both branches pass the same flag to ListBase.
        if (disposing)
        {
            base.DisposeCore(true);
            return;
        }
        base.DisposeCore(false);
    }
}
