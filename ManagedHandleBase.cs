/// <summary>
/// Release step between NativeIoBase and ManagedHandleWrapper: creates the NativeIoHandle through
/// the engine and frees it there.
/// </summary>
public abstract unsafe class ManagedHandleBase : NativeIoBase
{
    private protected ManagedHandleBase()
        : base((NativeIoHandle*)Module1.Allocate((uint)sizeof(NativeIoHandle)))
    {
    }

    private protected override bool TryCloseIo(NativeIoHandle* nativePointer)
    {
        Module1.Deallocate(nativePointer);
        return true;
    }
}
