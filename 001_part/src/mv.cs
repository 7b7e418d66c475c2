/// <summary>
/// Release step between NativeResourceBase and ResourceReleaser: creates the mx through the engine
/// and frees it there.
/// </summary>
public abstract unsafe class mv : NativeResourceBase
{
    private protected mv()
        : base((mx*)Module1.b((uint)sizeof(mx)))
    {
    }

    private protected override bool CanReleaseResource(mx* nativePointer)
    {
        Module1.j(nativePointer);
        return true;
    }
}
