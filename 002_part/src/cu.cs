/// <summary>
/// Release intermediate for a NativeComponent pointer; its records and links are held by the engine. Joins
/// the base's DisposeCore to the Dispose(bool) that leaves override.
/// </summary>
public class cu : NativeBufferBase2
{
	private protected unsafe cu(a69* nativePointer)
		: base(nativePointer)
	{
	}

	private protected override unsafe bool ReleaseNative(a69* nativePointer) => Module1.Delete(nativePointer);

	protected override void Dispose10(bool disposing) => Dispose4(disposing);

	protected virtual void Dispose4(bool disposing) => base.Dispose10(disposing);

	// Records (engine list 0).
	private protected unsafe int f() => Module1.ListCount(Native, 0);

	private protected unsafe FullRecord xf(int index) => (FullRecord)Module1.ListItem(Native, 0, index);

	private protected unsafe void e() => Module1.ListClear(Native, 0);

	private protected unsafe void a(FullRecord record) => Module1.ListAdd(Native, 0, record);

	// Links (engine list 1).
	private protected unsafe int d() => Module1.ListCount(Native, 1);

	private protected unsafe LinkedRecord a(int index) => (LinkedRecord)Module1.ListItem(Native, 1, index);

	private protected unsafe void c() => Module1.ListClear(Native, 1);

	private protected unsafe void a(LinkedRecord record) => Module1.ListAdd(Native, 1, record);

	private protected unsafe void a(SlotInfo slot, bool flag) => Module1.Assign(Native, slot, flag);

	private protected unsafe void a(long position, bool first, bool second) => Module1.Seek(Native, position, first, second);
}
