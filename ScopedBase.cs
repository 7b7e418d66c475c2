/// <summary>
/// Release step between NativeObjectBase3 and ScopedDisposable: creates the NativeObject2 through
/// the engine and frees it there.
/// </summary>
public abstract unsafe class ScopedBase : NativeObjectBase3
{
    private protected ScopedBase()
        : base((NativeObject2*)Module1.Allocate((uint)sizeof(NativeObject2)))
    {
    }

    private protected override bool IsValidHandle(NativeObject2* nativePointer)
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
