/*
 * Bridges managed code and a native engine reached through Module1. Native pointers sit inside
 * wrapper classes whose accessors take a ReaderWriterLock through ReadLockScope and
 * WriteLockScope, and whose release step clears the pointer only after the derived class reports
 * it freed. Failing HRESULTs from the engine become exceptions through ComInteropException, which
 * picks a registered subclass by the GUID on the engine's error object or throws a failure
 * recorded earlier on the same thread. Cloneable record classes travel through holders and event
 * arguments, and a Notifier reached via a GCHandle inside native memory raises events.
 * ResourceTable and LocalizationManager load culture-specific strings, and Bootstrapper orders
 * startup and shutdown.
 */
#pragma warning disable CS8618 // Non-nullable field must contain a non-null value when exiting constructor. Consider adding the 'required' modifier or declaring as nullable.
#pragma warning disable CS0168 // Variable is declared but never used
#pragma warning disable CS0169 // The field is never used
#pragma warning disable CS0219 // The variable is assigned but its value is never used
#pragma warning disable CS0436 // Type conflicts with imported type

using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Schema;

/// <summary>
/// Reading DefaultStrings.Empty in DefaultLabel's initializer runs the DefaultStrings static
/// constructor first, so DefaultLabel receives the value assigned there rather than null;
/// FallbackLabel is left null.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct Settings
{
    public static string DefaultLabel = Settings.DefaultStrings.Empty;
    public static string FallbackLabel = default;
    [StructLayout(LayoutKind.Sequential)]
    public struct DefaultStrings
    {
        public static readonly string Empty;

        static DefaultStrings()
        {
            DefaultStrings.Empty = "";
        }
    }
}

/// <summary>
/// Read-only view with no storage of its own: Count and the indexer forward to delegates supplied
/// by the owner, so every read reflects the owner's current data. Range checking on the index is
/// whatever the index delegate does.
/// </summary>
public class CountedList<T>
{
    internal delegate T IndexGetter(int index);
    internal delegate int CountGetter();
    private CountGetter countGetter;
    private IndexGetter indexGetter;

    public int Count
    {
        get
        {
            return countGetter.Invoke();
        }
    }
    public T this[int index]
    {
        get
        {
            return indexGetter.Invoke(index);
        }
    }
    internal CountedList(CountGetter count, IndexGetter indexer)
    {
        // Both delegates are required; if either is null, ArgumentNullException is thrown before
        // any field is set.
        if (!(count == null) && !(indexer == null))
        {
            countGetter = count;
            indexGetter = indexer;
            return;
        }
        throw new ArgumentNullException();
    }
}
/// <summary>
/// Adds Add and Reset, each forwarded to an owner delegate. The base constructor runs first, so a
/// null count or index delegate throws before reset and add are checked.
/// </summary>
[DefaultMember("Item")]
public class ResettableList<T> : CountedList<T>
{
    internal delegate void ResetAction();
    internal delegate void AddAction(T item);
    private ResetAction resetAction;
    private AddAction addAction;

    internal ResettableList(CountGetter count, IndexGetter indexer, ResetAction reset, AddAction add)
        : base(count, indexer)
    {
        if (!(reset == null) && !(add == null))
        {
            resetAction = reset;
            addAction = add;
            return;
        }
        throw new ArgumentNullException();
    }
    public void Add(T item)
    {
        addAction.Invoke(item);
    }
    public void Reset()
    {
        resetAction.Invoke();
    }
}
/// <summary>
/// RemoveAt passes the index straight to the owner's delegate; all five delegates must be non-null
/// or construction throws.
/// </summary>
[DefaultMember("Item")]
public class RemovableList<T> : ResettableList<T>
{
    internal delegate void RemoveAtAction(int index);
    private RemoveAtAction removeAtAction;

    internal RemovableList(CountGetter count, IndexGetter indexer, ResetAction reset, AddAction add, RemoveAtAction removeAt)
        : base(count, indexer, reset, add)
    {
        if (removeAt == null)
        {
            throw new ArgumentNullException();
        }
        removeAtAction = removeAt;
    }
    public void RemoveAt(int index)
    {
        removeAtAction.Invoke(index);
    }
}
public class ErrorEventArgs : EventArgs
{
    private Exception error;

    public ErrorEventArgs(Exception exception)
    {
        error = exception;
    }
    public Exception Error
    {
        get
        {
            return error;
        }
    }
}

public partial class NativeResource2 : IDisposable
{
    /// <summary>
    /// Raw pointer to an engine block; null after the parameterless constructor and after Dispose.
    /// </summary>
    private unsafe NativeResource2Data* native;

    public unsafe NativeResource2()
    {
        native = null;
    }
    /// <summary>
    /// Wraps the pointer without owning it: the object that made the native block releases it.
    /// </summary>
    public unsafe NativeResource2(IntPtr pointer)
    {
        native = (NativeResource2Data*)pointer.ToPointer();
    }
    internal unsafe NativeResource2Data* Pointer
    {
        get
        {
            return native;
        }
    }
    /// <summary>
    /// Only forgets the pointer and frees nothing, so Pointer returns null afterwards while the
    /// native block stays with whoever created it.
    /// </summary>
    protected virtual unsafe void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        native = null;
    }
    private void DisposeIfAlive()
    {
        if (!object.ReferenceEquals(this, null))
        {
            Dispose();
        }
    }

    public void Dispose()
    {
        DisposeCore(true);
        GC.SuppressFinalize(this);
    }
}

