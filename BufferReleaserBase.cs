/// <summary>
/// Release step between NativeBufferBase and BufferReleaser: creates the NativeBufferData through the engine and
/// frees it there.
/// </summary>
public abstract unsafe class BufferReleaserBase : NativeBufferBase
{
    private protected BufferReleaserBase()
        : base((NativeBufferData*)Module1.Allocate((uint)sizeof(NativeBufferData)))
    {
    }

    private protected override bool CanReleaseBuffer(NativeBufferData* nativePointer)
    {
        Module1.Deallocate(nativePointer);
        return true;
    }
}
