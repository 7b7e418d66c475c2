/// <summary>
/// Release step between NativeRecordBase and FlagHandle: frees the NativeRecord3 it is given
/// through the engine.
/// </summary>
public abstract unsafe class FlagBase : NativeRecordBase
{
    private protected FlagBase(NativeRecord3* nativePointer)
        : base(nativePointer)
    {
    }

    private protected override bool IsValidHandle(NativeRecord3* nativePointer)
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
