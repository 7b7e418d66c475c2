/// <summary>
/// Release step between NativeResourceBase6 and ManagedReleaseWrapper: creates the
/// NativeResourceHandle through the engine and frees it there.
/// </summary>
public abstract unsafe class ManagedReleaseBase : NativeResourceBase6
{
    private protected ManagedReleaseBase()
        : base((NativeResourceHandle*)Module1.Allocate((uint)sizeof(NativeResourceHandle)))
    {
    }

    private protected override bool TryReleaseHandle(NativeResourceHandle* nativePointer)
    {
        Module1.Deallocate(nativePointer);
        return true;
    }
}
