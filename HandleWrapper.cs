/// <summary>
/// IsAvailable is never set here, so it reads false unless overridden.
/// </summary>
public class HandleWrapper : NativeHandleBase2, IRenderTarget
{
    private protected unsafe HandleWrapper(NativeHandle* handle)
        : base(handle)
    {
    }

    public virtual bool IsAvailable { get; }
}
