/// <summary>
/// Release intermediate for a NativeValueSource pointer; its two lists of values are held by the engine.
/// </summary>
public class dc : NativeStreamBase3
{
	private protected unsafe dc(em* nativePointer)
		: base(nativePointer)
	{
	}

	private protected override unsafe bool ReleaseNative(em* nativePointer) => Module1.Delete(nativePointer);

	// Primary list (engine list 0): count, item, clear, add, remove at.
	private protected unsafe int d() => Module1.ListCount(Native, 0);

	private protected unsafe long d(int index) => (long)Module1.ListItem(Native, 0, index);

	private protected unsafe void c() => Module1.ListClear(Native, 0);

	private protected unsafe void b(long value) => Module1.ListAdd(Native, 0, value);

	private protected unsafe void c(int index) => Module1.ListRemoveAt(Native, 0, index);

	// Secondary list (engine list 1).
	private protected unsafe int b() => Module1.ListCount(Native, 1);

	private protected unsafe long b(int index) => (long)Module1.ListItem(Native, 1, index);

	private protected unsafe void a() => Module1.ListClear(Native, 1);

	private protected unsafe void a(long value) => Module1.ListAdd(Native, 1, value);

	private protected unsafe void a(int index) => Module1.ListRemoveAt(Native, 1, index);
}
