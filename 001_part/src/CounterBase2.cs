/// <summary>
/// Release step between NativeItemBase and ItemCounter: creates the NativeItem through the engine
/// and frees it there.
/// </summary>
public abstract unsafe class CounterBase2 : NativeItemBase
{
    private protected CounterBase2()
        : base((NativeItem*)Module1.b((uint)sizeof(NativeItem)))
    {
    }

    private protected override bool IsValidHandle(NativeItem* nativePointer)
    {
        Module1.j(nativePointer);
        return true;
    }

    protected override void Dispose10(bool disposing)
    {
        this.Dispose(disposing);
    }

    /// <summary>
    /// The name the leaves override; it ends in the base release.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        base.Dispose10(disposing);
    }
}
