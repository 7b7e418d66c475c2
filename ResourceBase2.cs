/// <summary>
/// Release step between NativeStreamBase and MetadataHandle: creates the NativeStream2 through the
/// engine and frees it there.
/// </summary>
public abstract unsafe class ResourceBase2 : NativeStreamBase
{
    private protected ResourceBase2()
        : base((NativeStream2*)Module1.Allocate((uint)sizeof(NativeStream2)))
    {
    }

    private protected override bool IsValidHandle(NativeStream2* nativePointer)
    {
        Module1.Deallocate(nativePointer);
        return true;
    }

    protected override void DisposeCore(bool disposing)
    {
        this.Dispose(disposing);
    }

    /// <summary>
    /// The name the leaves override; it ends in the base release.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        base.DisposeCore(disposing);
    }
}
