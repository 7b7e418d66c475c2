/// <summary>
/// Wraps a native canvas context by casting it to NativeContext2 for NativeWrapper.
/// </summary>
public class NativeCanvas : NativeWrapper
{
    internal unsafe NativeCanvas(CanvasContext* canvas)
        : base((NativeContext2*)canvas)
    {
    }
}
