/// <summary>
/// Release step between NativeObjectHandle and ResourceCounter: creates the NativeObject3 through
/// the engine and frees it there.
/// </summary>
public abstract unsafe class NativeCounterBase : NativeObjectHandle
{
    private protected NativeCounterBase()
        : base((NativeObject3*)Module1.Allocate((uint)sizeof(NativeObject3)))
    {
    }

    private protected override bool TryReleaseHandle(NativeObject3* nativePointer)
    {
        Module1.Deallocate(nativePointer);
        return true;
    }
}
