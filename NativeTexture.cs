/// <summary>
/// Wraps a native view pointer, cast to NativeCore2, in PointerGuidStore.
/// </summary>
public class NativeTexture : PointerGuidStore
{
    internal unsafe NativeTexture(NativeViewBase* view)
        : base((NativeCore2*)view)
    {
    }
}