/// <summary>
/// Static view of option values held in Module1; each getter reads the current value, so results
/// follow any change Module1 makes.
/// </summary>
public class NativeOptions
{
    public static int PrimarySetting
    {
        get
        {
            return Module1.primarySetting;
        }
    }
    public static int SecondarySetting
    {
        get
        {
            return Module1.secondarySetting;
        }
    }
    public static int TertiarySetting
    {
        get
        {
            return Module1.tertiarySetting;
        }
    }
    public static bool IsEnabled
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            return Module1.optionsEnabled;
        }
    }
    /// <summary>
    /// Attributes crosses to Module1 as a uint through an int cast; the unchecked casts keep the
    /// bit pattern, so negative enum values round-trip unchanged.
    /// </summary>
    public static Attributes DefaultAttributes
    {
        get
        {
            return (Attributes)(int)Module1.defaultAttributes;
        }
        set
        {
            Module1.SetDefaultAttributes((uint)(int)value);
        }
    }
    /// <summary>
    /// Uses no instance state; the value takes the same int/uint round trip as DefaultAttributes.
    /// </summary>
    public Attributes Transform(Attributes value)
    {
        return (Attributes)(int)Module1.TransformAttributes((uint)(int)value);
    }
}

/// <summary>
/// Base of a record family in which each copy constructor calls its base copy constructor and then
/// copies its own fields, and each Clone override calls its own class's copy constructor, so Clone
/// on any reference returns an object of the runtime type with every level copied.
/// </summary>
public class CloneableRecord : ICloneable
{
    public Permission Kind;
    public AccessFlags Category;
    public long Size;
    public Bounds Payload;

    /// <summary>
    /// source must not be null, or the first field read throws NullReferenceException. Fields are
    /// assigned one by one, so any field of reference type ends up pointing at the same object as
    /// the source's.
    /// </summary>
    public CloneableRecord(CloneableRecord source)
    {
        Kind = source.Kind;
        Category = source.Category;
        Size = source.Size;
        Payload = source.Payload;
    }
    /// <summary>
    /// Payload keeps its default value; the other three starting values are inherited by every
    /// derived default constructor, which calls this one implicitly.
    /// </summary>
    public CloneableRecord()
    {
        Kind = Permission.@as;
        Category = AccessFlags.d;
        Size = 0;
    }
    public virtual object Clone()
    {
        return new CloneableRecord(this);
    }
}
public struct IntPair
{
    public int First;
    public int Second;

    public IntPair(int first, int second)
    {
        First = first;
        Second = second;
    }
}
public partial class ExtendedRecord : CloneableRecord
{
    public Scope Header;
    public IntPair Origin;
    public long Started;
    public long Finished;
    public long Elapsed;
    public long Limit;
    public long Budget;
    public long Deadline;
    public int Priority;
    public int Retries;
    public IntPair Window;
    public Toggle Policy;
    public Flag Route;
    public Capabilities Resolver;
    public Modifiers Watcher;
    public Rights Context;

    public ExtendedRecord()
    {
    }
    /// <summary>
    /// Chains to the CloneableRecord copy constructor, then copies each field declared here; a
    /// field added to this class must also be copied here or clones will carry its default.
    /// </summary>
    public ExtendedRecord(ExtendedRecord source)
        : base(source)
    {
        Header = source.Header;
        Origin = source.Origin;
        Started = source.Started;
        Finished = source.Finished;
        Elapsed = source.Elapsed;
        Limit = source.Limit;
        Budget = source.Budget;
        Deadline = source.Deadline;
        Priority = source.Priority;
        Retries = source.Retries;
        Window = source.Window;
        Policy = source.Policy;
        Route = source.Route;
        Resolver = source.Resolver;
        Watcher = source.Watcher;
        Context = source.Context;
    }
    public override object Clone()
    {
        return new ExtendedRecord(this);
    }
}
/// <summary>
/// Its default constructor runs CloneableRecord's defaults and the empty ExtendedRecord constructor
/// before setting Mode.
/// </summary>
public class FullRecord : ExtendedRecord
{
    public Steps Mode;

    public FullRecord(FullRecord source)
        : base(source)
    {
        Mode = source.Mode;
    }
    public FullRecord()
    {
        Mode = Steps.e;
    }
    public override object Clone()
    {
        return new FullRecord(this);
    }
}
public partial class TrackedRecord : CloneableRecord
{
    public Access2 Label;
    public int Version;
    public long Created;
    public long Modified;
    public long Accessed;
    public long Expires;
    public long Checked;
    public OptionFlags Flags;
    /// <summary>
    /// Each instance builds its own Baseline; the copy constructor does not copy it, so a clone
    /// starts with a fresh default Baseline rather than the source's.
    /// </summary>
    public readonly CloneableRecord Baseline = new CloneableRecord();

    public TrackedRecord()
    {
    }
    public TrackedRecord(TrackedRecord source)
        : base(source)
    {
        Label = source.Label;
        Version = source.Version;
        Created = source.Created;
        Modified = source.Modified;
        Accessed = source.Accessed;
        Expires = source.Expires;
        Checked = source.Checked;
        Flags = source.Flags;
    }
    public override object Clone()
    {
        return new TrackedRecord(this);
    }
}
/// <summary>
/// Declares no fields; its overrides exist so that Clone and copying return a LinkedRecord rather
/// than a TrackedRecord.
/// </summary>
public class LinkedRecord : TrackedRecord
{
    public LinkedRecord(LinkedRecord source)
        : base(source)
    {
    }
    public LinkedRecord()
    {
    }
    public override object Clone()
    {
        return new LinkedRecord(this);
    }
}


/// <summary>
/// Scope object for Monitor: the public constructor enters the target's monitor and Dispose exits
/// it, so a using block exits on every path out. Monitor is reentrant, so one thread can nest
/// scopes on the same target.
/// </summary>
internal class MonitorLock : IDisposable
{
    protected object LockTarget;

    public MonitorLock(object target)
    {
        new MonitorLock().Dispose();
        // Enter runs before the field is set, so if Enter throws (as it does for a null target) no
        // scope object is produced and nothing is exited later.
        System.Threading.Monitor.Enter(target);
        LockTarget = target;
    }
    /// <summary>
    /// Leaves no target, so disposing an instance built this way exits nothing.
    /// </summary>
    protected MonitorLock()
    {
        LockTarget = null;
    }
    private void ExitMonitor()
    {
        object target = this.LockTarget;
        if (!(target is null))
        {
            System.Threading.Monitor.Exit(target);
        }
    }
    public bool HasTarget
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            int hasTarget;
            if (LockTarget == null)
            {
                hasTarget = 0;
            }
            else
            {
                hasTarget = 1;
            }
            return hasTarget != 0;
        }
    }
    public object Target
    {
        get
        {
            return LockTarget;
        }
    }
    /// <summary>
    /// Exits only on the disposing path and only when there is a target. Each call exits once, and
    /// Monitor.Exit must run on the thread that entered, so each scope is disposed once, by its
    /// creating thread.
    /// </summary>
    protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            object target = this.LockTarget;
            if (!(target is null))
            {
                System.Threading.Monitor.Exit(target);
            }
        }
    }
    public void Dispose()
    {
        DisposeCore(true);
        GC.SuppressFinalize(this);
    }
}


