/// <summary>
/// Release step between NativeBuffer4 and SectionList: creates the BufferHandle through the engine
/// and frees it there.
/// </summary>
public abstract unsafe class ListBase : NativeBuffer4
{
    private protected ListBase()
        : base((BufferHandle*)Module1.Allocate((uint)sizeof(BufferHandle)))
    {
    }

    private protected override bool IsValid(BufferHandle* nativePointer)
    {
        Module1.Deallocate(nativePointer);
        return true;
    }
}
