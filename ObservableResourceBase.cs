using System.Runtime.InteropServices;

/// <summary>
/// Release step between UnmanagedResource and ObservableResource: creates the EventSinkHandle through the
/// engine and frees it there.
/// </summary>
public abstract unsafe class ObservableResourceBase : UnmanagedResource
{
    private protected ObservableResourceBase()
        : base((EventSinkHandle*)Module1.Allocate((uint)sizeof(EventSinkHandle)))
    {
    }

    private protected override bool ReleaseHandle(EventSinkHandle* nativePointer)
    {
        // The sink's handle slot 44 bytes in keeps the event registry alive until it is freed.
        Module1.ReleaseHandle((HandleRef*)((nint)nativePointer + 44));
        Module1.Deallocate(nativePointer);
        return true;
    }
}
