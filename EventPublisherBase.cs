/// <summary>
/// Release intermediate for a NativeHandleData pointer: frees it through the engine.
/// </summary>
public class EventPublisherBase : NativeResource3
{
	private protected unsafe EventPublisherBase(NativeHandleData* handle)
		: base(handle)
	{
	}

	private protected override unsafe bool ReleaseHandle(NativeHandleData* target) => Module1.Delete(target);
}
