/// <summary>
/// Wraps a native font pointer, cast to NativeCore2, in PointerGuidStore.
/// </summary>
public class NativeFont : PointerGuidStore
{
    internal unsafe NativeFont(FontHandle* font)
        : base((NativeCore2*)font)
    {
    }
}
