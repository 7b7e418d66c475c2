/// <summary>
/// Passes a NativeWrapperData pointer unchanged to the WrapperRenderTarget base constructor. Being
/// private protected, it can only be called from derived classes in the same assembly.
/// </summary>
public class NativeWrapper2 : WrapperRenderTarget, IRenderTarget
{
	private protected unsafe NativeWrapper2(NativeWrapperData* nativePointer)
		: base(nativePointer)
	{
	}
}
