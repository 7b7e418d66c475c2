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
		// True when no entry reason was recorded, when an init reason was recorded, or when the
		// entry reason is something other than 0 or 1.
		return nativeEntryReason == uint.MaxValue || nativeInitReason != uint.MaxValue || (nativeEntryReason != 1u && nativeEntryReason != 0u);
	}

	internal unsafe static int KeepAliveNoOp ( void * h )
	{
		GC.KeepAlive(int.MaxValue);
		return 0;
	}

	internal static bool ShouldShutdown()
	{
		// Shutdown is needed when domain state is still unhandled, or when process state is
		// unhandled and initialization never started.
		return HasDomainState() && !domainStateHandled || HasProcessState() && !processStateHandled && initState == InitState.NotStarted;
	}

	internal static void ResetCounter()
	{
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
		// The handle message is set before each stage, so a load failure reports the stage that
		// was running.
		SetHandleTarget((NativeHandle *)h, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		InitializeDefaultDomainCore();
	}

	[DebuggerStepThrough]
	internal unsafe static void RegisterUnloadEvents ( NativeModule *h )
	{
		SetHandleTarget((NativeHandle *)h, "The C++ module failed to load during registration for the unload events.\n");
		AddDomainUnloadHandler(new EventHandler(OnDomainUnload));
	}

	internal static void ReleaseResources()
	{
		RunTerminators();
	}

	internal unsafe static int Teardown(void* h)
	{
		RunDomainTerminators();

		// Domain and process flags are cleared after the terminators, so a later load starts from
		// a clean state.
		domainStateHandled = false;
		// Process state is cleared and initState rewound only when it was active, so a second
		// teardown does not touch it.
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
	internal unsafe static void OnDomainUnload ( object h, EventArgs I_1 )
	{
		// Exchange on exitInProgress lets only the first unload event run teardown; later events
		// see 1 and return.
		if (initializationCount != 0 && Interlocked.Exchange(ref exitInProgress, 1) == 0)
		{
			// Decrement before running terminators, so only the caller that drops the count to
			// zero shuts the default domain down.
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
			bool @bool = Interlocked.Decrement(ref moduleRefCount) == 0;
			ReleaseResources();
			if (@bool)
			{
				ShutdownDefaultDomain();
			}
		}
		catch (Exception exception)
		{
			// A failure during cleanup is reported with the original load exception nested inside
			// it.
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
		bool flag = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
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
				flag = true;
			}
			InitializeModuleCore(h);
		}
		catch (Exception ex)
		{
			// OnLoadFailed runs only if the reference was taken, so a failure in SetHandleTarget
			// does not decrement a count that was never raised.
			if (flag)
			{
				OnLoadFailed(h, ex);
			}
			// The message read here is the last one stored by SetHandleTarget, so it names the
			// stage that failed.
			ThrowModuleLoadException(GetHandleTarget((NativeHandle *)h), ex);
		}
		catch
		{
			if (flag)
			{
				OnLoadFailed(h, null);
			}
			ThrowModuleLoadException(GetHandleTarget((NativeHandle *)h), null);
		}
	}

	internal unsafe static NativeModule * CreateHandle(NativeModule *h)
	{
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
		// The handle starts with a null target; SetHandleTarget later stores the message string in
		// it.
		*(int *)(nint)h = (int)((IntPtr)GCHandle.Alloc(null)).ToPointer();
		return h;
	}

	[DebuggerStepThrough]
	internal unsafe static void FreeHandleRef(NativeHandle *h)
	{
		IntPtr intPtr = (nint)(*(int *)(nint)h);
		GCHandle gCHandle = (GCHandle)intPtr;
		gCHandle.Free();
		*(int *)(nint)h = 0;
	}

	[DebuggerStepThrough]
	internal unsafe static NativeHandle * SetHandleTarget(NativeHandle *h, string str)
	{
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
		AddCallback((delegate*<void>)(&CallbackEntry));
	}

	[DebuggerStepThrough]
	internal static bool EnsureLoaded()
	{
		if (!IsNativeLoaded())
		{
			LoadNative();
		}
		return IsNativeLoaded();
	}

	[DebuggerStepThrough]
	internal unsafe static int InitializeNativeBuffer()
	{
		int result = 0;
		if (EnsureLoaded())
		{
			// 128 bytes hold 32 four-byte entries; the table is stored encoded and starts empty,
			// with end equal to start.
			primaryTable = (delegate*<void>*)EncodePointer(Marshal.AllocHGlobal(128).ToPointer());
			primaryTableEnd = primaryTable;
			primaryTableCapacity = 32u;
			// Returns 1 only when the native side loaded; the other variant returns 1 either way.
			result = 1;
		}
		return result;
	}

	[DebuggerStepThrough]
	internal unsafe static int InitializeNativeBufferAlt()
	{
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
		uint num = (uint)(*(int *)(nint)h);
		ValueType result;
		// A zero slot maps to null rather than going through GCHandle.FromIntPtr, which fails on
		// zero.
		if (num == 0)
		{
			result = null;
		}
		else
		{
			result = (ValueType)GCHandle.FromIntPtr(new IntPtr(num));
		}
		return result;
	}

	[DebuggerStepThrough]
	internal static ModuleHandle GetModuleHandle()
	{
		return typeof(ModuleAnchor).Module.ModuleHandle;
	}

	[DebuggerStepThrough]
	internal unsafe static delegate*<void*> ResolveFunctionPointer ( delegate*<void*> v )
	{
		ModuleHandle moduleHandle = GetModuleHandle();
		// The pointer value is used as a metadata token within this module, not as an address.
		RuntimeMethodHandle methodHandle = moduleHandle.ResolveMethodHandle((int)(void*)v);
		IntPtr functionPointer = methodHandle.GetFunctionPointer();
		return (delegate*<void*>)(void *)functionPointer;
	}

	internal unsafe static void RegisterHook()
	{
		AddHook((delegate*<void>)(&HookEntry));
	}

	internal unsafe static NativeRefHandle WrapNativeRef(NativeRef2 *h)
	{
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
		int num = *(int *)(nint)h;
		// Zero means nothing is held, so releasing twice is harmless; the slot is cleared after
		// release.
		if (num != 0)
		{
			ReleaseInterface((uint)num);
			*(int *)(nint)h = 0;
		}
	}

	internal unsafe static int ReleaseAndGetResult(ComPointer *h)
	{
		int result = 0;
		int num = *(int *)(nint)h;
		if (num != 0)
		{
			// Returns what the interface release returned, or 0 when the slot was already empty.
			result = ReleaseInterface((uint)num);
			*(int *)(nint)h = 0;
		}
		return result;
	}

	internal unsafe static int InvokeWithArgs(ComPointer *h, char *char1, char *char2, uint uint1)
	{
		// A null second string raises the generic failure code before its length is measured.
		if (char2 == null)
		{
			RaiseHResult(-2147467259);
		}
		// The byte count includes the terminator: two bytes per char plus two, for example a
		// 5-char string gives 12.
		return InvokeNative(*(int *)(nint)h, char1, 0u, uint1, (byte *)char2, (uint)(MeasureString(char2) * 2 + 2));
	}

	internal unsafe static char * CopyString(char *char1, char *char2)
	{
		return CopyStringCore(char1, char2);
	}

	internal unsafe static int GetStringLength ( char *wstr )
	{
		int result;
		if (wstr != null)
		{
			char* ptr = wstr;
			// Steps two bytes at a time until a zero char; the byte distance shifted right by one
			// is the char count, and null gives 0.
			if (*(short *)wstr != 0)
			{
				do
				{
					ptr = (char*)((nint)ptr + 2);
				}
				while (*(short *)ptr != 0);
			}
			result = (int)((nint)ptr - (nint)wstr >> 1);
		}
		else
		{
			result = 0;
		}
		return result;
	}

	internal unsafe static char * GetBufferPointer(NativeBuffer5 *h)
	{
		return (char*)(*(int *)(nint)h);
	}

	internal unsafe static char * EnsureCapacity(NativeBuffer5 *h, int i)
	{
		BufferHeader *ptr = (BufferHeader *)(*(int *)(nint)h - 16);
		// Grows when the buffer is shared (ref count at offset 12 above 1) or the capacity at
		// offset 8 is below length: either term going negative sets the sign bit of the OR.
		if ((1 - *(int *)((nint)ptr + 12) | *(int *)((nint)ptr + 8) - i) < 0)
		{
			GrowBuffer(h, i);
		}
		return (char*)(*(int *)(nint)h);
	}

	internal unsafe static void GrowBuffer(NativeBuffer5 *h, int i)
	{
		// The header sits 16 bytes before the character pointer; offset 4 holds a minimum length,
		// offset 8 the capacity and offset 12 the reference count.
		BufferHeader *ptr = (BufferHeader *)(*(int *)(nint)h - 16);
		int num = *(int *)((nint)ptr + 4);
		// The requested size never drops below the minimum length stored in the header.
		if (num > i)
		{
			i = num;
		}
		// A shared buffer is cloned rather than resized, so other holders keep their contents.
		if (*(int *)((nint)ptr + 12) > 1)
		{
			CloneBuffer(h, i);
		}
		else
		{
			int num2 = *(int *)((nint)ptr + 8);
			if (num2 < i)
			{
				int num3 = num2;
				// Capacity doubles up to 1024 and then grows by 1024 at a time; for example 600
				// becomes 1200 and 2000 becomes 3024, raised to length if that is still short.
				if (num3 > 1024)
				{
					num3 = num3 + 1024;
				}
				else
				{
					num3 <<= 1;
				}
				if (num3 < i)
				{
					num3 = i;
				}
				ResizeBuffer(h, num3);
			}
		}
	}

	internal static void ThrowOutOfMemory()
	{
		RaiseHResult(-2147024882);
	}

	internal unsafe static void* GetRawPointer(NativeBlock2 *h)
	{
		return (void*)(*(int *)(nint)h);
	}

	internal unsafe static void ReleaseNativeBlock(NativeBlock2 *h)
	{
		int num = *(int *)(nint)h;
		if (num != 0)
		{
			FreeNativeMemory((uint)num);
			*(int *)(nint)h = 0;
		}
	}

	internal unsafe static NativeObject4 * ResetNativeHandle(NativeObject4 *h)
	{
		*(int *)(nint)h = 0;
		return h;
	}

	internal unsafe static int CreateNativeObject(NativeObject4 *h, char *char1, uint uint1, uint uint2, uint uint3, uint uint4, NativeAttributes *h1, void *void1)
	{
		void* intPtr = OpenNative(char1, uint1, uint2, h1, uint3, uint4, void1);
		// -1 is the failed-open value; only a real handle is stored, and failure returns the last
		// error as an HRESULT.
		if ((nint)intPtr != -1)
		{
			*(int *)(nint)h = (int)intPtr;
			return 0;
		}
		return GetLastHResult();
	}

	internal unsafe static void ReleaseNativeObject(NativeObject4 *h)
	{
		int num = *(int *)(nint)h;
		if (num != 0)
		{
			CloseNative((uint)num);
			*(int *)(nint)h = 0;
		}
	}

	internal unsafe static int GetResourceString(CharCode h, char *char1)
	{
		return CodedException.Record((int)h, new string(char1), typeof(LogFileNames).Name);
	}

	internal unsafe static void InitializeProvider()
	{
		IntPtr intPtr = NativeProviderLoader.Load();
		providerTable = (ProviderTable*)((void *)intPtr);
	}

	internal static void ThrowForHResult(int i)
	{
		LogFileNames.FileNameKeys com;
		switch (i)
		{
		default:
			Marshal.ThrowExceptionForHR(i);
			return;
		case unchecked((int)0x80060001):
			com = LogFileNames.FileNameKeys.Hr80060001;
			break;
		case unchecked((int)0x80060002):
			com = LogFileNames.FileNameKeys.Hr80060002;
			break;
		case unchecked((int)0x80060003):
			com = LogFileNames.FileNameKeys.Hr80060003;
			break;
		case unchecked((int)0x80060004):
			com = LogFileNames.FileNameKeys.Hr80060004;
			break;
		case unchecked((int)0x80060005):
			com = LogFileNames.FileNameKeys.Hr80060005;
			break;
		case unchecked((int)0x80060006):
			com = LogFileNames.FileNameKeys.Hr80060006;
			break;
		case unchecked((int)0x80060007):
			com = LogFileNames.FileNameKeys.Hr80060007;
			break;
		case unchecked((int)0x80060008):
			com = LogFileNames.FileNameKeys.Hr80060008;
			break;
		case unchecked((int)0x80060009):
			com = LogFileNames.FileNameKeys.Hr80060009;
			break;
		case unchecked((int)0x8006000A):
			com = LogFileNames.FileNameKeys.Hr8006000A;
			break;
		case unchecked((int)0x8006000B):
			com = LogFileNames.FileNameKeys.Hr8006000B;
			break;
		case unchecked((int)0x8006000C):
			com = LogFileNames.FileNameKeys.Hr8006000C;
			break;
		case unchecked((int)0x8006000D):
			com = LogFileNames.FileNameKeys.Hr8006000D;
			break;
		case unchecked((int)0x8006000E):
			com = LogFileNames.FileNameKeys.Hr8006000E;
			break;
		case unchecked((int)0x8006000F):
			com = LogFileNames.FileNameKeys.Hr8006000F;
			break;
		case unchecked((int)0x80060010):
			com = LogFileNames.FileNameKeys.Hr80060010;
			break;
		case unchecked((int)0x80060011):
			com = LogFileNames.FileNameKeys.Hr80060011;
			break;
		case unchecked((int)0x80060012):
			com = LogFileNames.FileNameKeys.Hr80060012;
			break;
		case unchecked((int)0x80060013):
			com = LogFileNames.FileNameKeys.Hr80060013;
			break;
		case unchecked((int)0x80060014):
			com = LogFileNames.FileNameKeys.Hr80060014;
			break;
		case unchecked((int)0x80060015):
			com = LogFileNames.FileNameKeys.Hr80060015;
			break;
		case unchecked((int)0x80060016):
			com = LogFileNames.FileNameKeys.Hr80060016;
			break;
		case unchecked((int)0x80060017):
			com = LogFileNames.FileNameKeys.Hr80060017;
			break;
		case unchecked((int)0x80040001):
			com = LogFileNames.FileNameKeys.Hr80040001;
			break;
		case unchecked((int)0x80040002):
			com = LogFileNames.FileNameKeys.Hr80040002;
			break;
		case unchecked((int)0x80040003):
			com = LogFileNames.FileNameKeys.Hr80040003;
			break;
		case unchecked((int)0x80040004):
			com = LogFileNames.FileNameKeys.Hr80040004;
			break;
		case unchecked((int)0x80040005):
			com = LogFileNames.FileNameKeys.Hr80040005;
			break;
		case unchecked((int)0x80040006):
			com = LogFileNames.FileNameKeys.Hr80040006;
			break;
		case unchecked((int)0x80040007):
			com = LogFileNames.FileNameKeys.Hr80040007;
			break;
		case unchecked((int)0x80040008):
			com = LogFileNames.FileNameKeys.Hr80040008;
			break;
		case unchecked((int)0x80040009):
			com = LogFileNames.FileNameKeys.Hr80040009;
			break;
		case unchecked((int)0x8004000A):
			com = LogFileNames.FileNameKeys.Hr8004000A;
			break;
		case unchecked((int)0x8004000B):
			com = LogFileNames.FileNameKeys.Hr8004000B;
			break;
		case unchecked((int)0x8004000C):
			com = LogFileNames.FileNameKeys.Hr8004000C;
			break;
		case unchecked((int)0x8004000D):
			com = LogFileNames.FileNameKeys.Hr8004000D;
			break;
		case unchecked((int)0x8004000E):
			com = LogFileNames.FileNameKeys.Hr8004000E;
			break;
		case unchecked((int)0x8004000F):
			com = LogFileNames.FileNameKeys.Hr8004000F;
			break;
		case unchecked((int)0x80040010):
			com = LogFileNames.FileNameKeys.Hr80040010;
			break;
		case unchecked((int)0x80040011):
			com = LogFileNames.FileNameKeys.Hr80040011;
			break;
		case unchecked((int)0x80040012):
			com = LogFileNames.FileNameKeys.Hr80040012;
			break;
		case unchecked((int)0x80040013):
			com = LogFileNames.FileNameKeys.Hr80040013;
			break;
		case unchecked((int)0x80040014):
			com = LogFileNames.FileNameKeys.Hr80040014;
			break;
		case unchecked((int)0x80040015):
			com = LogFileNames.FileNameKeys.Hr80040015;
			break;
		case unchecked((int)0x80040016):
			com = LogFileNames.FileNameKeys.Hr80040016;
			break;
		case unchecked((int)0x80040017):
			com = LogFileNames.FileNameKeys.Hr80040017;
			break;
		case unchecked((int)0x80040018):
			com = LogFileNames.FileNameKeys.Hr80040018;
			break;
		case unchecked((int)0x80040019):
			com = LogFileNames.FileNameKeys.Hr80040019;
			break;
		case unchecked((int)0x8004001A):
			com = LogFileNames.FileNameKeys.Hr8004001A;
			break;
		case unchecked((int)0x8004001B):
			com = LogFileNames.FileNameKeys.Hr8004001B;
			break;
		case unchecked((int)0x8004001C):
			com = LogFileNames.FileNameKeys.Hr8004001C;
			break;
		case unchecked((int)0x8004001D):
			com = LogFileNames.FileNameKeys.Hr8004001D;
			break;
		case unchecked((int)0x8004001E):
			com = LogFileNames.FileNameKeys.Hr8004001E;
			break;
		case unchecked((int)0x8004001F):
			com = LogFileNames.FileNameKeys.Hr8004001F;
			break;
		case unchecked((int)0x80040020):
			com = LogFileNames.FileNameKeys.Hr80040020;
			break;
		case unchecked((int)0x80040021):
			com = LogFileNames.FileNameKeys.Hr80040021;
			break;
		case unchecked((int)0x80040022):
			com = LogFileNames.FileNameKeys.Hr80040022;
			break;
		case unchecked((int)0x80040023):
			com = LogFileNames.FileNameKeys.Hr80040023;
			break;
		case unchecked((int)0x80040024):
			com = LogFileNames.FileNameKeys.Hr80040024;
			break;
		case unchecked((int)0x80040025):
			com = LogFileNames.FileNameKeys.Hr80040025;
			break;
		case unchecked((int)0x80040026):
			com = LogFileNames.FileNameKeys.Hr80040026;
			break;
		case unchecked((int)0x80040027):
			com = LogFileNames.FileNameKeys.Hr80040027;
			break;
		case unchecked((int)0x80040028):
			com = LogFileNames.FileNameKeys.Hr80040028;
			break;
		case unchecked((int)0x80040029):
			com = LogFileNames.FileNameKeys.Hr80040029;
			break;
		}
		// The original code travels with the exception as an unsigned value.
		throw new HResultException(LogFileNames.GetName(com), (uint)i);
	}

	internal unsafe static Int64Triple ReadTriple ( NativeTriple *h )
	{
		Int64Triple result = default(Int64Triple);
		if (h == null)
		{
			throw new ArgumentNullException();
		}
		// Three consecutive 64-bit fields at offsets 0, 8 and 16.
		result.First = *(long *)(nint)h;
		result.Second = *(long *)((nint)h + 8);
		result.Third = *(long *)((nint)h + 16);
		return result;
	}

	internal static bool IsFirstGroup(ImageQuality quality)
	{
		bool result = false;
		// Values 1 to 4 form the first group; 0 and anything above 4 do not.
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
		// Values 5 to 9 form the second group.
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
		// Reads the 16-byte layout in order: a 32-bit field, two 16-bit fields, then eight single
		// bytes.
		return new Guid(*(uint *)(nint)h, *(ushort *)((nint)h + 4), *(ushort *)((nint)h + 6), *(byte *)((nint)h + 8), *(byte *)((nint)h + 9), *(byte *)((nint)h + 10), *(byte *)((nint)h + 11), *(byte *)((nint)h + 12), *(byte *)((nint)h + 13), *(byte *)((nint)h + 14), *(byte *)((nint)h + 15));
	}

	internal unsafe static DescriptorInfo ReadDescriptor ( NativeDescriptor *h )
	{
		DescriptorInfo result = default(DescriptorInfo);
		if (h == null)
		{
			throw new ArgumentNullException();
		}
		// The GUID fills the first 16 bytes; the kind, flags and mode follow at 16, 20 and 24.
		result.Id = ReadGuidValue((NativeBuffer3 *)h);
		result.Kind = (DescriptorKind)(*(int *)((nint)h + 16));
		result.Flags = (DescriptorFlags)(*(int *)((nint)h + 20));
		result.Mode = (DescriptorMode)(*(int *)((nint)h + 24));
		return result;
	}

	internal unsafe static Guid ReadGuid(NativeBuffer3 *h)
	{
		return new Guid(*(uint *)(nint)h, *(ushort *)((nint)h + 4), *(ushort *)((nint)h + 6), *(byte *)((nint)h + 8), *(byte *)((nint)h + 9), *(byte *)((nint)h + 10), *(byte *)((nint)h + 11), *(byte *)((nint)h + 12), *(byte *)((nint)h + 13), *(byte *)((nint)h + 14), *(byte *)((nint)h + 15));
	}

	internal unsafe static int GetTypeResourceString(DeviceRequest h, char *char1)
	{
		return CodedException.Record((int)h, new string(char1), typeof(DeviceRequestTexts).Name);
	}

	internal unsafe static int PostEvent(NativeEventSink *h, int i1, int i2, int i3, int i4, int i5)
	{
		int result;
		try
		{
			RectBounds bounds = new RectBounds(i1, i2, i3, i4);
			// The listener is found through a GCHandle stored 44 bytes into the native sink; this
			// overload passes 0 for both times.
			GetTargetObject((HandleSlot *)((nint)h + 44)).RaiseDataReceived(new RegionChangedEventArgs(bounds, (ChannelInfo)i5, 0L, 0L));
		}
		catch (Exception ex)
		{
			result = ExternalFault.ToHResult(ex);
			return result;
		}
		result = 0;
		return result;
	}

	internal unsafe static int PostEventWithTimes(NativeEventSink *h, int i1, int i2, int i3, int i4, int i5, long l1, long l2)
	{
		int result;
		try
		{
			RectBounds bounds = new RectBounds(i1, i2, i3, i4);
			GetTargetObject((HandleSlot *)((nint)h + 44)).RaiseDataReceived(new RegionChangedEventArgs(bounds, (ChannelInfo)i5, l1, l2));
		}
		catch (Exception ex)
		{
			result = ExternalFault.ToHResult(ex);
			return result;
		}
		result = 0;
		return result;
	}

	internal unsafe static int PostMessage(NativeEventSink *h, char *char1)
	{
		int result;
		try
		{
			GetTargetObject((HandleSlot *)((nint)h + 44)).RaiseErrorRaised(new MessageEventArgs(new string(char1)));
		}
		catch (Exception ex)
		{
			result = ExternalFault.ToHResult(ex);
			return result;
		}
		result = 0;
		return result;
	}

	internal unsafe static int PostValue(NativeValueSink* h, int i1)
	{
		int result;
		try
		{
			GetTargetObject((HandleSlot*)((nint)h + 44)).RaiseStateChanged(new ItemEventArgs((EventPayload)i1));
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
		return (ObservableResource.EventRegistry)gCHandle.Target;
	}

	[DebuggerStepThrough]
	internal unsafe static void ReleaseHandle(HandleRef *h)
	{
		IntPtr intPtr = (nint)(*(int *)(nint)h);
		GCHandle gCHandle = (GCHandle)intPtr;
		gCHandle.Free();
		*(int *)(nint)h = 0;
	}

	internal unsafe static void SetTargetObject(HandleSlot *h, ObservableResource.EventRegistry registry)
	{
		IntPtr intPtr = (nint)(*(int *)(nint)h);
		GCHandle gCHandle = (GCHandle)intPtr;
		// Nothing happens when the same object is set again, so it is not disposed while still in
		// use.
		if (gCHandle.Target != (object)registry)
		{
			IntPtr intPtr2 = (nint)(*(int *)(nint)h);
			GCHandle gCHandle2 = (GCHandle)intPtr2;
			// The previous target is disposed before being replaced when it implements
			// IDisposable; the handle then holds the new object.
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
		int num = *(int *)(nint)h;
		NameBuffer.Data* ptr;
		sbyte* result;
		if (num != 0)
		{
			ptr = (NameBuffer.Data*)num;
			// The narrow copy at offset 4 is made on first use and cached, so later calls return
			// the same pointer.
			if (*(int *)((nint)ptr + 4) == 0)
			{
				*(int *)((nint)ptr + 4) = CreateNarrowCopy(*(int *)ptr);
			}
			result = (sbyte*)(*(int *)((nint)ptr + 4));
		}
		else
		{
			result = null;
		}
		return result;
	}

	internal unsafe static uint ReleaseNameData(NameBuffer.Data *h)
	{
		// The count at offset 8 is decremented first; the string, narrow copy and block are freed
		// only when it reaches zero.
		int num = DecrementRef((int *)((nint)h + 8));
		uint result;
		if (num == 0 && h != null)
		{
			int num2 = *(int *)(nint)h;
			if (num2 != 0)
			{
				FreeSysString((uint)num2);
			}
			int num3 = *(int *)((nint)h + 4);
			if (num3 != 0)
			{
				FreeArray((uint)num3);
			}
			FreeMemory((void *)h);
		}
		// Returns the remaining reference count, so callers can tell whether the data was freed.
		result = (uint)num;
		return result;
	}

	internal unsafe static ComBinding * InitializeWith(ComBinding *h, ComBindingCore *h1)
	{
		ConstructCore((ComBindingCore *)h);
		int num = AssignCore((ComBindingCore *)h, h1);
		// A negative result from AssignCore is a failure code and is raised; the core was already
		// constructed.
		if (num < 0)
		{
			RaiseFailure(num);
		}
		return h;
	}

	internal unsafe static void DisposeBinding(ComBinding *h)
	{
		DestroyCore((ComBindingCore *)h);
	}

	internal unsafe static CallbackHolder GetTarget(TargetSlot* h)
	{
		IntPtr intPtr = (nint)(*(int *)(nint)h);
		GCHandle gCHandle = (GCHandle)intPtr;
		return (CallbackHolder)gCHandle.Target;
	}

	internal unsafe static HandlerHolder GetWrapped(WrappedSlot* h)
	{
		IntPtr intPtr = (nint)(*(int *)(nint)h);
		GCHandle gCHandle = (GCHandle)intPtr;
		return (HandlerHolder)gCHandle.Target;
	}

	internal unsafe static RefSlotA * ReleaseRef(RefSlotA *h)
	{
		PrepareNativeRef((NativeRef2 *)h);
		return h;
	}

	internal unsafe static RefSlotB * ReleaseRefW7(RefSlotB *h)
	{
		PrepareNativeRef((NativeRef2 *)h);
		return h;
	}

	[DebuggerStepThrough]
	internal unsafe static void FreeHandleO5(GCHandleSlot* h)
	{
		IntPtr intPtr = (nint)(*(int *)(nint)h);
		GCHandle gCHandle = (GCHandle)intPtr;
		gCHandle.Free();
		*(int *)(nint)h = 0;
	}

	[DebuggerStepThrough]
	internal unsafe static void FreeHandleIz(GCHandleSlot2* h)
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
		// Same replace rule as SetTargetObject: dispose the old holder only when a different one
		// is stored.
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
