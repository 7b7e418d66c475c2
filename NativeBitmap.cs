/// <summary>
/// Wraps a native bitmap pointer by casting it to the NativeContext2 type that NativeWrapper takes.
/// </summary>
public class NativeBitmap : NativeWrapper
{
    internal unsafe NativeBitmap(BitmapHandle* bitmap)
        : base((NativeContext2*)bitmap)
    {
    }
}
