// Stand-in for the native engine entry points behind the records, trees, configs, notifiers and
// failure codes: creating the native objects (freed by Module1.Delete), the engine's error objects
// (reported with a failure when a test names their identifier), the option globals NativeOptions
// reads and writes, and Bootstrapper's last start step.
using System;
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
    // Engine globals: a value set is the value read back.
    internal static uint defaultAttributes;

    internal static bool optionsEnabled;

    internal static int tertiarySetting;

    internal static int secondarySetting;

    internal static int primarySetting;

    internal static void SetDefaultAttributes(uint value) => defaultAttributes = value;

    internal static uint TransformAttributes(uint value) => value;

    internal static void g() { }

    private static T* NewEngineObject<T>() where T : unmanaged => (T*)Allocate((uint)Math.Max(sizeof(T), IntPtr.Size));

    internal static NativeRecordHandle* CreateTree() => NewEngineObject<NativeRecordHandle>();

    internal static NativeItemData* CreateItem() => NewEngineObject<NativeItemData>();

    internal static int Bind(NativeItemData* binding, NativeItemData* item) => 0;

    internal static NativeConfig* CreateConfig(nint handle, int first, int second, int third) => NewEngineObject<NativeConfig>();

    internal static NativeConfig* CreateConfig(NativeResource2Data* source) => NewEngineObject<NativeConfig>();

    // A notifier block of 48 bytes; its owner stores the GCHandle of its Notifier at +44.
    internal static NotifierData* CreateNotifier() => NewEngineObject<NotifierData>();

    // The identifier of the error object the engine reports with this thread's next failure: a
    // test sets it; without one a failure has no error object.
    [ThreadStatic]
    internal static Guid NextErrorId;

    // The error object last reported on this thread: the engine owns it and frees it at the next.
    [ThreadStatic]
    private static ErrorRecord* lastError;

    private struct ErrorRecord
    {
        public int Code;
        public Guid Id;
    }

    internal static NativeError* GetErrorObject(int hresult)
    {
        if (NextErrorId == Guid.Empty)
            return null;
        Deallocate(lastError);
        lastError = NewEngineObject<ErrorRecord>();
        lastError->Code = hresult;
        lastError->Id = NextErrorId;
        NextErrorId = Guid.Empty;
        return (NativeError*)lastError;
    }

    internal static char* GetErrorText(NativeError* error) => GetHResultText(GetErrorCode(error));

    internal static int GetErrorCode(NativeError* error) => ((ErrorRecord*)error)->Code;

    internal static int GetErrorResult(NativeError* error) => GetErrorCode(error);

    internal static Guid GetErrorId(NativeError* error) => ((ErrorRecord*)error)->Id;
}
