public class NativeWrapper2 : o9, IRenderTarget
{
	private protected unsafe NativeWrapper2(ajh* nativePointer)
		: base(nativePointer)
	{
	}
}