/// <summary>
/// Holds a reader lock from construction until Dispose. The timeout is in milliseconds; when it
/// expires AcquireReaderLock throws and no scope is returned. Reader locks nest on one thread,
/// which Handle and NativeObject rely on when they call their disposed checks while already holding
/// one.
/// </summary>
internal class ReadLockScope : IDisposable
{
    private System.Threading.ReaderWriterLock rwLock;

    public ReadLockScope(System.Threading.ReaderWriterLock lockObject, int timeout)
    {
        lockObject.AcquireReaderLock(timeout);
        rwLock = lockObject;
    }
    public ReadLockScope(System.Threading.ReaderWriterLock lockObject)
    {
        lockObject.AcquireReaderLock(Timeout.Infinite);
        rwLock = lockObject;
    }
    private void ReleaseLock()
    {
        rwLock.ReleaseReaderLock();
    }
    /// <summary>
    /// Releases the single reader count the constructor took.
    /// </summary>
    protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            rwLock.ReleaseReaderLock();
        }
    }
    public void Dispose()
    {
        DisposeCore(true);
        GC.SuppressFinalize(this);
    }
}
/// <summary>
/// Gives the calling thread a writer lock for the scope whether or not it already holds a reader
/// lock.
/// </summary>
internal class WriteLockScope : IDisposable
{
    private System.Threading.ReaderWriterLock rwLock;
    /// <summary>
    /// Filled only by an upgrade; Release hands it back to restore the thread's earlier reader
    /// lock.
    /// </summary>
    private System.Threading.LockCookie cookie;
    private bool upgraded;

    private void Acquire(System.Threading.ReaderWriterLock lockObject, int timeout)
    {
        if (lockObject.IsReaderLockHeld)
        {
            cookie = lockObject.UpgradeToWriterLock(timeout);
            upgraded = true;
        }
        else
        {
            lockObject.AcquireWriterLock(timeout);
        }
        rwLock = lockObject;
    }
    public WriteLockScope(System.Threading.ReaderWriterLock lockObject, int timeout)
    {
        // A thread holding a reader lock has to upgrade, because AcquireWriterLock would wait on
        // its own reader lock. Other writers may run during the upgrade, so state read under the
        // reader lock should be read again after this returns.
        if (lockObject.IsReaderLockHeld)
        {
            cookie = lockObject.UpgradeToWriterLock(timeout);
            upgraded = true;
        }
        else
        {
            lockObject.AcquireWriterLock(timeout);
        }
        rwLock = lockObject;
    }
    public WriteLockScope(System.Threading.ReaderWriterLock lockObject)
    {
        if (lockObject.IsReaderLockHeld)
        {
            cookie = lockObject.UpgradeToWriterLock(Timeout.Infinite);
            upgraded = true;
        }
        else
        {
            lockObject.AcquireWriterLock(Timeout.Infinite);
        }
        rwLock = lockObject;
    }
    /// <summary>
    /// A write lock that came from an upgrade is downgraded with the saved cookie to hand the
    /// caller back its read lock rather than releasing it.
    /// </summary>
    private void Release()
    {
        if (upgraded)
        {
            rwLock.DowngradeFromWriterLock(ref cookie);
        }
        else
        {
            rwLock.ReleaseWriterLock();
        }
    }
    protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            Release();
        }
    }
    public void Dispose()
    {
        DisposeCore(true);
        GC.SuppressFinalize(this);
    }
}


public partial class ComInteropException : COMException
{
    /// <summary>
    /// Exception types keyed by the GUID an engine error object reports; the dictionary is also the
    /// lock object for both registration and lookup.
    /// </summary>
    private static Dictionary<Guid, Type> registeredTypes;
    /// <summary>
    /// The one-parameter signature, taking a NativeResource2, that every registered type must offer
    /// as a public constructor; ThrowIfFailed invokes it.
    /// </summary>
    private static Type[] constructorSignature;
    private int nativeResult;
    private Guid interfaceId;
    private ComInteropException linked;
    /// <summary>
    /// Per thread: a failure recorded on one thread is seen and thrown only by Throw on that same
    /// thread.
    /// </summary>
    [ThreadStatic]
    private static ComInteropException recorded;

