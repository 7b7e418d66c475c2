/// <summary>
/// Release step between NativeHandle2 and ReportSection: frees the HandleValue it is given through
/// the engine.
/// </summary>
public abstract unsafe class ComponentBase : NativeHandle2
{
    private protected ComponentBase(HandleValue* nativePointer)
        : base(nativePointer)
    {
    }

    private protected override bool IsValid(HandleValue* nativePointer)
    {
        Module1.Deallocate(nativePointer);
        return true;
    }
}
