/// <summary>
/// Release step between UnmanagedHandleBase and UnmanagedHandleReleaser: creates the axa through
/// the engine and frees it there.
/// </summary>
public abstract unsafe class kt : UnmanagedHandleBase
{
    private protected kt()
        : base((axa*)Module1.b((uint)sizeof(axa)))
    {
    }

    private protected override bool CanRelease(axa* nativePointer)
    {
        Module1.j(nativePointer);
        return true;
    }
}
