// Stand-in for the native engine entry points behind 002's records, trees, configs, notifiers and
// failure codes: creating the native objects (freed by Module1.Delete), the engine's error objects
// (reported with a failure when a test names their identifier), the option globals NativeOptions
// reads and writes, and Bootstrapper's last start step.
using System;
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
    // Engine globals: a value set is the value read back.
    internal static uint k4;

    internal static bool k5;

    internal static int k6;

    internal static int k7;

    internal static int k8;

    internal static void SetDefaultAttributes(uint value) => k4 = value;

    internal static uint c(uint value) => value;

    internal static void g() { }

    private static T* NewEngineObject<T>() where T : unmanaged => (T*)Allocate((uint)Math.Max(sizeof(T), IntPtr.Size));

    internal static NativeRecordHandle* CreateTree() => NewEngineObject<NativeRecordHandle>();

    internal static aoq* CreateItem() => NewEngineObject<aoq>();

    internal static int Bind(aoq* binding, aoq* item) => 0;

    internal static rs* CreateConfig(nint handle, int first, int second, int third) => NewEngineObject<rs>();

    internal static rs* CreateConfig(oq* source) => NewEngineObject<rs>();

    // A notifier block of 48 bytes; its owner stores the GCHandle of its Notifier at +44.
    internal static dq* CreateNotifier() => NewEngineObject<dq>();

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

    internal static atn* GetErrorObject(int hresult)
    {
        if (NextErrorId == Guid.Empty)
            return null;
        Deallocate(lastError);
        lastError = NewEngineObject<ErrorRecord>();
        lastError->Code = hresult;
        lastError->Id = NextErrorId;
        NextErrorId = Guid.Empty;
        return (atn*)lastError;
    }

    internal static char* GetErrorText(atn* error) => xa(GetErrorCode(error));

    internal static int GetErrorCode(atn* error) => ((ErrorRecord*)error)->Code;

    internal static int GetErrorResult(atn* error) => GetErrorCode(error);

    internal static Guid GetErrorId(atn* error) => ((ErrorRecord*)error)->Id;
}
