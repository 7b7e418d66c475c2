// Stand-in for the native engine entry points behind the components: deleting the native objects
// the ownership wrappers hold, the render-target calls, the lists the engine keeps for a native
// object, and the native analyze-callback block.
using System;
using System.Collections.Generic;

internal unsafe partial class Module1
{
	// The engine-held lists of each live native object, by the object's address.
	private static readonly Dictionary<IntPtr, List<object>[]> engineLists = new Dictionary<IntPtr, List<object>[]>();

	// Deletes a native object (memory from Allocate) and its lists; reports that it did.
	internal static bool Delete(void* native)
	{
		lock (engineLists)
		{
			engineLists.Remove((IntPtr)native);
		}
		Deallocate(native);
		return true;
	}

	internal static void ReleaseHandleWrapper(NativeHandleWrapperData* native) => Delete(native);

	internal static void Resize(void* target, int width, int height) { }

	internal static void Move(void* target, int x, int y) { }

	internal static void Invalidate(void* target) { }

	internal static void Attach(void* target, IntPtr window, IntPtr context) { }

	private static List<object> EngineList(void* owner, int list)
	{
		lock (engineLists)
		{
			if (!engineLists.TryGetValue((IntPtr)owner, out List<object>[] lists))
			{
				engineLists[(IntPtr)owner] = lists = new[] { new List<object>(), new List<object>() };
			}
			return lists[list];
		}
	}

	internal static int ListCount(void* owner, int list) => EngineList(owner, list).Count;

	internal static object ListItem(void* owner, int list, int index) => EngineList(owner, list)[index];

	internal static void ListClear(void* owner, int list) => EngineList(owner, list).Clear();

	internal static void ListAdd(void* owner, int list, object item) => EngineList(owner, list).Add(item);

	internal static void ListRemoveAt(void* owner, int list, int index) => EngineList(owner, list).RemoveAt(index);

	internal static void Assign(void* owner, SlotInfo slot, bool flag) { }

	internal static void Seek(void* owner, long position, bool first, bool second) { }

	internal static AnalyzeCallbackData* CreateAnalyzeCallback() => (AnalyzeCallbackData*)Allocate((uint)sizeof(AnalyzeCallbackData));
}
