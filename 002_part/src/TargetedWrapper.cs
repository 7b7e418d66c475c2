/// <summary>
/// The target pointer is never assigned here, so it stays null unless set elsewhere.
/// </summary>
public class TargetedWrapper : NativeWrapper2
{
	private unsafe alr* target;

	private protected unsafe TargetedWrapper(ajh* nativePointer)
		: base(nativePointer)
	{
	}

	private protected unsafe alr* Target => target;
}
