/// <summary>
/// Release step between NativeResourceBase4 and DeviceSession: creates the DeviceSessionHandle through the engine
/// and frees it there.
/// </summary>
public abstract unsafe class DeviceSessionBase : NativeResourceBase4
{
    private protected DeviceSessionBase()
        : base((DeviceSessionHandle*)Module1.Allocate((uint)sizeof(DeviceSessionHandle)))
    {
    }

    private protected override bool ReleaseHandle(DeviceSessionHandle* nativePointer)
    {
        Module1.Deallocate(nativePointer);
        return true;
    }
}
