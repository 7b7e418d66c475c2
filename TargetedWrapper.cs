/// <summary>
/// NativeWrapper2 over NativeWrapperData that exposes a NativeWrapperTarget pointer field to
/// derived classes through Target.
/// </summary>
public class TargetedWrapper : NativeWrapper2
{
	private unsafe NativeWrapperTarget* target;

	private protected unsafe TargetedWrapper(NativeWrapperData* nativePointer)
		: base(nativePointer)
	{
	}

	private protected unsafe NativeWrapperTarget* Target => target;
}
