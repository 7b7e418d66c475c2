// Stand-in for the C++ runtime's module support that Module1.cs uses: the load/unload state of the
// mixed module, its initializer tables, terminators and unload registration, and the small native
// helpers (string, buffer, COM and memory calls) of the C++ runtime library.
using System;
using System.Runtime.InteropServices;
using System.Threading;

internal enum InitState
{
	NotStarted,
	Initializing,
	Initialized
}

internal static class InitSlot
{
	internal enum State
	{
		Uninitialized,
		Initializing,
		Initialized
	}
}

// The type whose module is the mixed module itself.
internal class ModuleAnchor
{
}

// Thrown when the mixed module fails to load; the message names the stage that failed.
internal class ModuleLoadException : Exception
{
	internal ModuleLoadException(string message, Exception inner) : base(message, inner)
	{
	}
}

internal static class NativeProviderLoader
{
	internal static IntPtr Load() => Marshal.AllocHGlobal(IntPtr.Size);
}

internal static class NativeHeap
{
	// Returns unused heap memory to the system: nothing to do here.
	internal static void Compact() { }
}

internal unsafe partial class Module1
{
	internal static uint nativeEntryReason = uint.MaxValue;

	internal static uint nativeInitReason = uint.MaxValue;

	internal static bool domainStateHandled;

	internal static bool processStateHandled;

	internal static bool processStateActive;

	internal static InitState initState;

	internal static int initializationCount;

	internal static int exitInProgress;

	internal static int moduleRefCount;

	internal static bool isRegistered;

	internal static InitSlot.State slotL, slotG, slotO, slotB;

	internal static delegate*<void>* primaryTable, primaryTableEnd, secondaryTable, secondaryTableEnd;

	internal static uint primaryTableCapacity, secondaryTableCapacity;

	internal static ProviderTable* providerTable;

	private static bool nativeLoaded;

	// Handler the module registered for domain unload (not hooked to the real AppDomain here).
	internal static EventHandler domainUnloadHandler;

	internal static bool HasDomainState() => false;

	internal static bool HasProcessState() => false;

	internal static bool IsNativeLoaded() => nativeLoaded;

	internal static void LoadNative() => nativeLoaded = true;

	// The module's load sequence: default domain, unload registration, then the module counts as initialized.
	internal static void InitializeModuleCore(NativeModule* h)
	{
		InitializeDefaultDomain(h);
		RegisterUnloadEvents(h);
		Interlocked.Increment(ref initializationCount);
	}

	internal static void InitializeDefaultDomainCore()
	{
		if (Status < 0)
			Marshal.ThrowExceptionForHR(Status);
	}

	internal static void AddDomainUnloadHandler(EventHandler handler) => domainUnloadHandler = handler;

	internal static void RunTerminators() { }

	internal static void RunDomainTerminators() { }

	internal static void ClearProcessState() { }

	internal static void ShutdownDefaultDomain() { }

	internal static void ThrowModuleLoadException(string message, Exception inner) => throw new ModuleLoadException(message, inner);

	internal static void ThrowNestedModuleException(Exception loadException, Exception cleanupException) => throw new ModuleLoadException(loadException?.Message, cleanupException ?? loadException);

	internal static void AddCallback(delegate*<void> callback) { }

	internal static void CallbackEntry() { }

	internal static void AddHook(delegate*<void> hook) { }

	internal static void HookEntry() { }

	internal static void* EncodePointer(void* pointer) => pointer;

	internal static int ReleaseInterface(uint unknown) => 0;

	internal static void RaiseHResult(int hresult) => Marshal.ThrowExceptionForHR(hresult);

	internal static void RaiseFailure(int hresult) => Marshal.ThrowExceptionForHR(hresult);

	internal static int InvokeNative(int target, char* name, uint flags, uint kind, byte* data, uint size) => 0;

	internal static int MeasureString(char* text) => GetStringLength(text);

	internal static char* CopyStringCore(char* target, char* source)
	{
		int i = 0;
		do
			target[i] = source[i];
		while (source[i++] != '\0');
		return target;
	}

	internal static void CloneBuffer(NativeBuffer5* h, int length) { }

	internal static void ResizeBuffer(NativeBuffer5* h, int length) { }

	internal static void* OpenNative(char* name, uint access, uint share, NativeAttributes* attributes, uint creation, uint flags, void* template) => (void*)Marshal.AllocHGlobal(IntPtr.Size);

	// Closes what OpenNative opened; the stand-in's handle is the block OpenNative allocated.
	internal static void CloseNative(uint handle) => Marshal.FreeHGlobal((IntPtr)(long)handle);

	internal static void FreeNativeMemory(uint address) => Marshal.FreeHGlobal((IntPtr)(long)address);

	internal static void FreeSysString(uint address) => Marshal.FreeBSTR((IntPtr)(long)address);

	internal static void FreeArray(uint address) => Marshal.FreeHGlobal((IntPtr)(long)address);

	internal static void FreeMemory(void* block) => Marshal.FreeHGlobal((IntPtr)block);

	internal static int CreateNarrowCopy(int wide) => 0;

	internal static int DecrementRef(int* count) => Interlocked.Decrement(ref *count);

	internal static void PrepareNativeRef(NativeRef2* h) { }

	internal static void ConstructCore(ComBindingCore* h) => *(int*)h = 0;

	internal static int AssignCore(ComBindingCore* h, ComBindingCore* source)
	{
		*(int*)h = *(int*)source;
		return 0;
	}

	internal static void DestroyCore(ComBindingCore* h) => *(int*)h = 0;
}