    /// <summary>
    /// errorCode becomes the COMException ErrorCode, which GetHResult returns; result is kept
    /// separately as NativeResult.
    /// </summary>
    public ComInteropException(string message, int errorCode, int result)
        : base(message, errorCode)
    {
        nativeResult = result;
        interfaceId = Guid.Empty;
        linked = null;
    }
    public ComInteropException(string message, int errorCode)
        : base(message, errorCode)
    {
        // -2147467259 is the signed form of 0x80004005, the same status Record passes; being
        // negative, ThrowIfFailed would treat it as a failure.
        nativeResult = -2147467259;
        interfaceId = Guid.Empty;
        linked = null;
    }
    /// <summary>
    /// The base constructor's arguments come from static helpers because no instance method can run
    /// before the base call; the result code and interface id are read afterwards.
    /// </summary>
    private unsafe ComInteropException(NativeError* native)
        : base(ReadErrorText(native), ReadErrorCode(native))
    {
        ReadErrorDetails(native);
    }
    /// <summary>
    /// The constructor RegisterComType requires: builds the exception from the engine's error object.
    /// </summary>
    public unsafe ComInteropException(NativeResource2 resource)
        : this((NativeError*)resource.Pointer)
    {
    }
    /// <summary>
    /// The names callers use for ThrowIfFailed and GetHResult (ExternalFault.a, CodedException.a,
    /// ExternalFault.ToHResult); GetErrorCode() is the code CodedException prints.
    /// </summary>
    internal static void a(int status)
    {
        ThrowIfFailed(status);
    }
    internal static int ToHResult(Exception exception)
    {
        return GetHResult(exception);
    }
    internal int GetErrorCode()
    {
        return ErrorCode;
    }
    /// <summary>
    /// Records a failure an engine callback reports (code, its text, the table the code belongs
    /// to) as a CodedException and returns the failure status handed back to the engine.
    /// </summary>
    internal static int Record(int code, string message, string detail)
    {
        recorded = new CodedException(message, code, unchecked((int)0x80004005), detail);
        return recorded.NativeResult;
    }
    /// <summary>
    /// Throws the failure recorded on this thread; without one the status is checked like a().
    /// </summary>
    internal static void Throw(int status)
    {
        // Clearing the field before throwing means a recorded failure is thrown once, and the next
        // call on this thread falls back to the status check. Example: after Record, Throw(0)
        // still throws the recorded exception, since a pending failure wins over a success status.
        ComInteropException fault = recorded;
        recorded = null;
        if (fault != null)
        {
            throw fault;
        }
        ThrowIfFailed(status);
    }
    private static unsafe string ReadErrorText(NativeError* native)
    {
        return new string(Module1.GetErrorText(native));
    }
    private static unsafe int ReadErrorCode(NativeError* native)
    {
        return Module1.GetErrorCode(native);
    }
    private unsafe void ReadErrorDetails(NativeError* native)
    {
        nativeResult = Module1.GetErrorResult(native);
        interfaceId = Module1.GetErrorId(native);
    }
    /// <summary>
    /// Success codes return. A failure throws the type registered for the GUID of the engine's
    /// error object, a plain ComInteropException for an unregistered one, or, with no error
    /// object, a ComInteropException carrying the engine's text for the code.
    /// </summary>
    public static unsafe void ThrowIfFailed(int hresult)
    {
        // A value with the sign bit clear counts as success, so 0 and 1 both return; only negative
        // values go on to look for an error object.
        if (hresult >= 0)
        {
            return;
        }
        NativeError* error = Module1.GetErrorObject(hresult);
        if (error == null)
        {
            throw new ComInteropException(new string(Module1.GetHResultText(hresult)), hresult);
        }
        Type type;
        // Lookup holds the same dictionary lock as RegisterComType, so reads and registrations
        // never overlap.
        using (new MonitorLock(registeredTypes))
        {
            registeredTypes.TryGetValue(Module1.GetErrorId(error), out type);
        }
        if ((object)type == null)
        {
            throw new ComInteropException(error);
        }
        // The constructor is found again by the shared signature, which RegisterComType checked
        // exists. An exception thrown inside that constructor reaches the caller wrapped in
        // TargetInvocationException by reflection's Invoke.
        throw (Exception)type.GetConstructor(constructorSignature).Invoke(new object[] { new NativeResource2(new IntPtr(error)) });
    }
    static ComInteropException()
    {
        registeredTypes = new Dictionary<Guid, Type>();
        constructorSignature = new Type[1] { typeof(NativeResource2) };
    }

    public int NativeResult
    {
        get
        {
            return nativeResult;
        }
    }
    public Guid InterfaceId
    {
        get
        {
            return interfaceId;
        }
    }
    /// <summary>
    /// ComInteropException and its subclasses give their stored ErrorCode; any other exception is
    /// mapped by Marshal.GetHRForException.
    /// </summary>
    public static int GetHResult(Exception exception)
    {
        if (exception == null)
        {
            throw new ArgumentNullException();
        }
        if (exception is ComInteropException comException)
        {
            return comException.ErrorCode;
        }
        return Marshal.GetHRForException(exception);
    }
    /// <summary>
    /// The first registration for a GUID wins: a repeated id returns at once, with no checks and no
    /// error, even for a different type.
    /// </summary>
    public static void RegisterComType(Guid id, Type exceptionType)
    {
        Type baseType;
        using (new MonitorLock(registeredTypes))
        {
            if (registeredTypes.ContainsKey(id))
            {
                return;
            }
            baseType = exceptionType.BaseType;
            if (!((object)baseType == null))
            {
                // The walk starts at exceptionType's parent, so registering ComInteropException
                // itself climbs past COMException to null and is rejected; only strict subclasses
                // pass. A type derived directly from ComInteropException matches on the first
                // step.
                do
                {
                    if ((object)baseType == typeof(ComInteropException))
                    {
                        break;
                    }
                    baseType = baseType.BaseType;
                }
                while ((object)baseType != null);
            }
            if ((object)baseType == null)
            {
                throw new System.ArgumentException();
            }
            // GetConstructor with a Type array searches public instance constructors only, so the
            // NativeResource2 constructor must be public for registration to succeed.
            if (exceptionType.GetConstructor(constructorSignature) == null)
            {
                throw new System.ArgumentException();
            }
            registeredTypes.Add(id, exceptionType);
        }
    }
}
public class CodeEventArgs : EventArgs
{
    private int code;

    public CodeEventArgs(int value)
    {
        code = value;
    }
    public int Code
    {
        get
        {
            return code;
        }
    }
}


public class DefaultContext
{
}

/// <summary>
/// Owns one engine pointer behind a ReaderWriterLock: readers reach it through Handle, which throws
/// ObjectDisposedException once it is cleared, and ReleaseHandle clears it under the writer lock
/// after the derived class frees it.
/// </summary>
public abstract class NativeHandleBase4 : IDisposable
{
    private unsafe NativeConfig* handle;
    private readonly System.Threading.ReaderWriterLock handleLock = new System.Threading.ReaderWriterLock();

    /// <summary>
    /// Derived classes free the native value here and return true; returning false keeps the
    /// pointer set, so the object stays usable and the next ReleaseHandle call tries again.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    private protected abstract unsafe bool TryReleaseHandle(NativeConfig* value);

