using System;

/// <summary>
/// Release step between NativeResourceBase2 and GuidStore: frees the DriveHandle through the engine,
/// joins DisposeCore to the Dispose(bool) the leaves override, and forwards the store and open calls to the
/// engine, turning a failing status into the library's exception.
/// </summary>
public abstract unsafe class GuardBase : NativeResourceBase2
{
    private protected GuardBase()
        : this((DriveHandle*)Module1.b((uint)sizeof(DriveHandle)))
    {
    }

    private protected GuardBase(DriveHandle* nativePointer)
        : base(nativePointer)
    {
    }

    private protected override bool IsValidHandle(DriveHandle* nativePointer)
    {
        Module1.j(nativePointer);
        return true;
    }

    protected override void Dispose4(bool disposing)
    {
        this.Dispose2(disposing);
    }

    /// <summary>
    /// The name the leaves override; it ends in the base release.
    /// </summary>
    protected virtual void Dispose2(bool disposing)
    {
        base.Dispose4(disposing);
    }

    internal void di()
    {
        this.EnsureOpen();
    }

    internal void a(Guid key, void* data, int size, int flags)
    {
        ExternalFault.a(Module1.a(this.Handle, key, data, size, flags));
    }

    internal void d(Guid key, void* data, int size, int flags)
    {
        ExternalFault.a(Module1.d(this.Handle, key, data, size, flags));
    }

    internal void a(string path, bool flag)
    {
        fixed (char* text = path)
        {
            ExternalFault.a(Module1.a(this.Handle, text, flag));
        }
    }

    internal void a(OpenTarget* target, bool flag)
    {
        ExternalFault.a(Module1.a(this.Handle, target, flag));
    }
}
