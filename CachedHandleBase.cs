/// <summary>
/// Release step between NativeRefBase and CachedHandleWrapper: frees the NativeRefData it is given through
/// the engine.
/// </summary>
public abstract unsafe class CachedHandleBase : NativeRefBase
{
    private protected CachedHandleBase(NativeRefData* nativePointer)
        : base(nativePointer)
    {
    }

    private protected override bool CanReleaseRef(NativeRefData* nativePointer)
    {
        Module1.Deallocate(nativePointer);
        return true;
    }
}