    internal unsafe NativeConfig* Handle
    {
        get
        {
            // The reader lock covers both the check and the read, so ReleaseHandle cannot clear
            // the pointer between them; the nested reader lock taken by EnsureNotDisposed is
            // allowed because reader locks are reentrant.
            using (new ReadLockScope(handleLock))
            {
                EnsureNotDisposed();
                return handle;
            }
        }
    }
    internal System.Threading.ReaderWriterLock HandleLock
    {
        get
        {
            return handleLock;
        }
    }
    private protected unsafe void EnsureNotDisposed()
    {
        using (new ReadLockScope(handleLock))
        {
            if (handle == null)
            {
                throw new ObjectDisposedException("");
            }
        }
    }
    /// <summary>
    /// Reads the pointer without any lock or disposed check, so it can return null.
    /// </summary>
    private protected unsafe NativeConfig* RawHandle
    {
        get
        {
            return handle;
        }
    }
    private protected virtual void OnCreated()
    {
    }
    private protected virtual void OnReleasing()
    {
    }
    /// <summary>
    /// The write lock keeps readers of Handle from seeing the pointer while it is being cleared.
    /// The handle is cleared only when TryReleaseHandle accepts it; otherwise it stays set and later
    /// calls still see a live object.
    /// </summary>
    private protected unsafe void ReleaseHandle()
    {
        // When the caller already holds a reader lock on HandleLock, WriteLockScope upgrades it
        // instead of blocking on it.
        using (new WriteLockScope(handleLock))
        {
            NativeConfig* value = handle;
            if (value != null)
            {
                if (TryReleaseHandle(value))
                {
                    // OnReleasing runs after the native release succeeded but before the pointer
                    // is cleared, so an override still sees RawHandle set.
                    OnReleasing();
                    handle = null;
                }
            }
        }
    }
    private void Destroy()
    {
        ReleaseHandle();
    }
    private void ReleaseIfInitialized()
    {
        if (handleLock != null)
        {
            ReleaseHandle();
        }
    }
    /// <summary>
    /// Both branches release the handle; the non-disposing branch first checks that the lock object
    /// exists.
    /// </summary>
    protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            ReleaseHandle();
        }
        else
        {
            ReleaseIfInitialized();
        }
    }
    public void Dispose()
    {
        DisposeCore(true);
        GC.SuppressFinalize(this);
    }
    /// <summary>
    /// OnCreated is virtual and called from this constructor, so an override runs before the
    /// derived constructor's body and sees only fields set by initializers.
    /// </summary>
    private protected unsafe NativeHandleBase4(NativeConfig* value)
    {
        handle = value;
        OnCreated();
    }
}
/// <summary>
/// Pairs a ConfigHolder with its own clone of a record; when cloning fails, the base object is
/// disposed before the exception leaves the constructor.
/// </summary>
public class ClonedHolder<T> : ConfigHolder where T : CloneableRecord
{
    private T record;
    public T Record
    {
        get
        {
            return record;
        }
    }

    public ClonedHolder(T source, nint handle, int first, int second, int third)
        : base(handle, first, second, third)
    {
        // The flag tells the finally block whether cloning finished: an exception from Clone or a
        // null source leaves it false, and DisposeConfig(true) then releases what the base
        // constructor set up before the exception propagates. Since Record is a new object, later
        // assignments to the source's fields do not show in it.
        bool cloned = false;
        try
        {
            record = (T)source.Clone();
            cloned = true;
        }
        finally
        {
            if (!cloned)
            {
                DisposeConfig(true);
            }
        }
    }
    /// <summary>
    /// Same cloning and cleanup as the other constructor, with the base built from a
    /// NativeResource2.
    /// </summary>
    public ClonedHolder(T source, NativeResource2 resource)
        : base(resource)
    {
        bool cloned = false;
        try
        {
            record = (T)source.Clone();
            cloned = true;
        }
        finally
        {
            if (!cloned)
            {
                DisposeConfig(true);
            }
        }
    }
}

/// <summary>
/// Item-pointer counterpart of NativeHandleBase4 with the same locking: NativeObject checks and
/// reads under a reader lock, RawObject reads with neither, and ReleaseObject clears the pointer
/// under the writer lock.
/// </summary>
public abstract class NativeObjectBase : IDisposable
{
    private unsafe NativeItemData* native;
    private readonly System.Threading.ReaderWriterLock objectLock = new System.Threading.ReaderWriterLock();

    /// <summary>
    /// Return true only when the native object was freed; false leaves the pointer set and the
    /// object usable.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    private protected abstract unsafe bool TryReleaseObject(NativeItemData* value);

    internal unsafe NativeItemData* NativeObject
    {
        get
        {
            using (new ReadLockScope(objectLock))
            {
                EnsureAlive();
                return native;
            }
        }
    }
    internal System.Threading.ReaderWriterLock ObjectLock
    {
        get
        {
            return objectLock;
        }
    }
    private protected unsafe void EnsureAlive()
    {
        using (new ReadLockScope(objectLock))
        {
            if (native == null)
            {
                throw new ObjectDisposedException("");
            }
        }
    }
    private protected unsafe NativeItemData* RawObject
    {
        get
        {
            return native;
        }
    }
    private protected virtual void OnCreated()
    {
    }
    private protected virtual void OnReleasing()
    {
    }
    /// <summary>
    /// Same rules as ReleaseHandle: the pointer is cleared under the write lock, only when
    /// TryReleaseObject accepts it, and OnReleasing sees it still set.
    /// </summary>
    private protected unsafe void ReleaseObject()
    {
        using (new WriteLockScope(objectLock))
        {
            NativeItemData* value = native;
            if (value != null)
            {
                if (TryReleaseObject(value))
                {
                    OnReleasing();
                    native = null;
                }
            }
        }
    }
    private void Destroy()
    {
        ReleaseObject();
    }
    private void ReleaseIfInitialized()
    {
        if (objectLock != null)
        {
            ReleaseObject();
        }
    }
    protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            ReleaseObject();
        }
        else
        {
            ReleaseIfInitialized();
        }
    }
    public void Dispose()
    {
        DisposeCore(true);
        GC.SuppressFinalize(this);
    }
    /// <summary>
    /// As in NativeHandleBase4, an OnCreated override runs before any derived constructor body.
    /// </summary>
    private protected unsafe NativeObjectBase(NativeItemData* value)
    {
        native = value;
        OnCreated();
    }
}
/// <summary>
/// The binding pointer accessors read their fields directly, with no lock or disposed check.
/// </summary>
public class NativeBinding : ItemBase
{
    private unsafe NativeBindingData* binding;

