using System;

/// <summary>
/// Release step between NativeResourceBase2 and GuidStore: frees the DriveHandle through the engine,
/// joins DisposeCore to the Dispose(bool) the leaves override, and forwards the store and open calls to the
/// engine, turning a failing status into the library's exception.
/// </summary>
public abstract unsafe class GuardBase : NativeResourceBase2
{
    private protected GuardBase()
        : this((DriveHandle*)Module1.Allocate((uint)sizeof(DriveHandle)))
    {
    }

    private protected GuardBase(DriveHandle* nativePointer)
        : base(nativePointer)
    {
    }

    private protected override bool IsValidHandle(DriveHandle* nativePointer)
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

    internal void ThrowIfDisposed()
    {
        this.EnsureOpen();
    }

    internal void StoreGuidCore(Guid key, void* data, int size, int flags)
    {
        ExternalFault.a(Module1.StoreGuid(this.Handle, key, data, size, flags));
    }

    internal void StoreGuidRawCore(Guid key, void* data, int size, int flags)
    {
        ExternalFault.a(Module1.StoreGuidRaw(this.Handle, key, data, size, flags));
    }

    internal void Open(string path, bool flag)
    {
        fixed (char* text = path)
        {
            ExternalFault.a(Module1.Open(this.Handle, text, flag));
        }
    }

    internal void Open(OpenTarget* target, bool flag)
    {
        ExternalFault.a(Module1.Open(this.Handle, target, flag));
    }
}
