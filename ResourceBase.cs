/// <summary>
/// Release step between ResourceHandle and ResourceIndex: creates the ResourceRef through the
/// engine and frees it there.
/// </summary>
public abstract unsafe class ResourceBase : ResourceHandle
{
    private protected ResourceBase()
        : base((ResourceRef*)Module1.Allocate((uint)sizeof(ResourceRef)))
    {
    }

    private protected override bool IsValid(ResourceRef* nativePointer)
    {
        Module1.Deallocate(nativePointer);
        return true;
    }
}
