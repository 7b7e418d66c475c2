/// <summary>
/// Release step between NativeHandleHolder2 and StringConverter: creates the qu through the engine
/// and frees it there.
/// </summary>
public abstract unsafe class q2 : NativeHandleHolder2
{
    private protected q2()
        : base((qu*)Module1.b((uint)sizeof(qu)))
    {
    }

    private protected override bool CanReleaseHolder(qu* nativePointer)
    {
        Module1.j(nativePointer);
        return true;
    }
}
