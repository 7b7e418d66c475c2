public class NativeTexture : PointerGuidStore
{
    /// <summary>
    /// Passes the view pointer to the base as a NativeCore pointer.
    /// </summary>
    internal unsafe NativeTexture(NativeViewBase* e)
        : base((NativeCore2*)e)
    {
    }
}
