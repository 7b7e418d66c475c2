/// <summary>
/// Release step between NativeContextBase and NativeContextDerived: creates the NativeContext3
/// through the engine and frees it there.
/// </summary>
public abstract unsafe class NativeContextParent : NativeContextBase
{
    private protected NativeContextParent()
        : base((NativeContext3*)Module1.Allocate((uint)sizeof(NativeContext3)))
    {
    }

    private protected override bool TryReleaseHandle(NativeContext3* nativePointer)
    {
        Module1.Deallocate(nativePointer);
        return true;
    }
}
