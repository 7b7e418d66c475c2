using System.Runtime.InteropServices;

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
        // The sink's handle slot 44 bytes in keeps the event registry alive until it is freed.
        Module1.ReleaseHandle((HandleRef*)((nint)nativePointer + 44));
        Module1.j(nativePointer);
        return true;
    }
}
