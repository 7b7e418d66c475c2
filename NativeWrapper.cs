/// <summary>
/// Base for wrappers that pass a native context pointer, cast to NativeCore2, to PointerGuidStore.
/// </summary>
public class NativeWrapper : PointerGuidStore
{
    private protected unsafe NativeWrapper(NativeContext2* context)
        : base((NativeCore2*)context)
    {
    }
}
