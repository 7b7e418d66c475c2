/// <summary>
/// Release step between NativeResourceBase4 and DeviceSession: creates the gb through the engine
/// and frees it there.
/// </summary>
public abstract unsafe class ci : NativeResourceBase4
{
    private protected ci()
        : base((gb*)Module1.b((uint)sizeof(gb)))
    {
    }

    private protected override bool ReleaseHandle(gb* nativePointer)
    {
        Module1.j(nativePointer);
        return true;
    }
}
