/// <summary>
/// Release step between NativeSlotBase and OwnedHandleWrapper: frees the ano it is given, or one it
/// creates for the parameterless leaves, through the engine.
/// </summary>
public abstract unsafe class ak1 : NativeSlotBase
{
    private protected ak1()
        : base((ano*)Module1.b((uint)sizeof(ano)))
    {
    }

    private protected ak1(ano* nativePointer)
        : base(nativePointer)
    {
    }

    private protected override bool CanReleaseSlot(ano* nativePointer)
    {
        Module1.j(nativePointer);
        return true;
    }
}
