public class NativeCanvas : NativeWrapper
{
    /// <summary>
    /// Passes the canvas pointer on as a NativeContext2 pointer.
    /// </summary>
    internal unsafe NativeCanvas(CanvasContext* e)
        : base((NativeContext2*)e)
    {
    }
}
