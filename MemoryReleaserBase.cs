/// <summary>
/// Release step between NativeMemoryBase and MemoryReleaser: frees the NativeMemoryHandle it is given through the
/// engine.
/// </summary>
public abstract unsafe class MemoryReleaserBase : NativeMemoryBase
{
    private protected MemoryReleaserBase(NativeMemoryHandle* nativePointer)
        : base(nativePointer)
    {
    }

    private protected override bool CanReleaseMemory(NativeMemoryHandle* nativePointer)
    {
        Module1.Deallocate(nativePointer);
        return true;
    }
}
