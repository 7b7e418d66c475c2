/// <summary>
/// Release intermediate for a NativeComponent pointer; its records and links are held by the engine. Joins
/// the base's DisposeCore to the Dispose(bool) that leaves override.
/// </summary>
public class ManagedComponentBase : NativeBufferBase2
{
	private protected unsafe ManagedComponentBase(NativeComponent* nativePointer)
		: base(nativePointer)
	{
	}

	private protected override unsafe bool ReleaseNative(NativeComponent* nativePointer) => Module1.Delete(nativePointer);

	protected override void DisposeCore(bool disposing) => Dispose(disposing);

	protected virtual void Dispose(bool disposing) => base.DisposeCore(disposing);

	// Records (engine list 0).
	private protected unsafe int GetRecordCount() => Module1.ListCount(Native, 0);

	private protected unsafe FullRecord GetRecordAt(int index) => (FullRecord)Module1.ListItem(Native, 0, index);

	private protected unsafe void ClearRecords() => Module1.ListClear(Native, 0);

	private protected unsafe void AddRecord(FullRecord record) => Module1.ListAdd(Native, 0, record);

	// Links (engine list 1).
	private protected unsafe int GetLinkCount() => Module1.ListCount(Native, 1);

	private protected unsafe LinkedRecord GetLinkAt(int index) => (LinkedRecord)Module1.ListItem(Native, 1, index);

	private protected unsafe void ClearLinks() => Module1.ListClear(Native, 1);

	private protected unsafe void AddLink(LinkedRecord record) => Module1.ListAdd(Native, 1, record);

	private protected unsafe void AssignSlot(SlotInfo slot, bool flag) => Module1.Assign(Native, slot, flag);

	private protected unsafe void Seek(long position, bool first, bool second) => Module1.Seek(Native, position, first, second);
}
