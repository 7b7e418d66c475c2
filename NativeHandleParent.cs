/// <summary>
/// Release step between NativeHandleHolder and NativeHandleDerived: creates the NativeToken through
/// the engine and frees it there.
/// </summary>
public abstract unsafe class NativeHandleParent : NativeHandleHolder
{
    private protected NativeHandleParent()
        : base((NativeToken*)Module1.Allocate((uint)sizeof(NativeToken)))
    {
    }

    private protected override bool TryReleaseHandle(NativeToken* nativePointer)
    {
        Module1.Deallocate(nativePointer);
        return true;
    }
}
