/// <summary>
/// Release step between UnmanagedResource and ObservableResource: creates the aj6 through the
/// engine and frees it there.
/// </summary>
public abstract unsafe class afu : UnmanagedResource
{
    private protected afu()
        : base((aj6*)Module1.b((uint)sizeof(aj6)))
    {
    }

    private protected override bool ReleaseHandle(aj6* nativePointer)
    {
        Module1.j(nativePointer);
        return true;
    }
}
