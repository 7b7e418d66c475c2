/// <summary>
/// Release step between NativeStream3 and LocalizedStrings: creates the StreamHandle2 through the
/// engine and frees it there.
/// </summary>
public abstract unsafe class TableBase : NativeStream3
{
    private protected TableBase()
        : base((StreamHandle2*)Module1.Allocate((uint)sizeof(StreamHandle2)))
    {
    }

    private protected override bool IsValid(StreamHandle2* nativePointer)
    {
        Module1.Deallocate(nativePointer);
        return true;
    }
}
