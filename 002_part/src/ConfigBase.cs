/// <summary>
/// Release intermediate for a config's NativeConfig pointer: freed through the engine. DisposeConfig(bool) is the
/// release ClonedHolder calls.
/// </summary>
public class ConfigBase : NativeHandleBase4
{
    private protected unsafe ConfigBase(rs* handle)
        : base(handle)
    {
    }

    private protected override unsafe bool ValidateHandle(rs* value) => Module1.Delete(value);

    private protected void a(bool disposing) => DisposeCore(disposing);
}