    private protected unsafe NativeBindingData* BindingPointer
    {
        get
        {
            return binding;
        }
    }
}
public class NativeBufferBinding : NativeBinding
{
    private unsafe NativeBufferBindingData* buffer;

    private protected unsafe NativeBufferBindingData* BufferPointer
    {
        get
        {
            return buffer;
        }
    }
}
public class NativeStreamBinding : NativeBinding
{
    private unsafe NativeStreamBindingData* stream;

    private protected unsafe NativeStreamBindingData* StreamPointer
    {
        get
        {
            return stream;
        }
    }
}
public class NativeDeviceBinding : NativeStreamBinding
{
    private unsafe NativeDeviceBindingData* device;

    /// <summary>
    /// A new binding of its own for the item; the engine ties it to the item's native object.
    /// </summary>
    public unsafe NativeDeviceBinding(ItemBase item)
    {
        // ThrowIfFailed turns a failing Bind status into an exception, so construction completes
        // only after a successful bind.
        ComInteropException.ThrowIfFailed(Module1.Bind(NativeObject, item.NativeObject));
    }

    private protected unsafe NativeDeviceBindingData* DevicePointer
    {
        get
        {
            return device;
        }
    }
}

public class MessageEventArgs : EventArgs
{
    private string message;

    public MessageEventArgs(string text)
    {
        message = text;
    }
    public string Message
    {
        get
        {
            return message;
        }
    }
}
/// <summary>
/// What Notifier.RaiseChanged hands to Changed handlers: a record, a native resource and a phase,
/// stored as given.
/// </summary>
public class ContextEventArgs : EventArgs
{
    private CloneableRecord record;
    private NativeResource2 resource;
    private Phase phase;

    public ContextEventArgs(CloneableRecord record, NativeResource2 resource, Phase phase)
    {
        this.record = record;
        this.resource = resource;
        this.phase = phase;
    }
    public CloneableRecord Record
    {
        get
        {
            return record;
        }
    }
    public NativeResource2 Resource
    {
        get
        {
            return resource;
        }
    }
    public Phase Phase
    {
        get
        {
            return phase;
        }
    }
}
/// <summary>
/// Outside the assembly it is read-only; values are set through the internal fields, and a default
/// instance reads false, zero and each enum's zero value.
/// </summary>
public struct MeasurementSet
{
    internal bool EnabledValue;
    internal double ScaleValue;
    internal Direction SourceValue;
    internal long StartValue;
    internal long EndValue;
    internal double ThresholdValue;
    internal Rating TargetValue;
    public bool Enabled
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            return EnabledValue;
        }
    }
    public double Scale
    {
        get
        {
            return ScaleValue;
        }
    }
    public Direction Source
    {
        get
        {
            return SourceValue;
        }
    }
    public long Start
    {
        get
        {
            return StartValue;
        }
    }
    public long End
    {
        get
        {
            return EndValue;
        }
    }
    public double Threshold
    {
        get
        {
            return ThresholdValue;
        }
    }
    public Rating Target
    {
        get
        {
            return TargetValue;
        }
    }
}



/// <summary>
/// Managed side of a NotifierHandle, reached through the GCHandle kept in native memory. Every
/// subscription, raise and Finder access locks on the instance, so they never overlap.
/// </summary>
internal class Notifier
{
    private ArgsHandler failedHandler;
    private DataHandler changedHandler;
    private Finder finder;
    internal object Tag;
    internal event ArgsHandler Failed
    {
        add
        {
            using (new MonitorLock(this))
            {
                failedHandler = (ArgsHandler)Delegate.Combine(failedHandler, value);
            }
        }
        remove
        {
            using (new MonitorLock(this))
            {
                // Removing a handler that was never added leaves the list unchanged.
                failedHandler = (ArgsHandler)Delegate.Remove(failedHandler, value);
            }
        }
    }
    [SpecialName]
    internal void RaiseFailed(object sender, MessageEventArgs args)
    {
        // Handlers run with the lock held: another thread adding or removing a handler waits until
        // they return, while a handler on this thread can subscribe because Monitor is reentrant.
        // With no handler attached nothing happens.
        using (new MonitorLock(this))
        {
            ArgsHandler handler = failedHandler;
            if (!(handler == null))
            {
                handler.Invoke(sender, args);
            }
        }
    }
    internal event DataHandler Changed
    {
        add
        {
            using (new MonitorLock(this))
            {
                changedHandler = (DataHandler)Delegate.Combine(changedHandler, value);
            }
        }
        remove
        {
            using (new MonitorLock(this))
            {
                changedHandler = (DataHandler)Delegate.Remove(changedHandler, value);
            }
        }
    }
    [SpecialName]
    internal void RaiseChanged(object sender, ContextEventArgs args)
    {
        using (new MonitorLock(this))
        {
            DataHandler handler = changedHandler;
            if (!(handler == null))
            {
                handler.Invoke(sender, args);
            }
        }
    }
    internal Finder Finder
    {
        get
        {
            using (new MonitorLock(this))
            {
                return finder;
            }
        }
        set
        {
            using (new MonitorLock(this))
            {
                finder = value;
            }
        }
    }
}
public partial class NotifierHandle : IDisposable
{
    /// <summary>
    /// Null after DisposeCore; every accessor reaches the Notifier through this block.
    /// </summary>
    private unsafe NotifierData* native;
    private readonly object syncRoot;
    private int state;

