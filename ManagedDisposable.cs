/// <summary>
/// Release intermediate for a NativeSource pointer: frees it through the engine.
/// </summary>
public class ManagedDisposable : NativeBuffer
{
	private protected unsafe ManagedDisposable(NativeSource* source)
		: base(source)
	{
	}

	private protected override unsafe bool TryReleaseHandle(NativeSource* source) => Module1.Delete(source);
}
