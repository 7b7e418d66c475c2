/*
 * Forwards disposal to LookupBase, passing the disposing flag through unchanged in both branches.
 */
using System.Runtime.InteropServices;

public class TextLookup : LookupBase
{
    protected override void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            base.DisposeCore(true);
            return;
        }
        base.DisposeCore(false);
    }
}