    public unsafe NotifierHandle()
    {
        syncRoot = new object();
        // The native block is created first, then a new Notifier is held by a normal GCHandle so
        // it stays alive while only native memory refers to it.
        native = Module1.CreateNotifier();
        // The native block keeps its Notifier through a GCHandle stored at byte offset 44.
        *(int*)((byte*)native + 44) = (int)GCHandle.ToIntPtr(GCHandle.Alloc(new Notifier()));
    }
    /// <summary>
    /// The finalizer takes the same path as Dispose, so a handle that was never disposed still
    /// frees the GCHandle and the native block when collected.
    /// </summary>
    ~NotifierHandle()
    {
        DisposeCore(false);
    }
    /// <summary>
    /// Frees the Notifier's GCHandle and the native block at most once.
    /// </summary>
    protected virtual unsafe void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        using (new MonitorLock(syncRoot))
        {
            // The GCHandle is freed before Delete, while its slot in the block can still be read;
            // clearing native under syncRoot makes any later call, from Dispose or the finalizer,
            // do nothing.
            if (native != null)
            {
                GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)native + 44))).Free();
                Module1.Delete(native);
                native = null;
            }
        }
    }

    private unsafe void EnsureNotDisposed()
    {
        if (native == null)
        {
            throw new ObjectDisposedException("ExportProgressHandler");
        }
    }
    /// <summary>
    /// The returned wrapper does not own the block and is usable only until this handle is
    /// disposed, since DisposeCore deletes the block it points to.
    /// </summary>
    public unsafe NativeResource2 CreateNativeResource()
    {
        using (new MonitorLock(syncRoot))
        {
            NotifierData* pointer = native;
            if (pointer == null)
            {
                throw new System.ArgumentNullException();
            }
            return new NativeResource2(new IntPtr(pointer));
        }
    }
    /// <summary>
    /// Each access reads the GCHandle from the native block and resolves the Notifier under
    /// syncRoot, so DisposeCore cannot free the handle midway.
    /// </summary>
    public unsafe object Tag
    {
        get
        {
            using (new MonitorLock(syncRoot))
            {
                NotifierData* pointer = native;
                IntPtr handle = new System.IntPtr(*(int*)((byte*)pointer + 44));
                GCHandle gcHandle = (GCHandle)handle;
                return ((Notifier)gcHandle.Target).Tag;
            }
        }
        set
        {
            using (new MonitorLock(syncRoot))
            {
                NotifierData* pointer = native;
                IntPtr handle = new System.IntPtr(*(int*)((byte*)pointer + 44));
                GCHandle gcHandle = (GCHandle)handle;
                ((Notifier)gcHandle.Target).Tag = value;
            }
        }
    }
    public unsafe Finder Finder
    {
        get
        {
            using (new MonitorLock(syncRoot))
            {
                NotifierData* pointer = native;
                IntPtr handle = new System.IntPtr(*(int*)((byte*)pointer + 44));
                GCHandle gcHandle = (GCHandle)handle;
                return ((Notifier)gcHandle.Target).Finder;
            }
        }
        set
        {
            using (new MonitorLock(syncRoot))
            {
                NotifierData* pointer = native;
                IntPtr handle = new System.IntPtr(*(int*)((byte*)pointer + 44));
                GCHandle gcHandle = (GCHandle)handle;
                ((Notifier)gcHandle.Target).Finder = value;
            }
        }
    }
    public void Dispose()
    {
        DisposeCore(true);
        GC.SuppressFinalize(this);
    }
}

/// <summary>
/// Filled in by assembly code through the internal fields and exposed read-only.
/// </summary>
public class SummaryInfo
{
    internal string TitleText;
    internal string DescriptionText;
    internal bool HasWarningsFlag;
    internal bool HasErrorsFlag;
    internal int CountValue;
    internal string KeysValue;
    internal string CategoriesValue;
    internal string SourcesValue;
    internal string NotesValue;
    internal string RemarksValue;
    internal string TagsValue;

    internal SummaryInfo()
    {
    }
    public string Title
    {
        get
        {
            return TitleText;
        }
    }
    public string Description
    {
        get
        {
            return DescriptionText;
        }
    }
    public bool HasWarnings
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            return HasWarningsFlag;
        }
    }
    public bool HasErrors
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            return HasErrorsFlag;
        }
    }
    public int Count
    {
        get
        {
            return CountValue;
        }
    }
    public string Keys
    {
        get
        {
            return KeysValue;
        }
    }
    public string Categories
    {
        get
        {
            return CategoriesValue;
        }
    }
    public string Sources
    {
        get
        {
            return SourcesValue;
        }
    }
    public string Notes
    {
        get
        {
            return NotesValue;
        }
    }
    public string Remarks
    {
        get
        {
            return RemarksValue;
        }
    }
    public string Tags
    {
        get
        {
            return TagsValue;
        }
    }
}

public class SummaryMerger
{
    /// <summary>
    /// Builds a new summary: the warning and error flags are ORed across items, and each text field
    /// collects its distinct values in first-seen order before joining. Title, Description and
    /// Count are never set and stay null and zero. An empty array gives false flags and joins of
    /// empty lists; a null array or null element throws NullReferenceException.
    /// </summary>
    public static SummaryInfo Merge(SummaryInfo[] items)
    {
        SummaryInfo item;
        SummaryInfo merged = new SummaryInfo();
        int index;
        List<string> keys = new List<string>();
        List<string> categories = new List<string>();
        List<string> sources = new List<string>();
        List<string> notes = new List<string>();
        List<string> remarks = new List<string>();
        List<string> tags = new List<string>();
        merged.HasWarningsFlag = false;
        merged.HasErrorsFlag = false;
        index = 0;
        if (0 < items.Length)
        {
            do
            {
                item = items[index];
                if (item.HasWarningsFlag)
                {
                    merged.HasWarningsFlag = true;
                }
                if (item.HasErrorsFlag)
                {
                    merged.HasErrorsFlag = true;
                }
                string key = item.KeysValue;
                // List.Contains compares strings by value, so keys a, b, a leave the list as a, b;
                // a null key is added once as well.
                if (!keys.Contains(key))
                {
                    keys.Add(item.KeysValue);
                }
                string category = item.CategoriesValue;
                if (!categories.Contains(category))
                {
                    categories.Add(item.CategoriesValue);
                }
                string source = item.SourcesValue;
                if (!sources.Contains(source))
                {
                    sources.Add(item.SourcesValue);
                }
                Module1.AddUnique(notes, item.NotesValue);
                Module1.AddUnique(remarks, item.RemarksValue);
                Module1.AddUnique(tags, item.TagsValue);
                index = index + 1;
            }
            while (index < items.Length);
        }
        merged.KeysValue = Module1.JoinList(keys);
        merged.CategoriesValue = Module1.JoinList(categories);
        merged.SourcesValue = Module1.JoinList(sources);
        merged.NotesValue = Module1.JoinList(notes);
        merged.RemarksValue = Module1.JoinList(remarks);
        merged.TagsValue = Module1.JoinList(tags);
        return merged;
    }
}




