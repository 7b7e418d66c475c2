/// <summary>
/// Release step between NativeItemBase and ItemCounter: creates the NativeItem through the engine
/// and frees it there.
/// </summary>
public abstract unsafe class CounterBase2 : NativeItemBase
{
    private protected CounterBase2()
        : base((NativeItem*)Module1.Allocate((uint)sizeof(NativeItem)))
    {
    }

    private protected override bool IsValidHandle(NativeItem* nativePointer)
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
