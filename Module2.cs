/*
 * Wraps native pointers in disposable managed classes and gathers process-wide helpers that call
 * into Module1. Each abstract handle base keeps one pointer behind a ReaderWriterLock. Readers get
 * the pointer through Handle, which throws once the pointer is cleared. Release, under the writer
 * lock, asks the subclass to free the pointer and clears it only on success, so a repeated Dispose
 * does nothing. The derived classes pass both disposing and non-disposing calls back to their base
 * DisposeCore. ErrorLogger holds static state: Initialize must run before LogException can find
 * the log folder, and Shutdown takes the same pieces down in reverse order.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Threading;


/// <summary>
/// Owns one NativeHandle4 pointer. Subclasses decide how to free it by overriding TryReleaseHandle,
/// while this class handles locking, disposal checks and clearing.
/// </summary>
public abstract class NativeHandleBase : IDisposable
{
    /// <summary>
    /// Null means released. Public reads go through Handle, so a cleared pointer shows up as
    /// ObjectDisposedException rather than as a null pointer.
    /// </summary>
    private unsafe NativeHandle4* handle;

    /// <summary>
    /// Handle and EnsureNotDisposed take this lock for reading and Release takes it for writing, so
    /// the pointer cannot be freed while one of those blocks is reading it.
    /// </summary>
    private readonly ReaderWriterLock handleLock = new ReaderWriterLock();

    /// <summary>
    /// Reads the pointer and checks for disposal under the reader lock. The pointer is returned
    /// after the lock is released, so a caller that needs it to stay valid across a native call
    /// must hold HandleLock itself.
    /// </summary>
    internal unsafe NativeHandle4* Handle
    {
        get
        {
            NativeHandle4* current;
            using (new ReaderLockGuard(this.handleLock))
            {
                this.EnsureNotDisposed();
                current = this.handle;
            }
            return current;
        }
    }

    /// <summary>
    /// Gives code in the assembly the same lock object, so it can hold a reader lock across its own
    /// use of Handle.
    /// </summary>
    internal System.Threading.ReaderWriterLock HandleLock
    {
        get
        {
            return this.handleLock;
        }
    }

    /// <summary>
    /// Returns the field with no lock and no disposal check, so it yields null after Release
    /// instead of throwing.
    /// </summary>
    private protected unsafe NativeHandle4* RawHandle
    {
        get
        {
            return this.handle;
        }
    }

    /// <summary>
    /// Stores the pointer before calling OnHandleCreated, so an override can already see it through
    /// RawHandle. The override runs from this constructor, before any derived constructor body.
    /// </summary>
    private protected unsafe NativeHandleBase(NativeHandle4* nativeHandle)
    {
        this.handle = nativeHandle;
        this.OnHandleCreated();
    }

    /// <summary>
    /// Used by the non-disposing path of DisposeCore, and it only releases when handleLock is
    /// non-null.
    /// </summary>
    private void ReleaseOnFinalize()
    {
        if (this.handleLock != null)
        {
            this.Release();
        }
    }

    private void ReleaseOnDestroy()
    {
        this.Release();
    }

    /// <summary>
    /// Subclasses free the native object here and return true on success. Returning false leaves
    /// the pointer stored, so a later Release tries again.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    private protected abstract unsafe bool TryReleaseHandle(NativeHandle4* nativeHandle);

    /// <summary>
    /// Both branches end in Release. Disposing goes straight there, and the other path goes through
    /// ReleaseOnFinalize and its lock check.
    /// </summary>
    protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.Release();
            return;
        }
        this.ReleaseOnFinalize();
    }

    /// <summary>
    /// Releases first and then tells the runtime not to finalize this object. A second Dispose
    /// finds the pointer null and does nothing.
    /// </summary>
    public void Dispose()
    {
        this.DisposeCore(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Takes a reader lock of its own. ReaderWriterLock lets the same thread nest reader locks, so
    /// calling this from inside Handle's reader lock is allowed. The exception carries an empty
    /// object name.
    /// </summary>
    private protected unsafe void EnsureNotDisposed()
    {
        using (new ReaderLockGuard(this.handleLock))
        {
            if (this.handle == null)
            {
                throw new ObjectDisposedException("");
            }
        }
    }

    /// <summary>
    /// Called once from the constructor and empty by default.
    /// </summary>
    private protected virtual void OnHandleCreated()
    {
    }

    /// <summary>
    /// Called under the writer lock after a successful TryReleaseHandle and before the field is
    /// cleared. An override still sees the old pointer through RawHandle, and no reader can enter
    /// meanwhile.
    /// </summary>
    private protected virtual void OnReleasing()
    {
    }

    /// <summary>
    /// Reads and releases the pointer inside one writer-locked block, so two threads disposing at
    /// once cannot both free it: the second one sees null. Nothing changes when the pointer is
    /// already null or TryReleaseHandle returns false.
    /// </summary>
    private protected unsafe void Release()
    {
        using (new WriterLockGuard(this.handleLock))
        {
            NativeHandle4* current = this.handle;
            if (current == null || !this.TryReleaseHandle(current))
            {
            }
            else
            {
                this.OnReleasing();
                this.handle = null;
            }
        }
    }
}

/// <summary>
/// Concrete NativeHandleBase whose release frees the NativeHandle4 through Module1.Deallocate.
/// </summary>
public class ConnectionHandle2 : NativeHandleBase
{
    internal unsafe ConnectionHandle2(NativeHandle4* nativeHandle) : base(nativeHandle)
    {
    }

    /// <summary>
    /// Always reports success, so Release clears the pointer after the first call and does not
    /// reach Deallocate again for this instance.
    /// </summary>
    private protected override unsafe bool TryReleaseHandle(NativeHandle4* nativeHandle)
    {
        Module1.Deallocate(nativeHandle);
        return true;
    }

    private void OnFinalize()
    {
    }

    private void OnDestroy()
    {
    }

    /// <summary>
    /// Passes either flag unchanged to NativeHandleBase.DisposeCore, which does the actual release.
    /// </summary>
    protected override void DisposeCore(bool disposing)
    {
        if (disposing)
        {
            try
            {
            }
            finally
            {
                base.DisposeCore(true);
            }
            return;
        }
        try
        {
        }
        finally
        {
            base.DisposeCore(false);
        }
    }
}

/// <summary>
/// Follows the same lock-and-release contract as NativeHandleBase, applied to a NativeBufferHandle
/// pointer.
/// </summary>
public abstract class NativeResourceBase3 : IDisposable
{
    /// <summary>
    /// Null once released. Handle turns that state into ObjectDisposedException.
    /// </summary>
    private unsafe NativeBufferHandle* handle;

    private readonly ReaderWriterLock handleLock = new ReaderWriterLock();

    /// <summary>
    /// Checks and reads under the reader lock. The pointer can be released after this returns
    /// unless the caller holds HandleLock.
    /// </summary>
    internal unsafe NativeBufferHandle* Handle
    {
        get
        {
            NativeBufferHandle* current;
            using (new ReaderLockGuard(this.handleLock))
            {
                this.EnsureNotDisposed();
                current = this.handle;
            }
            return current;
        }
    }

    internal System.Threading.ReaderWriterLock HandleLock
    {
        get
        {
            return this.handleLock;
        }
    }

    /// <summary>
    /// Reads the field without locking or checking, giving null after release.
    /// </summary>
    private protected unsafe NativeBufferHandle* RawHandle
    {
        get
        {
            return this.handle;
        }
    }

    /// <summary>
    /// The pointer is stored before the OnHandleCreated hook runs.
    /// </summary>
    private protected unsafe NativeResourceBase3(NativeBufferHandle* nativeHandle)
    {
        this.handle = nativeHandle;
        this.OnHandleCreated();
    }

    private void ReleaseOnFinalize()
    {
        if (this.handleLock != null)
        {
            this.Release();
        }
    }

    private void ReleaseOnDestroy()
    {
        this.Release();
    }

    /// <summary>
    /// Return false to keep the pointer stored for a later retry. Return true to have Release clear
    /// it.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    private protected abstract unsafe bool TryReleaseHandle(NativeBufferHandle* nativeHandle);

    /// <summary>
    /// Disposing releases directly, while the other path goes through the lock check in
    /// ReleaseOnFinalize.
    /// </summary>
    protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.Release();
            return;
        }
        this.ReleaseOnFinalize();
    }

    public void Dispose()
    {
        this.DisposeCore(true);
        GC.SuppressFinalize(this);
    }

    private protected unsafe void EnsureNotDisposed()
    {
        using (new ReaderLockGuard(this.handleLock))
        {
            if (this.handle == null)
            {
                throw new ObjectDisposedException("");
            }
        }
    }

    private protected virtual void OnHandleCreated()
    {
    }

    private protected virtual void OnReleasing()
    {
    }

    /// <summary>
    /// The whole read, release and clear happens under the writer lock, so only the first
    /// successful call frees the buffer.
    /// </summary>
    private protected unsafe void Release()
    {
        using (new WriterLockGuard(this.handleLock))
        {
            NativeBufferHandle* current = this.handle;
            if (current == null || !this.TryReleaseHandle(current))
            {
            }
            else
            {
                this.OnReleasing();
                this.handle = null;
            }
        }
    }
}

/// <summary>
/// Adds no state of its own and passes both disposing and non-disposing calls unchanged to
/// ManagedResourceBase.DisposeCore.
/// </summary>
public class NativeResourceChild : ManagedResourceBase
{
    private void OnFinalize()
    {
    }

    private void OnDestroy()
    {
    }

    protected override void DisposeCore(bool disposing)
    {
        if (disposing)
        {
            try
            {
            }
            finally
            {
                base.DisposeCore(true);
            }
            return;
        }
        try
        {
        }
        finally
        {
            base.DisposeCore(false);
        }
    }
}

/// <summary>
/// Holds process-wide settings in static fields and appends exception reports to an error log file.
/// Initialize and Shutdown bring the native library up and down around that state.
/// </summary>
public class ErrorLogger
{
    /// <summary>
    /// Set by Initialize and cleared by Shutdown. LogException reads the log folder from it.
    /// </summary>
    private static PathResolver paths;

    private static string caption;

    private static string extraText1;

    private static string extraText2;

    private static string extraText3;

    private static string extraText4;

    private static string extraText5;

    private static bool firstFlag;

    private static bool secondFlag;

    private static bool thirdFlag;

    /// <summary>
    /// Read by AllChecksPassed, which combines every entry.
    /// </summary>
    private static bool[] checks;

    private static int firstValue;

    private static int secondValue;

    /// <summary>
    /// Created in the static constructor. Every LogException call uses this same object for its
    /// ScopeGuard.
    /// </summary>
    private static readonly object syncRoot;

    public static PathResolver Paths
    {
        get
        {
            return ErrorLogger.paths;
        }
    }

    public static string Caption
    {
        get
        {
            return ErrorLogger.caption;
        }
        set
        {
            ErrorLogger.caption = value;
        }
    }

    public static bool FirstFlag
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            return ErrorLogger.firstFlag;
        }
    }

    public static bool SecondFlag
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            return ErrorLogger.secondFlag;
        }
    }

    public static bool ThirdFlag
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            return ErrorLogger.thirdFlag;
        }
    }

    public static int FirstValue
    {
        get
        {
            return ErrorLogger.firstValue;
        }
    }

    public static int SecondValue
    {
        get
        {
            return ErrorLogger.secondValue;
        }
    }

    /// <summary>
    /// Starts from true and ANDs in each entry of checks, so an empty array yields true. For {true,
    /// false, true} the second step makes the result false and it stays false. Every entry is
    /// visited, with no early exit.
    /// </summary>
    public static bool AllChecksPassed
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            int index;
            bool allPassed = true;
            index = 0;
            if (0 < ErrorLogger.checks.Length)
            {
                do
                {
                    allPassed = (ErrorLogger.checks[index] ? true : false) & allPassed;
                    index = index + 1;
                }
                while (index < ErrorLogger.checks.Length);
            }
            return allPassed;
        }
    }

    public ErrorLogger()
    {
    }

    /// <summary>
    /// A null exception gives "no message". ExternalFault and CodedException return their Message
    /// without logging. Any other exception is appended to the error log and then its Message is
    /// returned. A failure while opening or writing the file is caught and ignored, so logging
    /// never replaces the caller's exception.
    /// </summary>
    public static string LogException(Exception exception)
    {
        StreamWriter streamWriter;
        COMException comException;
        string message;
        streamWriter = null;
        string logPath = null;
        comException = null;
        if (exception == null)
        {
            message = "no message";
        }
        else if (!(exception is ExternalFault) && !(exception is CodedException))
        {
            using (new ScopeGuard(ErrorLogger.syncRoot))
            {
                try
                {
                    try
                    {
                        // Joins the Log entry of paths with the ErrorLog file name. If Initialize
                        // has not run, paths is null, this line throws, and the catch below
                        // swallows it, so nothing is written.
                        logPath = Path.Combine(ErrorLogger.paths[AppPathKind.Log], LogFileNames.Get(LogFileNames.FileNameKeys.ErrorLog));
                        // The true argument opens the file for appending and creates it if absent,
                        // so each report follows the earlier ones.
                        streamWriter = new StreamWriter(logPath, true);
                        // "F" is the full date and time pattern of the current culture.
                        streamWriter.WriteLine(DateTime.Now.ToString("F"));
                        streamWriter.WriteLine();
                        comException = exception as COMException;
                        if (comException != null)
                        {
                            // {1:X08} prints ErrorCode as eight uppercase hex digits. For example,
                            // 255 becomes 000000FF, and a negative code shows its 32-bit
                            // two's-complement form.
                            streamWriter.WriteLine("{0} [{1:X08}] ({2})", exception.Message, comException.ErrorCode, exception.GetType().ToString());
                        }
                        else
                        {
                            streamWriter.WriteLine("{0} ({1})", exception.Message, exception.GetType().ToString());
                        }
                        streamWriter.WriteLine();
                        streamWriter.WriteLine(exception.StackTrace);
                        // The dashed line separates one report from the next in the shared file.
                        streamWriter.WriteLine("--------");
                    }
                    catch (Exception)
                    {
                    }
                }
                finally
                {
                    // Runs whether or not writing failed. streamWriter stays null when its
                    // constructor threw, and then nothing is closed.
                    if (streamWriter != null)
                    {
                        streamWriter.Close();
                        streamWriter.Dispose();
                    }
                }
                // Read after the write attempt, whatever its outcome.
                message = exception.Message;
            }
        }
        else
        {
            message = exception.Message;
        }
        return message;
    }

    /// <summary>
    /// Marshal.ThrowExceptionForHR throws the exception mapped from a failing (negative) HRESULT
    /// and returns normally otherwise. The code comes from Module1.GetLastHResult.
    /// </summary>
    public static unsafe void ThrowIfFailed()
    {
        Marshal.ThrowExceptionForHR(Module1.GetLastHResult());
    }

    /// <summary>
    /// Disposes and clears paths only when it is set, then calls the Module1 teardown steps in the
    /// reverse of Initialize's order. A second call skips the dispose but repeats the Module1
    /// calls.
    /// </summary>
    public static unsafe void Shutdown()
    {
        if (ErrorLogger.paths != null)
        {
            IDisposable disposable = ErrorLogger.paths;
            if (disposable != null)
            {
                disposable.Dispose();
            }
            ErrorLogger.paths = null;
        }
        Module1.ReleaseGlobals();
        Module1.UninitializeCore();
        Module1.UninitializeRuntime();
    }

    /// <summary>
    /// Brings up the runtime, then the core, then builds paths from Module1.GetConfiguration, then
    /// the globals. LogException depends on paths being set here.
    /// </summary>
    public static unsafe void Initialize()
    {
        Module1.InitializeRuntime();
        Module1.InitializeCore();
        ErrorLogger.paths = new PathResolver(Module1.GetConfiguration());
        Module1.InitializeGlobals();
    }

    /// <summary>
    /// Collects and then waits for pending finalizers, so any finalizer work has finished before
    /// NativeHeap.Compact is called.
    /// </summary>
    public static void ForceCollect()
    {
        GC.Collect();
        GC.WaitForPendingFinalizers();
        NativeHeap.Compact();
    }

    /// <summary>
    /// Runs before the first use of ErrorLogger, so syncRoot exists before any LogException call.
    /// </summary>
    static ErrorLogger()
    {
        ErrorLogger.syncRoot = new object();
    }
}

/// <summary>
/// Application exception that carries an unsigned error code. Constructors that take no code store
/// one fixed default.
/// </summary>
public class HResultException : ApplicationException
{
    private uint errorCode;

    /// <summary>
    /// errorCode is not read from info, so an instance built this way reports 0.
    /// </summary>
    public HResultException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }

    public HResultException(string message, Exception innerException) : base(message, innerException)
    {
        // Uses the same default code as the message-only and parameterless constructors.
        this.errorCode = 2147549183;
    }

    /// <summary>
    /// The only constructor that stores a caller-supplied code.
    /// </summary>
    public HResultException(string message, uint code) : base(message)
    {
        this.errorCode = code;
    }

    public HResultException(string message) : base(message)
    {
        this.errorCode = 2147549183;
    }

    public HResultException()
    {
        this.errorCode = 2147549183;
    }

    /// <summary>
    /// Stored as uint, so codes with the top bit set read as large positive numbers here, whereas
    /// COMException.ErrorCode is a signed int.
    /// </summary>
    public uint ErrorCode
    {
        get
        {
            return this.errorCode;
        }
    }
}

/// <summary>
/// Application exception with a message and no extra data.
/// </summary>
public class ApplicationError : ApplicationException
{
    public ApplicationError(string message) : base(message)
    {
    }

    public ApplicationError()
    {
    }
}

/// <summary>
/// A pointer cast keeps the address and only changes the type GuidStore receives.
/// </summary>
public class NativeAdapter : GuidStore
{
    internal unsafe NativeAdapter(NativeDescriptor* descriptor) : base((DriveHandle*)descriptor)
    {
    }
}

/// <summary>
/// Takes a NativeLayout pointer and retypes it twice on the way to GuidStore: first as
/// NativeDescriptor here, then as DriveHandle in NativeAdapter. The address itself is passed
/// unchanged.
/// </summary>
public class NativeMapping : NativeAdapter
{
    public unsafe NativeMapping(NativeLayout* layout) : base((NativeDescriptor*)layout)
    {
    }

    private void OnFinalize()
    {
    }

    private void OnDestroy()
    {
    }

    /// <summary>
    /// Passes either flag unchanged to the base Dispose(bool).
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            try
            {
            }
            finally
            {
                base.Dispose(true);
            }
            return;
        }
        try
        {
        }
        finally
        {
            base.Dispose(false);
        }
    }
}

/// <summary>
/// Static pass-throughs to Module1. The U1 attributes marshal the bool results as one byte when the
/// methods are called across a native boundary.
/// </summary>
public class RuntimeFacade
{
    public static void SetLevel(int level)
    {
        Module1.SetLevel(level);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool IsAvailable()
    {
        return Module1.IsAvailable();
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool HasPendingWork()
    {
        return Module1.HasPendingWork();
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool IsReady()
    {
        return Module1.IsReady();
    }

    public RuntimeFacade()
    {
    }
}

/// <summary>
/// Applies the NativeHandleBase contract to a NativeObject3 pointer: reads under a reader lock, and
/// release under a writer lock.
/// </summary>
public abstract class NativeObjectHandle : IDisposable
{
    private unsafe NativeObject3* handle;

    private readonly ReaderWriterLock handleLock = new ReaderWriterLock();

    /// <summary>
    /// Throws ObjectDisposedException after release. The pointer is only protected while the caller
    /// also holds HandleLock.
    /// </summary>
    internal unsafe NativeObject3* Handle
    {
        get
        {
            NativeObject3* current;
            using (new ReaderLockGuard(this.handleLock))
            {
                this.EnsureNotDisposed();
                current = this.handle;
            }
            return current;
        }
    }

    internal System.Threading.ReaderWriterLock HandleLock
    {
        get
        {
            return this.handleLock;
        }
    }

    private protected unsafe NativeObject3* RawHandle
    {
        get
        {
            return this.handle;
        }
    }

    private protected unsafe NativeObjectHandle(NativeObject3* nativeHandle)
    {
        this.handle = nativeHandle;
        this.OnHandleCreated();
    }

    private void ReleaseOnFinalize()
    {
        if (this.handleLock != null)
        {
            this.Release();
        }
    }

    private void ReleaseOnDestroy()
    {
        this.Release();
    }

    /// <summary>
    /// Subclasses free the NativeObject3 here. Only a true result clears the stored pointer.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    private protected abstract unsafe bool TryReleaseHandle(NativeObject3* nativeHandle);

    protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.Release();
            return;
        }
        this.ReleaseOnFinalize();
    }

    public void Dispose()
    {
        this.DisposeCore(true);
        GC.SuppressFinalize(this);
    }

    private protected unsafe void EnsureNotDisposed()
    {
        using (new ReaderLockGuard(this.handleLock))
        {
            if (this.handle == null)
            {
                throw new ObjectDisposedException("");
            }
        }
    }

    private protected virtual void OnHandleCreated()
    {
    }

    private protected virtual void OnReleasing()
    {
    }

    /// <summary>
    /// The first successful release clears the field, and later calls see null and return.
    /// </summary>
    private protected unsafe void Release()
    {
        using (new WriterLockGuard(this.handleLock))
        {
            NativeObject3* current = this.handle;
            if (current == null || !this.TryReleaseHandle(current))
            {
            }
            else
            {
                this.OnReleasing();
                this.handle = null;
            }
        }
    }
}

/// <summary>
/// Passes both disposing and non-disposing calls unchanged to NativeCounterBase.DisposeCore.
/// </summary>
public class ResourceCounter : NativeCounterBase
{
    private void OnFinalize()
    {
    }

    private void OnDestroy()
    {
    }

    protected override void DisposeCore(bool disposing)
    {
        if (disposing)
        {
            try
            {
            }
            finally
            {
                base.DisposeCore(true);
            }
            return;
        }
        try
        {
        }
        finally
        {
            base.DisposeCore(false);
        }
    }
}

/// <summary>
/// Applies the same lock-and-release contract to a NativeToken pointer.
/// </summary>
public abstract class NativeHandleHolder : IDisposable
{
    private unsafe NativeToken* handle;

    private readonly ReaderWriterLock handleLock = new ReaderWriterLock();

    /// <summary>
    /// Reader-locked read that throws once the token has been released.
    /// </summary>
    internal unsafe NativeToken* Handle
    {
        get
        {
            NativeToken* current;
            using (new ReaderLockGuard(this.handleLock))
            {
                this.EnsureNotDisposed();
                current = this.handle;
            }
            return current;
        }
    }

    internal System.Threading.ReaderWriterLock HandleLock
    {
        get
        {
            return this.handleLock;
        }
    }

    private protected unsafe NativeToken* RawHandle
    {
        get
        {
            return this.handle;
        }
    }

    private protected unsafe NativeHandleHolder(NativeToken* nativeHandle)
    {
        this.handle = nativeHandle;
        this.OnHandleCreated();
    }

    private void ReleaseOnFinalize()
    {
        if (this.handleLock != null)
        {
            this.Release();
        }
    }

    private void ReleaseOnDestroy()
    {
        this.Release();
    }

    /// <summary>
    /// A false result leaves the token stored, so a later Dispose tries again.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    private protected abstract unsafe bool TryReleaseHandle(NativeToken* nativeHandle);

    protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.Release();
            return;
        }
        this.ReleaseOnFinalize();
    }

    public void Dispose()
    {
        this.DisposeCore(true);
        GC.SuppressFinalize(this);
    }

    private protected unsafe void EnsureNotDisposed()
    {
        using (new ReaderLockGuard(this.handleLock))
        {
            if (this.handle == null)
            {
                throw new ObjectDisposedException("");
            }
        }
    }

    private protected virtual void OnHandleCreated()
    {
    }

    private protected virtual void OnReleasing()
    {
    }

    /// <summary>
    /// Only a non-null token with a successful TryReleaseHandle triggers OnReleasing and clears the
    /// field.
    /// </summary>
    private protected unsafe void Release()
    {
        using (new WriterLockGuard(this.handleLock))
        {
            NativeToken* current = this.handle;
            if (current == null || !this.TryReleaseHandle(current))
            {
            }
            else
            {
                this.OnReleasing();
                this.handle = null;
            }
        }
    }
}

/// <summary>
/// Passes either flag unchanged to NativeHandleParent.DisposeCore.
/// </summary>
public class NativeHandleDerived : NativeHandleParent
{
    private void OnFinalize()
    {
    }

    private void OnDestroy()
    {
    }

    protected override void DisposeCore(bool disposing)
    {
        if (disposing)
        {
            try
            {
            }
            finally
            {
                base.DisposeCore(true);
            }
            return;
        }
        try
        {
        }
        finally
        {
            base.DisposeCore(false);
        }
    }
}

/// <summary>
/// Applies the same lock-and-release contract to a NativeSession2 pointer.
/// </summary>
public abstract class NativeSessionBase : IDisposable
{
    private unsafe NativeSession2* handle;

    private readonly ReaderWriterLock handleLock = new ReaderWriterLock();

    /// <summary>
    /// Reader-locked read with a disposal check. Callers hold HandleLock if the session must stay
    /// valid afterwards.
    /// </summary>
    internal unsafe NativeSession2* Handle
    {
        get
        {
            NativeSession2* current;
            using (new ReaderLockGuard(this.handleLock))
            {
                this.EnsureNotDisposed();
                current = this.handle;
            }
            return current;
        }
    }

    internal System.Threading.ReaderWriterLock HandleLock
    {
        get
        {
            return this.handleLock;
        }
    }

    private protected unsafe NativeSession2* RawHandle
    {
        get
        {
            return this.handle;
        }
    }

    private protected unsafe NativeSessionBase(NativeSession2* nativeHandle)
    {
        this.handle = nativeHandle;
        this.OnHandleCreated();
    }

    private void ReleaseOnFinalize()
    {
        if (this.handleLock != null)
        {
            this.Release();
        }
    }

    private void ReleaseOnDestroy()
    {
        this.Release();
    }

    /// <summary>
    /// Subclasses close the session here and return whether it was freed.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    private protected abstract unsafe bool TryReleaseHandle(NativeSession2* nativeHandle);

    protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.Release();
            return;
        }
        this.ReleaseOnFinalize();
    }

    public void Dispose()
    {
        this.DisposeCore(true);
        GC.SuppressFinalize(this);
    }

    private protected unsafe void EnsureNotDisposed()
    {
        using (new ReaderLockGuard(this.handleLock))
        {
            if (this.handle == null)
            {
                throw new ObjectDisposedException("");
            }
        }
    }

    private protected virtual void OnHandleCreated()
    {
    }

    private protected virtual void OnReleasing()
    {
    }

    /// <summary>
    /// The writer lock keeps readers out while the session is freed and cleared.
    /// </summary>
    private protected unsafe void Release()
    {
        using (new WriterLockGuard(this.handleLock))
        {
            NativeSession2* current = this.handle;
            if (current == null || !this.TryReleaseHandle(current))
            {
            }
            else
            {
                this.OnReleasing();
                this.handle = null;
            }
        }
    }
}

/// <summary>
/// Passes either flag unchanged to NativeSessionParent.DisposeCore.
/// </summary>
public class NativeSessionDerived : NativeSessionParent
{
    private void OnFinalize()
    {
    }

    private void OnDestroy()
    {
    }

    protected override void DisposeCore(bool disposing)
    {
        if (disposing)
        {
            try
            {
            }
            finally
            {
                base.DisposeCore(true);
            }
            return;
        }
        try
        {
        }
        finally
        {
            base.DisposeCore(false);
        }
    }
}

/// <summary>
/// Applies the same lock-and-release contract to a NativeContext3 pointer.
/// </summary>
public abstract class NativeContextBase : IDisposable
{
    private unsafe NativeContext3* handle;

    private readonly ReaderWriterLock handleLock = new ReaderWriterLock();

    /// <summary>
    /// Throws ObjectDisposedException once the context pointer has been cleared.
    /// </summary>
    internal unsafe NativeContext3* Handle
    {
        get
        {
            NativeContext3* current;
            using (new ReaderLockGuard(this.handleLock))
            {
                this.EnsureNotDisposed();
                current = this.handle;
            }
            return current;
        }
    }

    internal System.Threading.ReaderWriterLock HandleLock
    {
        get
        {
            return this.handleLock;
        }
    }

    private protected unsafe NativeContext3* RawHandle
    {
        get
        {
            return this.handle;
        }
    }

    private protected unsafe NativeContextBase(NativeContext3* nativeHandle)
    {
        this.handle = nativeHandle;
        this.OnHandleCreated();
    }

    private void ReleaseOnFinalize()
    {
        if (this.handleLock != null)
        {
            this.Release();
        }
    }

    private void ReleaseOnDestroy()
    {
        this.Release();
    }

    /// <summary>
    /// Subclasses free the context here. False keeps it stored for a retry.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    private protected abstract unsafe bool TryReleaseHandle(NativeContext3* nativeHandle);

    protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.Release();
            return;
        }
        this.ReleaseOnFinalize();
    }

    public void Dispose()
    {
        this.DisposeCore(true);
        GC.SuppressFinalize(this);
    }

    private protected unsafe void EnsureNotDisposed()
    {
        using (new ReaderLockGuard(this.handleLock))
        {
            if (this.handle == null)
            {
                throw new ObjectDisposedException("");
            }
        }
    }

    private protected virtual void OnHandleCreated()
    {
    }

    private protected virtual void OnReleasing()
    {
    }

    /// <summary>
    /// A null pointer or a failed TryReleaseHandle leaves the state unchanged.
    /// </summary>
    private protected unsafe void Release()
    {
        using (new WriterLockGuard(this.handleLock))
        {
            NativeContext3* current = this.handle;
            if (current == null || !this.TryReleaseHandle(current))
            {
            }
            else
            {
                this.OnReleasing();
                this.handle = null;
            }
        }
    }
}

/// <summary>
/// Passes either flag unchanged to NativeContextParent.DisposeCore.
/// </summary>
public class NativeContextDerived : NativeContextParent
{
    private void OnFinalize()
    {
    }

    private void OnDestroy()
    {
    }

    protected override void DisposeCore(bool disposing)
    {
        if (disposing)
        {
            try
            {
            }
            finally
            {
                base.DisposeCore(true);
            }
            return;
        }
        try
        {
        }
        finally
        {
            base.DisposeCore(false);
        }
    }
}

/// <summary>
/// Mutable pair of public fields with no validation. A new instance has a null Name and a Weight of
/// 0.
/// </summary>
public class NamedItem
{
    public string Name;

    public int Weight;

    public NamedItem()
    {
    }
}

/// <summary>
/// DefaultMember("Item") marks the ArrayList indexer as the default member, so languages that use
/// default members can index the list directly. It adds no members of its own.
/// </summary>
[DefaultMember("Item")]
public class ObjectList : System.Collections.ArrayList
{
    public ObjectList()
    {
    }
}

/// <summary>
/// Holds a native device pointer and two cursor pointers, all null after construction. CloseSession
/// and SetOption act on the device only when it is set, while Enabled and Level act on the shared
/// configuration rather than on this session's device.
/// </summary>
public class DeviceSession2 : IDisposable
{
    private bool isOpen;

    private int count;

    private unsafe NativeDeviceHandle* device;

    private unsafe NativeCursor2* firstCursor;

    private unsafe NativeCursor2* secondCursor;

    /// <summary>
    /// Negative results are failures and throw through CodedException.Throw with a message from
    /// Module1.GetTypeResourceString. Zero and positive results pass.
    /// </summary>
    private unsafe void ThrowOnFailure(int result, DeviceRequest request, char* message)
    {
        if (result < 0)
        {
            CodedException.Throw(Module1.GetTypeResourceString(request, message));
        }
    }

    private void OnFinalize()
    {
    }

    private void OnDestroy()
    {
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Accepts values 1 through 9 inclusive. For example, 0 and 10 give false and 9 gives true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public bool IsWithinRange(ImageQuality quality)
    {
        bool inRange;
        if ((int)quality > 0 && (int)quality <= 9)
        {
            inRange = true;
        }
        else
        {
            inRange = false;
        }
        return inRange;
    }

    /// <summary>
    /// Performs the same 1 to 9 test as IsWithinRange, starting from false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public bool IsInRange(ImageQuality quality)
    {
        bool inRange = false;
        if ((int)quality > 0 && (int)quality <= 9)
        {
            inRange = true;
        }
        return inRange;
    }

    /// <summary>
    /// Only suppresses finalization. No native pointer is released here.
    /// </summary>
    protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            GC.SuppressFinalize(this);
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool IsOpen()
    {
        return this.isOpen;
    }

    public void Dispose()
    {
        this.DisposeCore(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Reads the device pointer inside a ScopeGuard on this instance and closes it only when it is
    /// non-null.
    /// </summary>
    public unsafe void CloseSession()
    {
        using (new ScopeGuard(this))
        {
            NativeDeviceHandle* current = this.device;
            if (current != null)
            {
                Module1.CloseDevice(current);
            }
        }
    }

    /// <summary>
    /// Uses the same null guard as CloseSession and forwards the flag to the device.
    /// </summary>
    public unsafe void SetOption([MarshalAs(UnmanagedType.U1)] bool enabled)
    {
        using (new ScopeGuard(this))
        {
            NativeDeviceHandle* current = this.device;
            if (current != null)
            {
                Module1.SetDeviceOption(current, enabled);
            }
        }
    }

    /// <summary>
    /// Every pointer starts null and count starts at 0, so CloseSession and SetOption do nothing
    /// until device is set.
    /// </summary>
    public unsafe DeviceSession2()
    {
        this.isOpen = false;
        this.secondCursor = null;
        this.firstCursor = null;
        this.device = null;
        this.count = 0;
    }

    /// <summary>
    /// Reads the Enabled option from the shared configuration, and any nonzero value counts as true
    /// (for example, 2 gives true). The setter always writes 1 or 0.
    /// </summary>
    public unsafe bool Enabled
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            bool enabled;
            if (Module1.GetOption(Module1.GetConfiguration(), DeviceOption.Enabled) != 0L)
            {
                enabled = true;
            }
            else
            {
                enabled = false;
            }
            return enabled;
        }
        [param: MarshalAs(UnmanagedType.U1)]
        set
        {
            int optionValue;
            if (!value)
            {
                optionValue = 0;
            }
            else
            {
                optionValue = 1;
            }
            Module1.SetOption(Module1.GetConfiguration(), DeviceOption.Enabled, (long)optionValue);
        }
    }

    /// <summary>
    /// The option is stored as a long. The getter narrows it with a cast to int, and the setter
    /// widens the int back to long.
    /// </summary>
    public unsafe int Level
    {
        get
        {
            return (int)Module1.GetOption(Module1.GetConfiguration(), DeviceOption.Level);
        }
        set
        {
            Module1.SetOption(Module1.GetConfiguration(), DeviceOption.Level, (long)value);
        }
    }
}

/// <summary>
/// Immutable name and device pair that can only be built inside the assembly.
/// </summary>
public class NamedTarget
{
    private string name;

    private DeviceInfo device;

    public string Name
    {
        get
        {
            return this.name;
        }
    }

    public DeviceInfo Device
    {
        get
        {
            return this.device;
        }
    }

    internal NamedTarget(string name, DeviceInfo device)
    {
        this.name = name;
        this.device = device;
    }
}

/// <summary>
/// Immutable label and offset pair that can only be built inside the assembly.
/// </summary>
public class LabeledOffset
{
    private string label;

    private long offset;

    public string Label
    {
        get
        {
            return this.label;
        }
    }

    public long Offset
    {
        get
        {
            return this.offset;
        }
    }

    internal LabeledOffset(string label, long offset)
    {
        this.label = label;
        this.offset = offset;
    }
}

/// <summary>
/// Stores four edges exactly as given, with no check that left is at most right or top is at most
/// bottom. The default value has all four edges at 0.
/// </summary>
public struct RectBounds
{
    private int left;

    private int top;

    private int right;

    private int bottom;

    public int Left
    {
        get
        {
            return this.left;
        }
    }

    public int Top
    {
        get
        {
            return this.top;
        }
    }

    public int Right
    {
        get
        {
            return this.right;
        }
    }

    public int Bottom
    {
        get
        {
            return this.bottom;
        }
    }

    internal RectBounds(int left, int top, int right, int bottom)
    {
        this.left = left;
        this.top = top;
        this.right = right;
        this.bottom = bottom;
    }
}

/// <summary>
/// Event data that exposes one payload set at construction.
/// </summary>
public class ItemEventArgs : EventArgs
{
    private EventPayload payload;

    internal ItemEventArgs(EventPayload payload)
    {
        this.payload = payload;
    }

    public EventPayload Payload
    {
        get
        {
            return this.payload;
        }
    }
}

/// <summary>
/// Event data for a region change. The bounds are copied by value because RectBounds is a struct,
/// and the start and end times are stored without checking their order.
/// </summary>
public class RegionChangedEventArgs : EventArgs
{
    private RectBounds bounds;

    private ChannelInfo channel;

    private long startTime;

    private long endTime;

    public RectBounds Bounds
    {
        get
        {
            return this.bounds;
        }
    }

    public ChannelInfo Channel
    {
        get
        {
            return this.channel;
        }
    }

    public long StartTime
    {
        get
        {
            return this.startTime;
        }
    }

    public long EndTime
    {
        get
        {
            return this.endTime;
        }
    }

    internal RegionChangedEventArgs(RectBounds bounds, ChannelInfo channel, long startTime, long endTime)
    {
        this.bounds = bounds;
        this.channel = channel;
        this.startTime = startTime;
        this.endTime = endTime;
    }
}

