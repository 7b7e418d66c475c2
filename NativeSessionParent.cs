/// <summary>
/// Release step between NativeSessionBase and NativeSessionDerived: creates the NativeSession2
/// through the engine and frees it there.
/// </summary>
public abstract unsafe class NativeSessionParent : NativeSessionBase
{
    private protected NativeSessionParent()
        : base((NativeSession2*)Module1.Allocate((uint)sizeof(NativeSession2)))
    {
    }

    private protected override bool TryReleaseHandle(NativeSession2* nativePointer)
    {
        Module1.Deallocate(nativePointer);
        return true;
    }
}
