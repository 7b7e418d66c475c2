/// <summary>
/// Release intermediate for a config's NativeConfig pointer: freed through the engine. DisposeConfig(bool) is the
/// release ClonedHolder calls.
/// </summary>
public class ConfigBase : NativeHandleBase4
{
    private protected unsafe ConfigBase(NativeConfig* handle)
        : base(handle)
    {
    }

    private protected override unsafe bool TryReleaseHandle(NativeConfig* value) => Module1.Delete(value);

    private protected void DisposeConfig(bool disposing) => DisposeCore(disposing);
}
