/*
 * Supports a mixed native and managed module: it loads and unloads the module under a shared
 * reference count, keeps managed objects reachable from native structures through GCHandle slots,
 * wraps native handles, strings and buffers, and maps failure codes to exceptions. Each slot is a
 * 32-bit value in the first four bytes of a native struct: CreateHandle fills it, SetHandleTarget
 * and GetHandleTarget use it, and FreeHandle frees it and writes zero. LoadModule takes a
 * reference and runs initialization; OnLoadFailed or OnDomainUnload gives it back and shuts the
 * default domain down when the count reaches zero. Native callbacks post events to managed
 * registries and turn any exception into an HRESULT.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Threading;

internal unsafe partial class Module1
{
	internal static bool HasNoPendingState()
	{
		// Returns false only when nativeEntryReason is 0 or 1 and nativeInitReason is still
		// uint.MaxValue. For example, entry 1 with init MaxValue gives false, and entry 2 gives
		// true whatever init holds.
		return nativeEntryReason == uint.MaxValue || nativeInitReason != uint.MaxValue || (nativeEntryReason != 1u && nativeEntryReason != 0u);
	}

	internal unsafe static int KeepAliveNoOp ( void * h )
	{
		// Returns 0 for any h; the argument is never read.
		GC.KeepAlive(int.MaxValue);
		return 0;
	}

	internal static bool ShouldShutdown()
	{
		// && binds tighter than ||, so this is true when domain state exists and is not yet
		// handled, or when process state exists, is not handled and initState is still NotStarted.
		return HasDomainState() && !domainStateHandled || HasProcessState() && !processStateHandled && initState == InitState.NotStarted;
	}

	internal static void ResetCounter()
	{
		// Each of the resetters below writes one shared static back to its starting value, with no
		// locking.
		initializationCount = 0;
	}

	internal static void ResetExitFlag()
	{
		exitInProgress = 0;
	}

	internal static void ClearRegisteredFlag()
	{
		isRegistered = false;
	}

	internal static void ResetSlotL()
	{
		slotL = InitSlot.State.Uninitialized;
	}

	internal static void ResetSlotG()
	{
		slotG = InitSlot.State.Uninitialized;
	}

	internal static void ResetSlotO()
	{
		slotO = InitSlot.State.Uninitialized;
	}

	internal static void ResetSlotB()
	{
		slotB = InitSlot.State.Uninitialized;
	}

	internal unsafe static void InitializeDefaultDomain ( NativeModule *h )
	{
		// Sets the slot's message before the work starts, so a failure inside
		// InitializeDefaultDomainCore is reported by LoadModule's catch with this stage's text.
		SetHandleTarget((NativeHandle *)h, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		InitializeDefaultDomainCore();
	}

	[DebuggerStepThrough]
	internal unsafe static void RegisterUnloadEvents ( NativeModule *h )
	{
		// Overwrites the stage message, so a failure while adding the handler reports this text
		// instead of the previous stage's.
		SetHandleTarget((NativeHandle *)h, "The C++ module failed to load during registration for the unload events.\n");
		AddDomainUnloadHandler(new EventHandler(OnDomainUnload));
	}

	internal static void ReleaseResources()
	{
		RunTerminators();
	}

	internal unsafe static int Teardown(void* h)
	{
		// Domain terminators run before any flag is cleared.
		RunDomainTerminators();

		domainStateHandled = false;
		// Process state is cleared only when it is active, and initState returns to NotStarted
		// with it, so ShouldShutdown can report process state again. The method returns 0 on every
		// path.
		if (processStateActive)
		{
			ClearProcessState();
			initState = InitState.NotStarted;
			processStateActive = false;
		}
		processStateHandled = false;

		return 0;
	}

	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[PrePrepareMethod]
	internal unsafe static void OnDomainUnload ( object sender, EventArgs e )
	{
		// Does nothing when no initialization happened. Interlocked.Exchange lets only the first
		// caller that finds exitInProgress at 0 run the terminators; later unload events see 1 and
		// skip.
		if (initializationCount != 0 && Interlocked.Exchange(ref exitInProgress, 1) == 0)
		{
			// The count is decremented before the terminators run; only the caller whose decrement
			// reaches zero shuts the default domain down.
			bool lastReference = Interlocked.Decrement(ref moduleRefCount) == 0;
			RunTerminators();
			if (lastReference)
			{
				ShutdownDefaultDomain();
			}
		}
	}

	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[DebuggerStepThrough]
	internal unsafe static void OnLoadFailed ( NativeModule *h, Exception ex )
	{
		try
		{
			// Gives back the reference LoadModule took, with the same ordering as OnDomainUnload.
			bool lastReference = Interlocked.Decrement(ref moduleRefCount) == 0;
			ReleaseResources();
			if (lastReference)
			{
				ShutdownDefaultDomain();
			}
		}
		catch (Exception exception)
		{
			// If cleanup itself throws, the cleanup exception is nested with the original load
			// exception ex. The second catch handles throws that are not System.Exception and
			// passes null.
			ThrowNestedModuleException(ex, exception);
		}
		catch
		{
			ThrowNestedModuleException(ex, null);
		}
	}

	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[DebuggerStepThrough]
	internal unsafe static void LoadModule ( NativeModule *h )
	{
		bool referenceTaken = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			// This message is what the catch blocks report unless a later stage inside
			// InitializeModuleCore overwrites the slot's target.
			SetHandleTarget((NativeHandle *)h, "The C++ module failed to load.\n");
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				// The increment sits in an empty-try finally so a thread abort cannot split it
				// from setting referenceTaken, and the catch blocks undo exactly the references taken.
				Interlocked.Increment(ref moduleRefCount);
				referenceTaken = true;
			}
			InitializeModuleCore(h);
		}
		catch (Exception ex)
		{
			// Cleanup runs only when the increment happened, so moduleRefCount is never
			// decremented for a reference that was never taken.
			if (referenceTaken)
			{
				OnLoadFailed(h, ex);
			}
			// Reads the current message from the slot, which is the text of the last stage that
			// set it, and throws the load exception with ex as the inner cause.
			ThrowModuleLoadException(GetHandleTarget((NativeHandle *)h), ex);
		}
		catch
		{
			if (referenceTaken)
			{
				OnLoadFailed(h, null);
			}
			ThrowModuleLoadException(GetHandleTarget((NativeHandle *)h), null);
		}
	}

	internal unsafe static NativeModule * CreateHandle(NativeModule *h)
	{
		// Must be called before any Set or Get on the slot; the new handle starts with a null
		// target.
		AllocHandle((NativeHandle *)h);
		return h;
	}

	internal unsafe static void FreeHandle(NativeModule *h)
	{
		FreeHandleRef((NativeHandle *)h);
	}

	[DebuggerStepThrough]
	internal unsafe static NativeHandle * AllocHandle(NativeHandle *h)
	{
		*(int *)(nint)h = (int)((IntPtr)GCHandle.Alloc(null)).ToPointer();
		return h;
	}

	[DebuggerStepThrough]
	internal unsafe static void FreeHandleRef(NativeHandle *h)
	{
		// Frees the handle and writes zero into the slot.
		IntPtr intPtr = (nint)(*(int *)(nint)h);
		GCHandle gCHandle = (GCHandle)intPtr;
		gCHandle.Free();
		*(int *)(nint)h = 0;
	}

	[DebuggerStepThrough]
	internal unsafe static NativeHandle * SetHandleTarget(NativeHandle *h, string str)
	{
		// Only the target changes; the handle value in the slot stays the same. Returns h so calls
		// can be chained.
		IntPtr intPtr = (nint)(*(int *)(nint)h);
		GCHandle gCHandle = (GCHandle)intPtr;
		gCHandle.Target = str;
		return h;
	}

	internal unsafe static string GetHandleTarget(NativeHandle *h)
	{
		IntPtr intPtr = (nint)(*(int *)(nint)h);
		GCHandle gCHandle = (GCHandle)intPtr;
		return (string)gCHandle.Target;
	}

	internal unsafe static void RegisterCallback()
	{
		// Passes the address of CallbackEntry to AddCallback as a parameterless function pointer.
		AddCallback((delegate*<void>)(&CallbackEntry));
	}

	[DebuggerStepThrough]
	internal static bool EnsureLoaded()
	{
		// LoadNative is tried only once per call. The second query reports whether that attempt
		// succeeded.
		if (!IsNativeLoaded())
		{
			LoadNative();
		}
		return IsNativeLoaded();
	}

	[DebuggerStepThrough]
	internal unsafe static int InitializeNativeBuffer()
	{
		// Returns 1 only when the native side is loaded; otherwise it returns 0 and the table
		// fields keep their values.
		int result = 0;
		if (EnsureLoaded())
		{
			// 128 bytes hold 32 entries of four bytes each. The stored pointer is encoded, and an
			// end equal to the start marks an empty table.
			primaryTable = (delegate*<void>*)EncodePointer(Marshal.AllocHGlobal(128).ToPointer());
			primaryTableEnd = primaryTable;
			primaryTableCapacity = 32u;
			result = 1;
		}
		return result;
	}

	[DebuggerStepThrough]
	internal unsafe static int InitializeNativeBufferAlt()
	{
		// Unlike InitializeNativeBuffer, this always returns 1, even when loading fails and the
		// secondary table is left untouched.
		if (EnsureLoaded())
		{
			secondaryTable = (delegate*<void>*)EncodePointer(Marshal.AllocHGlobal(128).ToPointer());
			secondaryTableEnd = secondaryTable;
			secondaryTableCapacity = 32u;
		}
		return 1;
	}

	[DebuggerStepThrough]
	internal unsafe static ValueType GetHandleValue(HandleValue2 *h)
	{
		// A zero slot gives null. Any other value is rebuilt into a GCHandle and boxed as a
		// ValueType.
		uint handleValue = (uint)(*(int *)(nint)h);
		ValueType result;
		if (handleValue == 0)
		{
			result = null;
		}
		else
		{
			result = (ValueType)GCHandle.FromIntPtr(new IntPtr(handleValue));
		}
		return result;
	}

	[DebuggerStepThrough]
	internal static ModuleHandle GetModuleHandle()
	{
		// Method tokens are resolved against the module that defines ModuleAnchor.
		return typeof(ModuleAnchor).Module.ModuleHandle;
	}

	[DebuggerStepThrough]
	internal unsafe static delegate*<void*> ResolveFunctionPointer ( delegate*<void*> v )
	{
		ModuleHandle moduleHandle = GetModuleHandle();
		// The pointer value is read as a 32-bit metadata token, resolved to a method in this
		// module, and replaced by that method's native entry point.
		RuntimeMethodHandle methodHandle = moduleHandle.ResolveMethodHandle((int)(void*)v);
		IntPtr functionPointer = methodHandle.GetFunctionPointer();
		return (delegate*<void*>)(void *)functionPointer;
	}

	internal unsafe static void RegisterHook()
	{
		// Passes the address of HookEntry to AddHook.
		AddHook((delegate*<void>)(&HookEntry));
	}

	internal unsafe static NativeRefHandle WrapNativeRef(NativeRef2 *h)
	{
		// A null pointer throws before any wrapper is created.
		if (h == null)
		{
			throw new ArgumentNullException();
		}
		return new NativeRefHandle(new IntPtr(h));
	}

	internal unsafe static ComPointer * ResetHandle(ComPointer *h)
	{
		*(int *)(nint)h = 0;
		return h;
	}

	internal unsafe static void ReleaseComHandle(ComPointer *h)
	{
		// Releases only a non-zero pointer and then zeroes the slot, so a second call does
		// nothing.
		int comPointer = *(int *)(nint)h;
		if (comPointer != 0)
		{
			ReleaseInterface((uint)comPointer);
			*(int *)(nint)h = 0;
		}
	}

	internal unsafe static int ReleaseAndGetResult(ComPointer *h)
	{
		// Same as ReleaseComHandle, but returns ReleaseInterface's result; an empty slot gives 0.
		int result = 0;
		int comPointer = *(int *)(nint)h;
		if (comPointer != 0)
		{
			result = ReleaseInterface((uint)comPointer);
			*(int *)(nint)h = 0;
		}
		return result;
	}

	internal unsafe static int InvokeWithArgs(ComPointer *h, char *name, char *text, uint kind)
	{
		if (text == null)
		{
			// A null text raises a fixed HRESULT through RaiseHResult before any native call.
			RaiseHResult(-2147467259);
		}
		// The size passed is twice MeasureString's result plus two, for two-byte characters and a
		// two-byte terminator; for example, 3 gives 8.
		return InvokeNative(*(int *)(nint)h, name, 0u, kind, (byte *)text, (uint)(MeasureString(text) * 2 + 2));
	}

	internal unsafe static char * CopyString(char *target, char *source)
	{
		return CopyStringCore(target, source);
	}

	internal unsafe static int GetStringLength ( char *wstr )
	{
		int result;
		// A null pointer gives 0.
		if (wstr != null)
		{
			char* end = wstr;
			if (*(short *)wstr != 0)
			{
				do
				{
					// Steps one two-byte unit at a time until a zero unit. For "hi" end moves 4
					// bytes, and 4 >> 1 gives 2.
					end = (char*)((nint)end + 2);
				}
				while (*(short *)end != 0);
			}
			result = (int)((nint)end - (nint)wstr >> 1);
		}
		else
		{
			result = 0;
		}
		return result;
	}

	internal unsafe static char * GetBufferPointer(NativeBuffer5 *h)
	{
		// The slot holds a pointer to the character data; the buffer header sits 16 bytes before
		// it.
		return (char*)(*(int *)(nint)h);
	}

	internal unsafe static char * EnsureCapacity(NativeBuffer5 *h, int length)
	{
		// In the header, offset 4 holds a minimum length, offset 8 the capacity and offset 12 the
		// reference count.
		BufferHeader *header = (BufferHeader *)(*(int *)(nint)h - 16);
		// Grows when the buffer is shared (ref count at offset 12 above 1) or the capacity at
		// offset 8 is below length: either term going negative sets the sign bit of the OR.
		if ((1 - *(int *)((nint)header + 12) | *(int *)((nint)header + 8) - length) < 0)
		{
			GrowBuffer(h, length);
		}
		// The slot is read again because GrowBuffer may have replaced the data pointer.
		return (char*)(*(int *)(nint)h);
	}

	internal unsafe static void GrowBuffer(NativeBuffer5 *h, int length)
	{
		BufferHeader *header = (BufferHeader *)(*(int *)(nint)h - 16);
		// The requested length is raised to the header's minimum; for example, a minimum of 10
		// with a request of 6 grows to 10.
		int minimumLength = *(int *)((nint)header + 4);
		if (minimumLength > length)
		{
			length = minimumLength;
		}
		// A shared buffer is cloned at the new length instead of resized in place, so other
		// holders keep their data.
		if (*(int *)((nint)header + 12) > 1)
		{
			CloneBuffer(h, length);
		}
		else
		{
			int capacity = *(int *)((nint)header + 8);
			// A sole owner whose capacity already covers length is left unchanged.
			if (capacity < length)
			{
				int newCapacity = capacity;
				// Capacity doubles up to 1024 and then grows by 1024 at a time; for example 600
				// becomes 1200 and 2000 becomes 3024, raised to length if that is still short.
				if (newCapacity > 1024)
				{
					newCapacity = newCapacity + 1024;
				}
				else
				{
					newCapacity <<= 1;
				}
				if (newCapacity < length)
				{
					newCapacity = length;
				}
				ResizeBuffer(h, newCapacity);
			}
		}
	}

	internal static void ThrowOutOfMemory()
	{
		// Raises a fixed HRESULT through RaiseHResult.
		RaiseHResult(-2147024882);
	}

	internal unsafe static void* GetRawPointer(NativeBlock2 *h)
	{
		return (void*)(*(int *)(nint)h);
	}

	internal unsafe static void ReleaseNativeBlock(NativeBlock2 *h)
	{
		// Frees a non-zero block once and zeroes the slot; an empty slot is a no-op.
		int address = *(int *)(nint)h;
		if (address != 0)
		{
			FreeNativeMemory((uint)address);
			*(int *)(nint)h = 0;
		}
	}

	internal unsafe static NativeObject4 * ResetNativeHandle(NativeObject4 *h)
	{
		*(int *)(nint)h = 0;
		return h;
	}

	internal unsafe static int CreateNativeObject(NativeObject4 *h, char *name, uint access, uint share, uint creation, uint flags, NativeAttributes *attributes, void *template)
	{
		// Attributes are passed before creation and flags, which is the order OpenNative takes
		// them in.
		void* handle = OpenNative(name, access, share, attributes, creation, flags, template);
		// A return of -1 means failure: the slot is left as it was and the last error is returned
		// as an HRESULT. On success the handle is stored and 0 is returned.
		if ((nint)handle != -1)
		{
			*(int *)(nint)h = (int)handle;
			return 0;
		}
		return GetLastHResult();
	}

	internal unsafe static void ReleaseNativeObject(NativeObject4 *h)
	{
		// Closes a non-zero handle once and zeroes the slot.
		int handle = *(int *)(nint)h;
		if (handle != 0)
		{
			CloseNative((uint)handle);
			*(int *)(nint)h = 0;
		}
	}

	internal unsafe static int GetResourceString(CharCode code, char *message)
	{
		// Copies the native message into a managed string and records it under the code, using the
		// LogFileNames type name; returns Record's result.
		return CodedException.Record((int)code, new string(message), typeof(LogFileNames).Name);
	}

	internal unsafe static void InitializeProvider()
	{
		// Stores the table pointer returned by the loader in the shared providerTable.
		IntPtr intPtr = NativeProviderLoader.Load();
		providerTable = (ProviderTable*)((void *)intPtr);
	}

	internal static void ThrowForHResult(int hresult)
	{
		LogFileNames.FileNameKeys key;
		// Codes 0x80060001 to 0x80060017 and 0x80040001 to 0x80040029 map to named keys. Any other
		// code goes to Marshal.ThrowExceptionForHR, which returns without throwing for a
		// non-negative code.
		switch (hresult)
		{
		default:
			Marshal.ThrowExceptionForHR(hresult);
			return;
		case unchecked((int)0x80060001):
			key = LogFileNames.FileNameKeys.Hr80060001;
			break;
		case unchecked((int)0x80060002):
			key = LogFileNames.FileNameKeys.Hr80060002;
			break;
		case unchecked((int)0x80060003):
			key = LogFileNames.FileNameKeys.Hr80060003;
			break;
		case unchecked((int)0x80060004):
			key = LogFileNames.FileNameKeys.Hr80060004;
			break;
		case unchecked((int)0x80060005):
			key = LogFileNames.FileNameKeys.Hr80060005;
			break;
		case unchecked((int)0x80060006):
			key = LogFileNames.FileNameKeys.Hr80060006;
			break;
		case unchecked((int)0x80060007):
			key = LogFileNames.FileNameKeys.Hr80060007;
			break;
		case unchecked((int)0x80060008):
			key = LogFileNames.FileNameKeys.Hr80060008;
			break;
		case unchecked((int)0x80060009):
			key = LogFileNames.FileNameKeys.Hr80060009;
			break;
		case unchecked((int)0x8006000A):
			key = LogFileNames.FileNameKeys.Hr8006000A;
			break;
		case unchecked((int)0x8006000B):
			key = LogFileNames.FileNameKeys.Hr8006000B;
			break;
		case unchecked((int)0x8006000C):
			key = LogFileNames.FileNameKeys.Hr8006000C;
			break;
		case unchecked((int)0x8006000D):
			key = LogFileNames.FileNameKeys.Hr8006000D;
			break;
		case unchecked((int)0x8006000E):
			key = LogFileNames.FileNameKeys.Hr8006000E;
			break;
		case unchecked((int)0x8006000F):
			key = LogFileNames.FileNameKeys.Hr8006000F;
			break;
		case unchecked((int)0x80060010):
			key = LogFileNames.FileNameKeys.Hr80060010;
			break;
		case unchecked((int)0x80060011):
			key = LogFileNames.FileNameKeys.Hr80060011;
			break;
		case unchecked((int)0x80060012):
			key = LogFileNames.FileNameKeys.Hr80060012;
			break;
		case unchecked((int)0x80060013):
			key = LogFileNames.FileNameKeys.Hr80060013;
			break;
		case unchecked((int)0x80060014):
			key = LogFileNames.FileNameKeys.Hr80060014;
			break;
		case unchecked((int)0x80060015):
			key = LogFileNames.FileNameKeys.Hr80060015;
			break;
		case unchecked((int)0x80060016):
			key = LogFileNames.FileNameKeys.Hr80060016;
			break;
		case unchecked((int)0x80060017):
			key = LogFileNames.FileNameKeys.Hr80060017;
			break;
		case unchecked((int)0x80040001):
			key = LogFileNames.FileNameKeys.Hr80040001;
			break;
		case unchecked((int)0x80040002):
			key = LogFileNames.FileNameKeys.Hr80040002;
			break;
		case unchecked((int)0x80040003):
			key = LogFileNames.FileNameKeys.Hr80040003;
			break;
		case unchecked((int)0x80040004):
			key = LogFileNames.FileNameKeys.Hr80040004;
			break;
		case unchecked((int)0x80040005):
			key = LogFileNames.FileNameKeys.Hr80040005;
			break;
		case unchecked((int)0x80040006):
			key = LogFileNames.FileNameKeys.Hr80040006;
			break;
		case unchecked((int)0x80040007):
			key = LogFileNames.FileNameKeys.Hr80040007;
			break;
		case unchecked((int)0x80040008):
			key = LogFileNames.FileNameKeys.Hr80040008;
			break;
		case unchecked((int)0x80040009):
			key = LogFileNames.FileNameKeys.Hr80040009;
			break;
		case unchecked((int)0x8004000A):
			key = LogFileNames.FileNameKeys.Hr8004000A;
			break;
		case unchecked((int)0x8004000B):
			key = LogFileNames.FileNameKeys.Hr8004000B;
			break;
		case unchecked((int)0x8004000C):
			key = LogFileNames.FileNameKeys.Hr8004000C;
			break;
		case unchecked((int)0x8004000D):
			key = LogFileNames.FileNameKeys.Hr8004000D;
			break;
		case unchecked((int)0x8004000E):
			key = LogFileNames.FileNameKeys.Hr8004000E;
			break;
		case unchecked((int)0x8004000F):
			key = LogFileNames.FileNameKeys.Hr8004000F;
			break;
		case unchecked((int)0x80040010):
			key = LogFileNames.FileNameKeys.Hr80040010;
			break;
		case unchecked((int)0x80040011):
			key = LogFileNames.FileNameKeys.Hr80040011;
			break;
		case unchecked((int)0x80040012):
			key = LogFileNames.FileNameKeys.Hr80040012;
			break;
		case unchecked((int)0x80040013):
			key = LogFileNames.FileNameKeys.Hr80040013;
			break;
		case unchecked((int)0x80040014):
			key = LogFileNames.FileNameKeys.Hr80040014;
			break;
		case unchecked((int)0x80040015):
			key = LogFileNames.FileNameKeys.Hr80040015;
			break;
		case unchecked((int)0x80040016):
			key = LogFileNames.FileNameKeys.Hr80040016;
			break;
		case unchecked((int)0x80040017):
			key = LogFileNames.FileNameKeys.Hr80040017;
			break;
		case unchecked((int)0x80040018):
			key = LogFileNames.FileNameKeys.Hr80040018;
			break;
		case unchecked((int)0x80040019):
			key = LogFileNames.FileNameKeys.Hr80040019;
			break;
		case unchecked((int)0x8004001A):
			key = LogFileNames.FileNameKeys.Hr8004001A;
			break;
		case unchecked((int)0x8004001B):
			key = LogFileNames.FileNameKeys.Hr8004001B;
			break;
		case unchecked((int)0x8004001C):
			key = LogFileNames.FileNameKeys.Hr8004001C;
			break;
		case unchecked((int)0x8004001D):
			key = LogFileNames.FileNameKeys.Hr8004001D;
			break;
		case unchecked((int)0x8004001E):
			key = LogFileNames.FileNameKeys.Hr8004001E;
			break;
		case unchecked((int)0x8004001F):
			key = LogFileNames.FileNameKeys.Hr8004001F;
			break;
		case unchecked((int)0x80040020):
			key = LogFileNames.FileNameKeys.Hr80040020;
			break;
		case unchecked((int)0x80040021):
			key = LogFileNames.FileNameKeys.Hr80040021;
			break;
		case unchecked((int)0x80040022):
			key = LogFileNames.FileNameKeys.Hr80040022;
			break;
		case unchecked((int)0x80040023):
			key = LogFileNames.FileNameKeys.Hr80040023;
			break;
		case unchecked((int)0x80040024):
			key = LogFileNames.FileNameKeys.Hr80040024;
			break;
		case unchecked((int)0x80040025):
			key = LogFileNames.FileNameKeys.Hr80040025;
			break;
		case unchecked((int)0x80040026):
			key = LogFileNames.FileNameKeys.Hr80040026;
			break;
		case unchecked((int)0x80040027):
			key = LogFileNames.FileNameKeys.Hr80040027;
			break;
		case unchecked((int)0x80040028):
			key = LogFileNames.FileNameKeys.Hr80040028;
			break;
		case unchecked((int)0x80040029):
			key = LogFileNames.FileNameKeys.Hr80040029;
			break;
		}
		// The exception carries the name looked up for the key and the original code as an
		// unsigned value.
		throw new HResultException(LogFileNames.GetName(key), (uint)hresult);
	}

	internal unsafe static Int64Triple ReadTriple ( NativeTriple *h )
	{
		Int64Triple result = default(Int64Triple);
		// A null pointer throws before any read.
		if (h == null)
		{
			throw new ArgumentNullException();
		}
		// Reads three consecutive 64-bit values at offsets 0, 8 and 16.
		result.First = *(long *)(nint)h;
		result.Second = *(long *)((nint)h + 8);
		result.Third = *(long *)((nint)h + 16);
		return result;
	}

	internal static bool IsFirstGroup(ImageQuality quality)
	{
		bool result = false;
		// Subtracting 1 maps values 1 to 4 onto cases 0 to 3. Value 0 becomes -1, and values from
		// 5 up fall outside the cases, so both give false.
		switch ((int)quality - 1)
		{
		case 0:
		case 1:
		case 2:
		case 3:
			result = true;
			break;
		}
		return result;
	}

	internal static bool IsSecondGroup(ImageQuality quality)
	{
		bool result = false;
		// Values 5 to 9 give true; anything else gives false.
		switch ((int)quality - 5)
		{
		case 0:
		case 1:
		case 2:
		case 3:
		case 4:
			result = true;
			break;
		}
		return result;
	}

	internal unsafe static Guid ReadGuidValue(NativeBuffer3 *h)
	{
		// Builds the Guid from 16 bytes: a 4-byte field, two 2-byte fields, then eight single
		// bytes. The multi-byte fields are read in native byte order.
		return new Guid(*(uint *)(nint)h, *(ushort *)((nint)h + 4), *(ushort *)((nint)h + 6), *(byte *)((nint)h + 8), *(byte *)((nint)h + 9), *(byte *)((nint)h + 10), *(byte *)((nint)h + 11), *(byte *)((nint)h + 12), *(byte *)((nint)h + 13), *(byte *)((nint)h + 14), *(byte *)((nint)h + 15));
	}

	internal unsafe static DescriptorInfo ReadDescriptor ( NativeDescriptor *h )
	{
		DescriptorInfo result = default(DescriptorInfo);
		if (h == null)
		{
			throw new ArgumentNullException();
		}
		// The Guid fills bytes 0 to 15, and three 32-bit fields follow at offsets 16, 20 and 24.
		result.Id = ReadGuidValue((NativeBuffer3 *)h);
		result.Kind = (DescriptorKind)(*(int *)((nint)h + 16));
		result.Flags = (DescriptorFlags)(*(int *)((nint)h + 20));
		result.Mode = (DescriptorMode)(*(int *)((nint)h + 24));
		return result;
	}

	internal unsafe static Guid ReadGuid(NativeBuffer3 *h)
	{
		// Reads the same layout as ReadGuidValue.
		return new Guid(*(uint *)(nint)h, *(ushort *)((nint)h + 4), *(ushort *)((nint)h + 6), *(byte *)((nint)h + 8), *(byte *)((nint)h + 9), *(byte *)((nint)h + 10), *(byte *)((nint)h + 11), *(byte *)((nint)h + 12), *(byte *)((nint)h + 13), *(byte *)((nint)h + 14), *(byte *)((nint)h + 15));
	}

	internal unsafe static int GetTypeResourceString(DeviceRequest request, char *message)
	{
		// Same as GetResourceString, but records under the DeviceRequestTexts type name.
		return CodedException.Record((int)request, new string(message), typeof(DeviceRequestTexts).Name);
	}

	internal unsafe static int PostEvent(NativeEventSink *h, int left, int top, int right, int bottom, int channel)
	{
		int result;
		try
		{
			RectBounds bounds = new RectBounds(left, top, right, bottom);
			// The sink keeps its registry's GCHandle slot at byte offset 44. Both times are passed
			// as zero here.
			GetTargetObject((HandleSlot *)((nint)h + 44)).RaiseDataReceived(new RegionChangedEventArgs(bounds, (ChannelInfo)channel, 0L, 0L));
		}
		catch (Exception ex)
		{
			// Every exception becomes an HRESULT, so none reaches the native caller; success
			// returns 0.
			result = ExternalFault.ToHResult(ex);
			return result;
		}
		result = 0;
		return result;
	}

	internal unsafe static int PostEventWithTimes(NativeEventSink *h, int left, int top, int right, int bottom, int channel, long startTime, long endTime)
	{
		int result;
		try
		{
			RectBounds bounds = new RectBounds(left, top, right, bottom);
			// Same as PostEvent, but forwards the caller's start and end times.
			GetTargetObject((HandleSlot *)((nint)h + 44)).RaiseDataReceived(new RegionChangedEventArgs(bounds, (ChannelInfo)channel, startTime, endTime));
		}
		catch (Exception ex)
		{
			result = ExternalFault.ToHResult(ex);
			return result;
		}
		result = 0;
		return result;
	}

	internal unsafe static int PostMessage(NativeEventSink *h, char *message)
	{
		int result;
		try
		{
			// Copies the native message into a managed string before raising the error event;
			// exceptions are converted as in PostEvent.
			GetTargetObject((HandleSlot *)((nint)h + 44)).RaiseErrorRaised(new MessageEventArgs(new string(message)));
		}
		catch (Exception ex)
		{
			result = ExternalFault.ToHResult(ex);
			return result;
		}
		result = 0;
		return result;
	}

	internal unsafe static int PostValue(NativeValueSink* h, int payload)
	{
		int result;
		try
		{
			// The payload integer is cast to EventPayload; exceptions are converted as in
			// PostEvent.
			GetTargetObject((HandleSlot*)((nint)h + 44)).RaiseStateChanged(new ItemEventArgs((EventPayload)payload));
		}
		catch (Exception ex)
		{
			result = ExternalFault.ToHResult(ex);
			return result;
		}
		result = 0;
		return result;
	}

	internal unsafe static ObservableResource.EventRegistry GetTargetObject(HandleSlot *h)
	{
		IntPtr intPtr = (nint)(*(int *)(nint)h);
		GCHandle gCHandle = (GCHandle)intPtr;
		// A target of another type throws InvalidCastException, and a null target gives null.
		return (ObservableResource.EventRegistry)gCHandle.Target;
	}

	[DebuggerStepThrough]
	internal unsafe static void ReleaseHandle(HandleRef *h)
	{
		IntPtr intPtr = (nint)(*(int *)(nint)h);
		GCHandle gCHandle = (GCHandle)intPtr;
		// Frees the handle and zeroes the slot.
		gCHandle.Free();
		*(int *)(nint)h = 0;
	}

	internal unsafe static void SetTargetObject(HandleSlot *h, ObservableResource.EventRegistry registry)
	{
		IntPtr intPtr = (nint)(*(int *)(nint)h);
		GCHandle gCHandle = (GCHandle)intPtr;
		// Storing the same object again does nothing. Otherwise a disposable old target is
		// disposed before the new one is stored, and passing null disposes the old target and
		// leaves the slot empty of a target. The handle itself is kept.
		if (gCHandle.Target != (object)registry)
		{
			IntPtr intPtr2 = (nint)(*(int *)(nint)h);
			GCHandle gCHandle2 = (GCHandle)intPtr2;
			if (gCHandle2.Target != null)
			{
				IntPtr intPtr3 = (nint)(*(int *)(nint)h);
				GCHandle gCHandle3 = (GCHandle)intPtr3;
				if (gCHandle3.Target is IDisposable disposable)
				{
					disposable.Dispose();
				}
			}
			IntPtr intPtr4 = (nint)(*(int *)(nint)h);
			GCHandle gCHandle4 = (GCHandle)intPtr4;
			gCHandle4.Target = registry;
		}
	}

	internal unsafe static sbyte * GetNameBuffer(NameBuffer *h)
	{
		int dataAddress = *(int *)(nint)h;
		NameBuffer.Data* data;
		sbyte* result;
		// A zero slot gives null.
		if (dataAddress != 0)
		{
			data = (NameBuffer.Data*)dataAddress;
			// The narrow copy at offset 4 is made on first request from the text at offset 0 and
			// cached for later calls.
			if (*(int *)((nint)data + 4) == 0)
			{
				*(int *)((nint)data + 4) = CreateNarrowCopy(*(int *)data);
			}
			result = (sbyte*)(*(int *)((nint)data + 4));
		}
		else
		{
			result = null;
		}
		return result;
	}

	internal unsafe static uint ReleaseNameData(NameBuffer.Data *h)
	{
		// The reference count sits at offset 8. Only when it reaches zero are the text, the narrow
		// copy and then the block itself freed; the remaining count is returned either way.
		int remaining = DecrementRef((int *)((nint)h + 8));
		uint result;
		if (remaining == 0 && h != null)
		{
			int text = *(int *)(nint)h;
			if (text != 0)
			{
				FreeSysString((uint)text);
			}
			int narrowCopy = *(int *)((nint)h + 4);
			if (narrowCopy != 0)
			{
				FreeArray((uint)narrowCopy);
			}
			FreeMemory((void *)h);
		}
		result = (uint)remaining;
		return result;
	}

	internal unsafe static ComBinding * InitializeWith(ComBinding *h, ComBindingCore *source)
	{
		// The core is constructed before the copy from source; a negative HRESULT from the
		// assignment is raised through RaiseFailure.
		ConstructCore((ComBindingCore *)h);
		int hresult = AssignCore((ComBindingCore *)h, source);
		if (hresult < 0)
		{
			RaiseFailure(hresult);
		}
		return h;
	}

	internal unsafe static void DisposeBinding(ComBinding *h)
	{
		// Destroys the core that InitializeWith constructed.
		DestroyCore((ComBindingCore *)h);
	}

	internal unsafe static CallbackHolder GetTarget(TargetSlot* h)
	{
		IntPtr intPtr = (nint)(*(int *)(nint)h);
		GCHandle gCHandle = (GCHandle)intPtr;
		// The cast throws if the target is not a CallbackHolder.
		return (CallbackHolder)gCHandle.Target;
	}

	internal unsafe static HandlerHolder GetWrapped(WrappedSlot* h)
	{
		IntPtr intPtr = (nint)(*(int *)(nint)h);
		GCHandle gCHandle = (GCHandle)intPtr;
		// The cast throws if the target is not a HandlerHolder.
		return (HandlerHolder)gCHandle.Target;
	}

	internal unsafe static RefSlotA * ReleaseRef(RefSlotA *h)
	{
		// Both overloads treat the slot as NativeRef2, call PrepareNativeRef and return h.
		PrepareNativeRef((NativeRef2 *)h);
		return h;
	}

	internal unsafe static RefSlotB * ReleaseRef(RefSlotB *h)
	{
		PrepareNativeRef((NativeRef2 *)h);
		return h;
	}

	[DebuggerStepThrough]
	internal unsafe static void FreeHandleSlot(GCHandleSlot* h)
	{
		// Frees the handle and zeroes the slot; the overload below does the same for the other
		// slot type.
		IntPtr intPtr = (nint)(*(int *)(nint)h);
		GCHandle gCHandle = (GCHandle)intPtr;
		gCHandle.Free();
		*(int *)(nint)h = 0;
	}

	[DebuggerStepThrough]
	internal unsafe static void FreeHandleSlot(GCHandleSlot2* h)
	{
		IntPtr intPtr = (nint)(*(int *)(nint)h);
		GCHandle gCHandle = (GCHandle)intPtr;
		gCHandle.Free();
		*(int *)(nint)h = 0;
	}

	internal unsafe static void SetTarget(TargetSlot* h, CallbackHolder holder)
	{
		IntPtr intPtr = (nint)(*(int *)(nint)h);
		GCHandle gCHandle = (GCHandle)intPtr;
		// Follows the same replace-and-dispose rule as SetTargetObject.
		if (gCHandle.Target != (object)holder)
		{
			IntPtr intPtr2 = (nint)(*(int *)(nint)h);
			GCHandle gCHandle2 = (GCHandle)intPtr2;
			if (gCHandle2.Target != null)
			{
				IntPtr intPtr3 = (nint)(*(int *)(nint)h);
				GCHandle gCHandle3 = (GCHandle)intPtr3;
				if (gCHandle3.Target is IDisposable disposable)
				{
					disposable.Dispose();
				}
			}
			IntPtr intPtr4 = (nint)(*(int *)(nint)h);
			GCHandle gCHandle4 = (GCHandle)intPtr4;
			gCHandle4.Target = holder;
		}
	}

	internal unsafe static void SetWrapped(WrappedSlot* h, HandlerHolder holder)
	{
		IntPtr intPtr = (nint)(*(int *)(nint)h);
		GCHandle gCHandle = (GCHandle)intPtr;
		// Follows the same replace-and-dispose rule as SetTargetObject, for HandlerHolder.
		if (gCHandle.Target != (object)holder)
		{
			IntPtr intPtr2 = (nint)(*(int *)(nint)h);
			GCHandle gCHandle2 = (GCHandle)intPtr2;
			if (gCHandle2.Target != null)
			{
				IntPtr intPtr3 = (nint)(*(int *)(nint)h);
				GCHandle gCHandle3 = (GCHandle)intPtr3;
				if (gCHandle3.Target is IDisposable disposable)
				{
					disposable.Dispose();
				}
			}
			IntPtr intPtr4 = (nint)(*(int *)(nint)h);
			GCHandle gCHandle4 = (GCHandle)intPtr4;
			gCHandle4.Target = holder;
		}
	}
}
