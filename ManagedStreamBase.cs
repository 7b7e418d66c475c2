/// <summary>
/// Release step between NativeStreamBase2 and ManagedStreamWrapper: creates the NativeStreamHandle
/// through the engine and frees it there.
/// </summary>
public abstract unsafe class ManagedStreamBase : NativeStreamBase2
{
    private protected ManagedStreamBase()
        : base((NativeStreamHandle*)Module1.Allocate((uint)sizeof(NativeStreamHandle)))
    {
    }

    private protected override bool TryCloseStream(NativeStreamHandle* nativePointer)
    {
        Module1.Deallocate(nativePointer);
        return true;
    }
}
