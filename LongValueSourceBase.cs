/// <summary>
/// Release intermediate for a NativeValueSource pointer; its two lists of values are held by the engine.
/// </summary>
public class LongValueSourceBase : NativeStreamBase3
{
	private protected unsafe LongValueSourceBase(NativeValueSource* nativePointer)
		: base(nativePointer)
	{
	}

	private protected override unsafe bool ReleaseNative(NativeValueSource* nativePointer) => Module1.Delete(nativePointer);

	// Primary list (engine list 0): count, item, clear, add, remove at.
	private protected unsafe int GetPrimaryCount() => Module1.ListCount(Native, 0);

	private protected unsafe long GetPrimaryAt(int index) => (long)Module1.ListItem(Native, 0, index);

	private protected unsafe void ClearPrimary() => Module1.ListClear(Native, 0);

	private protected unsafe void AddPrimary(long value) => Module1.ListAdd(Native, 0, value);

	private protected unsafe void RemovePrimaryAt(int index) => Module1.ListRemoveAt(Native, 0, index);

	// Secondary list (engine list 1).
	private protected unsafe int GetSecondaryCount() => Module1.ListCount(Native, 1);

	private protected unsafe long GetSecondaryAt(int index) => (long)Module1.ListItem(Native, 1, index);

	private protected unsafe void ClearSecondary() => Module1.ListClear(Native, 1);

	private protected unsafe void AddSecondary(long value) => Module1.ListAdd(Native, 1, value);

	private protected unsafe void RemoveSecondaryAt(int index) => Module1.ListRemoveAt(Native, 1, index);
}
