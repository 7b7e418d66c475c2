public class NativeBitmap : NativeWrapper
{
    /// <summary>
    /// Passes the bitmap pointer on as a NativeContext2 pointer.
    /// </summary>
    internal unsafe NativeBitmap(BitmapHandle* e)
        : base((NativeContext2*)e)
    {
    }
}
