/// <summary>
/// Release intermediate for a NativeTarget pointer: frees it through the engine.
/// </summary>
public class ObservableBase : NativeTargetHolder
{
	private protected unsafe ObservableBase(NativeTarget* target)
		: base(target)
	{
	}

	private protected override unsafe bool TryReleaseHandle(NativeTarget* target) => Module1.Delete(target);
}
