/// <summary>
/// Release step between UnmanagedHandleBase and UnmanagedHandleReleaser: creates the UnmanagedHandleData through
/// the engine and frees it there.
/// </summary>
public abstract unsafe class UnmanagedHandleReleaserBase : UnmanagedHandleBase
{
    private protected UnmanagedHandleReleaserBase()
        : base((UnmanagedHandleData*)Module1.Allocate((uint)sizeof(UnmanagedHandleData)))
    {
    }

    private protected override bool CanRelease(UnmanagedHandleData* nativePointer)
    {
        Module1.Deallocate(nativePointer);
        return true;
    }
}
