/// <summary>
/// Release step between NativeCellBase and CellReleaser: frees the a11 it is given through the
/// engine.
/// </summary>
public abstract unsafe class aqp : NativeCellBase
{
    private protected aqp(a11* nativePointer)
        : base(nativePointer)
    {
    }

    private protected override bool CanReleaseCell(a11* nativePointer)
    {
        Module1.j(nativePointer);
        return true;
    }
}
