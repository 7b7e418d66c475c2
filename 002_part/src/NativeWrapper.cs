public class NativeWrapper : o9, IRenderTarget
{
	private protected unsafe NativeWrapper(ajh* nativePointer)
		: base(nativePointer)
	{
	}
}
