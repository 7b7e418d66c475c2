/// <summary>
/// Release step between NativeBlockBase and NativeBlockHandle: frees the NativeBlockHandle2 it is
/// given through the engine.
/// </summary>
public abstract unsafe class BlockBase : NativeBlockBase
{
    private protected BlockBase(NativeBlockHandle2* nativePointer)
        : base(nativePointer)
    {
    }

    private protected override bool TryFreeBlock(NativeBlockHandle2* nativePointer)
    {
        Module1.Deallocate(nativePointer);
        return true;
    }
}
