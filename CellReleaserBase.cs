/// <summary>
/// Release step between NativeCellBase and CellReleaser: frees the NativeCellHandle it is given through the
/// engine.
/// </summary>
public abstract unsafe class CellReleaserBase : NativeCellBase
{
    private protected CellReleaserBase(NativeCellHandle* nativePointer)
        : base(nativePointer)
    {
    }

    private protected override bool CanReleaseCell(NativeCellHandle* nativePointer)
    {
        Module1.Deallocate(nativePointer);
        return true;
    }
}
