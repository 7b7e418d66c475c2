/// <summary>
/// Release step between NativeResourceBase and ResourceReleaser: creates the NativeResourceData through the engine
/// and frees it there.
/// </summary>
public abstract unsafe class ResourceReleaserBase : NativeResourceBase
{
    private protected ResourceReleaserBase()
        : base((NativeResourceData*)Module1.Allocate((uint)sizeof(NativeResourceData)))
    {
    }

    private protected override bool CanReleaseResource(NativeResourceData* nativePointer)
    {
        Module1.Deallocate(nativePointer);
        return true;
    }
}
