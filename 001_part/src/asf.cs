/// <summary>
/// Release step between NativeRefBase and CachedHandleWrapper: frees the a18 it is given through
/// the engine.
/// </summary>
public abstract unsafe class asf : NativeRefBase
{
    private protected asf(a18* nativePointer)
        : base(nativePointer)
    {
    }

    private protected override bool CanReleaseRef(a18* nativePointer)
    {
        Module1.j(nativePointer);
        return true;
    }
}