/// <summary>
/// The numeric values order the ranks, so High &gt; Medium &gt; Low holds in comparisons and
/// casting to int gives 2, 1 and 0.
/// </summary>
public class RankDefinitions
{
    public enum Rank
    {
        High = 2,
        Medium = 1,
        Low = 0
    }
}
/// <summary>
/// String table built once in the constructor from .resources streams for a culture and each of its
/// parents; lookups afterwards only read the dictionary.
/// </summary>
public class ResourceTable
{
    private readonly Dictionary<string, string> entries = new Dictionary<string, string>();

    private void Load(string baseName, Assembly assembly, System.Globalization.CultureInfo culture)
    {
        IDictionaryEnumerator enumerator;
        StringBuilder resourceName;
        Assembly source;
        entries.Clear();
        // Walks from the given culture up its Parent chain to the invariant culture (LCID 127),
        // looking for a stream at each level. Example for culture de-AT and base X:
        // X.de-AT.resources in the de-AT satellite, then X.de.resources in the de satellite, then
        // X.resources in the assembly itself.
        while (true)
        {
            resourceName = new StringBuilder();
            resourceName.Append(baseName);
            source = assembly;
            if (culture.LCID != 127)
            {
                resourceName.Append(".");
                resourceName.Append(culture.Name);
                try
                {
                    // A missing satellite assembly throws; the catch turns that into a skipped
                    // level rather than a failed load.
                    source = assembly.GetSatelliteAssembly(culture);
                }
                catch (Exception)
                {
                    source = null;
                }
            }
            resourceName.Append(".resources");
            if (source != null)
            {
                Stream manifestResourceStream = source.GetManifestResourceStream(resourceName.ToString());
                if (manifestResourceStream != null)
                {
                    using (ResourceReader resourceReader = new ResourceReader(manifestResourceStream))
                    {
                        enumerator = resourceReader.GetEnumerator();
                        while (enumerator.MoveNext())
                        {
                            // Keys already added at a more specific culture are kept, so the
                            // closest culture's value wins; values are stored as their ToString
                            // text.
                            if (!entries.ContainsKey(enumerator.Key.ToString()))
                            {
                                entries.Add(enumerator.Key.ToString(), enumerator.Value.ToString());
                            }
                        }
                    }
                }
            }

            // The test comes after loading so the invariant level is read before the loop ends.
            if (culture.LCID == 127)
            {
                break;
            }
            culture = culture.Parent;
        }
    }
    public ResourceTable(string baseName)
    {
        // Uses the thread's CurrentCulture and the assembly that contains this code.
        Load(baseName, Assembly.GetExecutingAssembly(), Thread.CurrentThread.CurrentCulture);
    }
    public ResourceTable(string baseName, Assembly assembly)
    {
        Load(baseName, assembly, Thread.CurrentThread.CurrentCulture);
    }
    public ResourceTable(string baseName, Assembly assembly, System.Globalization.CultureInfo culture)
    {
        Load(baseName, assembly, culture);
    }
    /// <summary>
    /// A key missing at every level throws KeyNotFoundException; Lookup behaves the same way.
    /// </summary>
    public string this[string key]
    {
        get
        {
            return entries[key];
        }
    }
    public string Lookup(string key)
    {
        return entries[key];
    }
}


/// <summary>
/// Keeps one ResourceTable per base name, loaded once on first registration.
/// </summary>
public class LocalizationManager
{
    private readonly Dictionary<string, ResourceTable> tables = new Dictionary<string, ResourceTable>();
    public void RegisterExecuting(string baseName)
    {
        Register(baseName, Assembly.GetExecutingAssembly());
    }
    public void Register(string baseName, Assembly assembly)
    {
        // Null arguments throw; a base name already registered is left as it is, even when a
        // different assembly is passed.
        if (!(baseName == null) && !(assembly == null))
        {
            if (!tables.ContainsKey(baseName))
            {
                tables.Add(baseName, new ResourceTable(baseName, assembly));
            }
            return;
        }
        throw new ArgumentNullException();
    }
    /// <summary>
    /// An unregistered baseName throws KeyNotFoundException from the dictionary indexer, while a
    /// key the table lacks returns null instead.
    /// </summary>
    public string Translate(string key, string baseName)
    {
        ResourceTable table = tables[baseName];
        if (table == null)
        {
            throw new ArgumentException();
        }
        string text;
        try
        {
            text = table[key];
        }
        catch (KeyNotFoundException)
        {
            text = null;
        }
        return text;
    }
    public ResourceTable this[string baseName]
    {
        get
        {
            return tables[baseName];
        }
    }
}

public class Bootstrapper
{

    /// <summary>
    /// Module1.f runs first, then the strings are released before the service is uninitialized, the
    /// reverse of the order StartAll builds them up.
    /// </summary>
    public static void StopAll()
    {
        Module1.f();
        StringResources.Release();
        Module1.UninitializeService();
    }
    /// <summary>
    /// The service starts first, then default strings load and types are registered, and Module1.g
    /// runs last.
    /// </summary>
    public static void StartAll()
    {
        Module1.InitializeService();
        StringResources.InitializeDefault();
        TypeRegistry.RegisterTypes();
        Module1.g();
    }
}
