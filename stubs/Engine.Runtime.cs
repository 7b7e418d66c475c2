// Stand-in for the native engine entry points behind the runtime services: start/stop steps and
// their status codes, the hidden text tables (keys come back as their own names), the formats the
// engine opens, the engine configuration and its options, device and runtime calls, event sinks.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

// The engine's shared service object (Module1.sharedService).
public struct NativeService { }

internal unsafe partial class Module1
{
	// Status every status-returning call below answers: success unless a test sets a failure.
	internal static int Status;

	internal static NativeService* sharedService;

	private static void* configuration;

	private static readonly Dictionary<string, IntPtr> texts = new Dictionary<string, IntPtr>();

	// Hidden text: the key's own name, as a native string that stays valid.
	private static char* Text(string key)
	{
		lock (texts)
		{
			if (!texts.TryGetValue(key, out IntPtr text))
				texts[key] = text = Marshal.StringToHGlobalUni(key);
			return (char*)text;
		}
	}

	internal static char* GetText(CharCode code) => Text(code.ToString());

	internal static char* GetText(DeviceRequest request) => Text(request.ToString());

	internal static char* GetHResultText(int hresult) => Text(hresult.ToString("X8"));

	internal static int a() => Status;

	internal static int b() => Status;

	internal static bool c() => true;

	internal static void InitializeService() { }

	internal static void UninitializeService() { }

	internal static int f() => Status;

	internal static int StartupShutdown() => Status;

	internal static int StartupInitialize() => Status;

	internal static void ShutdownService(NativeService* service) { }

	// Releases the service object.
	internal static void ReleaseService(NativeService* service) => Marshal.FreeHGlobal((IntPtr)service);

	internal static int GetLastHResult() => Status;

	internal static void InitializeRuntime() { }

	internal static void InitializeCore() { }

	internal static void InitializeGlobals() { }

	internal static void ReleaseGlobals() { }

	internal static void UninitializeCore() { }

	internal static void UninitializeRuntime() { }

	// The engine's configuration: one block for the process, holding a 64-bit value per DeviceOption.
	internal static void* GetConfiguration()
	{
		if (configuration == null)
		{
			configuration = (void*)Marshal.AllocHGlobal(8 * 2);
			*(long*)configuration = 0;
			*((long*)configuration + 1) = 0;
		}
		return configuration;
	}

	internal static long GetOption(void* config, DeviceOption option) => ((long*)config)[(int)option];

	internal static void SetOption(void* config, DeviceOption option, long value) => ((long*)config)[(int)option] = value;

	internal static void SetDeviceOption(NativeDeviceHandle* device, bool enabled) { }

	internal static void CloseDevice(NativeDeviceHandle* device) { }

	internal static void SetLevel(int value) { }

	internal static bool IsAvailable() => true;

	internal static bool HasPendingWork() => false;

	internal static bool IsReady() => true;

	// The native event sink's constructor: an empty GCHandle at +44, which the owner points at its registry.
	internal static void InitializeEventSink(EventSinkHandle* sink) => *(int*)((byte*)sink + 44) = (int)((IntPtr)GCHandle.Alloc(null)).ToPointer();
}

internal static partial class DiscTitleSource
{
	// The formats the engine opens: one with video and audio, one video-only, one audio-only.
	public static DiscTitleInfo[] GetFormats()
	{
		return new DiscTitleInfo[]
		{
			new DiscTitleInfo(true, true, "*.mpg;*.mpeg", "*.mpg;*.mpeg", "*.mpg;*.mpeg"),
			new DiscTitleInfo(true, false, "*.m2v", "", "*.m2v"),
			new DiscTitleInfo(false, true, "", "*.mp2;*.ac3", "*.mp2;*.ac3")
		};
	}
}
