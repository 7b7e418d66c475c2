/*
 * Wraps a native socket pointer through SocketBase2, forwarding disposal to the base with the same
 * disposing flag.
 */
using System.Runtime.InteropServices;

public class SocketAdapter : SocketBase2
{
    internal unsafe SocketAdapter(SocketHandle* socket)
        : base(socket)
    {
    }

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
