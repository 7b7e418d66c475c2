/// <summary>
/// Release intermediate for a tree's NativeRecordHandle: created and freed through the engine.
/// </summary>
public class TreeBase : NativeHandleHolder3
{
    private protected unsafe TreeBase()
        : base(Module1.CreateTree())
    {
    }

    private protected override unsafe bool TryReleaseHandle(NativeRecordHandle* handle) => Module1.Delete(handle);
}
