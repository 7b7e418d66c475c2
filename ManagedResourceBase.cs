/// <summary>
/// Release step between NativeResourceBase3 and NativeResourceChild: creates the NativeBufferHandle
/// through the engine and frees it there.
/// </summary>
public abstract unsafe class ManagedResourceBase : NativeResourceBase3
{
    private protected ManagedResourceBase()
        : base((NativeBufferHandle*)Module1.Allocate((uint)sizeof(NativeBufferHandle)))
    {
    }

    private protected override bool TryReleaseHandle(NativeBufferHandle* nativePointer)
    {
        Module1.Deallocate(nativePointer);
        return true;
    }
}
