public class NativeFont : PointerGuidStore
{
    /// <summary>
    /// Passes the font pointer to the base as a NativeCore pointer.
    /// </summary>
    internal unsafe NativeFont(FontHandle* e)
        : base((NativeCore2*)e)
    {
    }
}
