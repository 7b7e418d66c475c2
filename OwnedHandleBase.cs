/// <summary>
/// Release step between NativeSlotBase and OwnedHandleWrapper: frees the NativeSlotHandle it is given, or one it
/// creates for the parameterless leaves, through the engine.
/// </summary>
public abstract unsafe class OwnedHandleBase : NativeSlotBase
{
    private protected OwnedHandleBase()
        : base((NativeSlotHandle*)Module1.Allocate((uint)sizeof(NativeSlotHandle)))
    {
    }

    private protected OwnedHandleBase(NativeSlotHandle* nativePointer)
        : base(nativePointer)
    {
    }

    private protected override bool CanReleaseSlot(NativeSlotHandle* nativePointer)
    {
        Module1.Deallocate(nativePointer);
        return true;
    }
}
