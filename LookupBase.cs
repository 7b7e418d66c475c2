/// <summary>
/// Release step between NativeSurface and TextLookup: creates the SurfaceHandle through the engine
/// and frees it there.
/// </summary>
public abstract unsafe class LookupBase : NativeSurface
{
    private protected LookupBase()
        : base((SurfaceHandle*)Module1.Allocate((uint)sizeof(SurfaceHandle)))
    {
    }

    private protected override bool IsValid(SurfaceHandle* nativePointer)
    {
        Module1.Deallocate(nativePointer);
        return true;
    }
}
