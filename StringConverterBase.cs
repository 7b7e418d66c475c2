/// <summary>
/// Release step between NativeHandleHolder2 and StringConverter: creates the NativeHolderHandle through the engine
/// and frees it there.
/// </summary>
public abstract unsafe class StringConverterBase : NativeHandleHolder2
{
    private protected StringConverterBase()
        : base((NativeHolderHandle*)Module1.Allocate((uint)sizeof(NativeHolderHandle)))
    {
    }

    private protected override bool CanReleaseHolder(NativeHolderHandle* nativePointer)
    {
        Module1.Deallocate(nativePointer);
        return true;
    }
}
