/// <summary>
/// Release step between NativeBufferBase and BufferReleaser: creates the atc through the engine and
/// frees it there.
/// </summary>
public abstract unsafe class avd : NativeBufferBase
{
    private protected avd()
        : base((atc*)Module1.b((uint)sizeof(atc)))
    {
    }

    private protected override bool CanReleaseBuffer(atc* nativePointer)
    {
        Module1.j(nativePointer);
        return true;
    }
}
