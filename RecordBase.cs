/// <summary>
/// Release step between NativeNodeBase and RecordCounter and CaptionedItem: creates the NativeNode
/// through the engine and frees it there.
/// </summary>
public abstract unsafe class RecordBase : NativeNodeBase
{
    private protected RecordBase()
        : base((NativeNode*)Module1.Allocate((uint)sizeof(NativeNode)))
    {
    }

    private protected override bool IsValidHandle(NativeNode* nativePointer)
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
