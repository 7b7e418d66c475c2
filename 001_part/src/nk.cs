/// <summary>
/// Release step between NativeMemoryBase and MemoryReleaser: frees the axh it is given through the
/// engine.
/// </summary>
public abstract unsafe class nk : NativeMemoryBase
{
    private protected nk(axh* nativePointer)
        : base(nativePointer)
    {
    }

    private protected override bool CanReleaseMemory(axh* nativePointer)
    {
        Module1.j(nativePointer);
        return true;
    }
}
