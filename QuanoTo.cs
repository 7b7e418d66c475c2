/*
 * Wraps native pointers behind lock-guarded owner classes, and adds an exception type, a path
 * resolver and two read-only option holders. Each abstract base class keeps one pointer and one
 * ReaderWriterLock. Handle and EnsureOpen read the pointer under a ReaderLockGuard and throw
 * ObjectDisposedException once it is null. ReleaseHandle takes the same lock through
 * WriterLockGuard, runs OnClosing and then clears the pointer, so a reader never sees a
 * half-closed object. The subclasses forward Dispose and pointers to their bases, and the native
 * structs hand their work to Module1.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.VisualC;

/// <summary>
/// Holds a writer lock on a ReaderWriterLock from construction until Dispose, so callers can write
/// it as a try/finally scope. If the calling thread already holds a reader lock, the guard upgrades
/// that lock instead of taking a new one, and Dispose puts the thread back in the state it was in
/// before.
/// </summary>
internal class WriterLockGuard : IDisposable
{
    /// <summary>
    /// Set only after the lock has been acquired or upgraded. If the timeout expires,
    /// ReaderWriterLock throws first and this field stays null.
    /// </summary>
    private ReaderWriterLock heldLock;
    /// <summary>
    /// Returned by UpgradeToWriterLock and needed by DowngradeFromWriterLock to restore the
    /// thread's reader lock count. It is only meaningful when upgraded is true.
    /// </summary>
    private LockCookie cookie;
    /// <summary>
    /// Chooses between downgrade and full release in Release.
    /// </summary>
    private bool upgraded;

    /// <summary>
    /// Holds the same acquisition steps as the constructors, using the timeout given by the caller.
    /// </summary>
    private void Acquire(ReaderWriterLock readerWriterLock, int timeout)
    {
      // A thread that holds a reader lock and calls AcquireWriterLock waits on itself, so an
      // infinite timeout would never return. Upgrading avoids that wait and records how to go
      // back.
      if (readerWriterLock.IsReaderLockHeld)
      {
        LockCookie upgradeCookie = readerWriterLock.UpgradeToWriterLock(timeout);
        this.cookie = upgradeCookie;
        this.upgraded = true;
      }
      else
        readerWriterLock.AcquireWriterLock(timeout);
      this.heldLock = readerWriterLock;
    }

    /// <summary>
    /// The timeout is in milliseconds, as ReaderWriterLock expects. If it expires, the lock call
    /// throws out of the constructor, no guard is returned and nothing needs releasing.
    /// </summary>
    public WriterLockGuard(ReaderWriterLock readerWriterLock, int timeout)
    {
      if (readerWriterLock.IsReaderLockHeld)
      {
        LockCookie upgradeCookie = readerWriterLock.UpgradeToWriterLock(timeout);
        this.cookie = upgradeCookie;
        this.upgraded = true;
      }
      else
        readerWriterLock.AcquireWriterLock(timeout);
      this.heldLock = readerWriterLock;
    }

    /// <summary>
    /// Waits with Timeout.Infinite. This form is the one that ReleaseHandle in the base classes
    /// below uses.
    /// </summary>
    public WriterLockGuard(ReaderWriterLock readerWriterLock)
    {
      if (readerWriterLock.IsReaderLockHeld)
      {
        LockCookie upgradeCookie = readerWriterLock.UpgradeToWriterLock(Timeout.Infinite);
        this.cookie = upgradeCookie;
        this.upgraded = true;
      }
      else
        readerWriterLock.AcquireWriterLock(Timeout.Infinite);
      this.heldLock = readerWriterLock;
    }

    /// <summary>
    /// Undoes exactly what the constructor did. An upgraded lock is downgraded back to the reader
    /// lock the thread held before, and a fresh writer lock is released outright.
    /// </summary>
    private void Release()
    {
      if (this.upgraded)
        this.heldLock.DowngradeFromWriterLock(ref this.cookie);
      else
        this.heldLock.ReleaseWriterLock();
    }

    /// <summary>
    /// Releases only when disposing is true. The class has no finalizer, so the false path does
    /// nothing.
    /// </summary>
    protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
        this.Release();
    }

    /// <summary>
    /// Each call releases or downgrades once more. Every guard should therefore be disposed exactly
    /// once, as the finally blocks in this file do.
    /// </summary>
    public void Dispose()
    {
      this.DisposeCore(true);
      GC.SuppressFinalize(this);
    }
}

/// <summary>
/// Fault carrying an error code, an optional sub-code and a free-text detail, with ToString
/// producing one colon-separated line.
/// </summary>
public class CodedException : ExternalFault
{
    private string detail;
    /// <summary>
    /// Holds one colon, the same character FormatCode writes between fields.
    /// </summary>
    private static char[] separators = new char[1] { ':' };

    /// <summary>
    /// Builds "code:checksum:detail:message". Code and checksum are padded to eight uppercase hex
    /// digits. For example, code 255, message "AB" and detail null give "000000FF:00000083::AB",
    /// because string.Format writes a null argument as an empty string and 0x41 + 0x42 = 0x83.
    /// </summary>
    private static string FormatCode(int code, string message, string detail)
    {
      object[] args = new object[4];
      args[0] = code;
      args[1] = Checksum(message);
      args[2] = detail;
      args[3] = message;
      return string.Format("{0:X8}:{1:X8}:{2}:{3}", args);
    }

    /// <summary>
    /// Adds up the UTF-16 code units of the text and keeps the low 32 bits, so the result fits the
    /// eight-digit field in FormatCode. Null and empty text both give 0, and so do texts whose
    /// characters add up to a multiple of 2^32.
    /// </summary>
    private static long Checksum(string text)
    {
      if (text == null)
        return 0L;
      long sum = 0L;
      char[] chars = text.ToCharArray();
      int index = 0;
      int length = chars.Length;
      if (0 < length)
      {
        do
        {
          // The addition binds tighter than &, so each step is (char + sum) masked to 32 bits, and
          // the sum wraps instead of growing past uint.MaxValue.
          sum = chars[index] + sum & uint.MaxValue;
          ++index;
        }
        while (index < length);
      }
      return sum;
    }

    /// <summary>
    /// Only this constructor sets detail. The other two leave Detail null, which prints as an empty
    /// third field in ToString.
    /// </summary>
    public CodedException(string message, int code, int subCode, string detail)
      : base(message, code, subCode)
    {
      this.detail = detail;
    }

    public CodedException(string message, int code, int subCode)
      : base(message, code, subCode)
    {
    }

    public CodedException(string message, int code)
      : base(message, code)
    {
    }

    /// <summary>
    /// The code comes from the base class's GetErrorCode. The checksum is taken over Message as it
    /// is at the time of the call.
    /// </summary>
    public override string ToString()
    {
      return CodedException.FormatCode(this.GetErrorCode(), this.Message, this.Detail);
    }

    public string Detail
    {
      get
      {
        return this.detail;
      }
    }
}

/// <summary>
/// Owns a NativeHandle3 pointer for as long as IsValidHandle accepts it and it has not been
/// released. Reads take the reader side of handleLock and release takes the writer side. After
/// ReleaseHandle every accessor except RawHandle throws ObjectDisposedException.
/// </summary>
public abstract class NativeHandleBase3 : IDisposable
{
    /// <summary>
    /// Null means closed. It is written only by the constructor and by ReleaseHandle.
    /// </summary>
    private unsafe NativeHandle3* handle;
    /// <summary>
    /// Readonly and created with the object, so it exists before the constructor body runs and is
    /// never swapped.
    /// </summary>
    private readonly ReaderWriterLock handleLock = new ReaderWriterLock();

    /// <summary>
    /// Lets the subclass refuse to close a pointer. When this returns false, ReleaseHandle leaves
    /// the pointer set and the object stays open.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    private protected abstract unsafe bool IsValidHandle(NativeHandle3* handle);

    /// <summary>
    /// Takes a reader lock and calls EnsureOpen, which takes a second, nested reader lock.
    /// ReaderWriterLock counts reader locks per thread, so the nesting does not block.
    /// </summary>
    internal unsafe NativeHandle3* Handle
    {
      get
      {
        ReaderLockGuard guard = null;
        NativeHandle3* current;
        try
        {
          guard = new ReaderLockGuard(this.handleLock);
          this.EnsureOpen();
          current = this.handle;
        }
        finally
        {
          guard?.Dispose();
        }
        // The pointer is returned after the reader lock is gone. A caller that must keep it from
        // being cleared while it is used can hold a reader lock on HandleLock for that time.
        return current;
      }
    }

    /// <summary>
    /// The same lock that ReleaseHandle takes for writing. While any thread holds it for reading,
    /// ReleaseHandle waits.
    /// </summary>
    internal ReaderWriterLock HandleLock
    {
      get
      {
        return this.handleLock;
      }
    }

    /// <summary>
    /// Checks open state only. It does not keep the lock after returning, so the handle can be
    /// released right after the check passes.
    /// </summary>
    private protected unsafe void EnsureOpen()
    {
      ReaderLockGuard guard = null;
      try
      {
        guard = new ReaderLockGuard(this.handleLock);
        if (this.handle == null)
          throw new ObjectDisposedException("");
      }
      finally
      {
        guard?.Dispose();
      }
    }

    /// <summary>
    /// Reads the pointer without locking and without the null check. This lets OnClosing and
    /// subclasses see the value while ReleaseHandle already holds the writer lock.
    /// </summary>
    private protected unsafe NativeHandle3* RawHandle
    {
      get
      {
        return this.handle;
      }
    }

    /// <summary>
    /// Called from the base constructor, before any derived constructor body has run, so overrides
    /// must not rely on derived fields being set.
    /// </summary>
    private protected virtual void OnOpened()
    {
    }

    /// <summary>
    /// Runs under the writer lock while the pointer is still set, so no reader can enter during it.
    /// </summary>
    private protected virtual void OnClosing()
    {
    }

    /// <summary>
    /// Calling it again is harmless: once the pointer is null the check fails and nothing happens.
    /// If the calling thread holds a reader lock on HandleLock, WriterLockGuard upgrades it rather
    /// than waiting forever.
    /// </summary>
    private protected unsafe void ReleaseHandle()
    {
      WriterLockGuard guard = null;
      try
      {
        guard = new WriterLockGuard(this.handleLock);
        NativeHandle3* current = this.handle;
        // Both tests must pass. A null pointer means the object is already closed, and a rejected
        // pointer is kept as it is.
        if (current != null && this.IsValidHandle(current))
        {
          // OnClosing runs before the pointer is cleared, so a throw from it leaves the object
          // open. The finally block still releases the lock.
          this.OnClosing();
          this.handle = null;
        }
      }
      finally
      {
        guard?.Dispose();
      }
    }

    /// <summary>
    /// A null pointer is accepted, and the object then behaves as already disposed: EnsureOpen and
    /// Handle throw from the first call.
    /// </summary>
    private protected unsafe NativeHandleBase3(NativeHandle3* handle)
    {
      this.handle = handle;
      this.OnOpened();
    }

    private void Destroy()
    {
      this.ReleaseHandle();
    }

    private void Cleanup()
    {
      if (this.handleLock == null)
        return;
      this.ReleaseHandle();
    }

    /// <summary>
    /// Both branches end in ReleaseHandle. The false path goes through Cleanup, which first checks
    /// that the lock field exists.
    /// </summary>
    protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
        this.ReleaseHandle();
      else
        this.Cleanup();
    }

    /// <summary>
    /// Releases through DisposeCore(true) and stops the GC from running any finalizer a subclass
    /// declares.
    /// </summary>
    public void Dispose()
    {
      this.DisposeCore(true);
      GC.SuppressFinalize(this);
    }
}

public partial class PathResolver : ProfileBase
{
    /// <summary>
    /// Passes the configuration pointer to ProfileBase unchanged.
    /// </summary>
    internal unsafe PathResolver(void* configuration)
      : base(configuration)
    {
    }

    /// <summary>
    /// Returns the configured data folder. An empty setting falls back to GetBaseFolder() combined with the
    /// folder name from resources. Path.Combine returns the second part unchanged if that part is
    /// rooted. The ScopeGuard stays held until the path is built.
    /// </summary>
    public unsafe string ResolveDataDirectory()
    {
      string path;
      ScopeGuard guard = null;
      try
      {
        guard = new ScopeGuard(this);
        this.EnsureOpen();
        path = this[AppPathKind.DataDirectory];
        if (path.Length == 0)
        {
          string baseFolder = this.GetBaseFolder();
          string folderName = new string(Module1.GetText(CharCode.DataFolderName));
          path = Path.Combine(baseFolder, folderName);
        }
      }
      finally
      {
        guard?.Dispose();
      }
      return path;
    }

    /// <summary>
    /// Same steps as ResolveDataDirectory, for the log setting and its resource folder name. For
    /// example, an empty setting, a base folder of C:\Base and a folder name of Sub give
    /// C:\Base\Sub.
    /// </summary>
    public unsafe string ResolveLogDirectory()
    {
      string path;
      ScopeGuard guard = null;
      try
      {
        // The guard is taken before EnsureOpen, so if EnsureOpen throws, the finally block still
        // disposes it.
        guard = new ScopeGuard(this);
        this.EnsureOpen();
        path = this[AppPathKind.LogDirectory];
        if (path.Length == 0)
        {
          string baseFolder = this.GetBaseFolder();
          // new string(char*) copies characters up to the first null character, so the text from
          // Module1 must end with one.
          string folderName = new string(Module1.GetText(CharCode.LogFolderName));
          path = Path.Combine(baseFolder, folderName);
        }
      }
      finally
      {
        guard?.Dispose();
      }
      return path;
    }

    /// <summary>
    /// Same steps again for the cache setting. A non-empty setting is returned exactly as stored,
    /// with no checks and no combining.
    /// </summary>
    public unsafe string ResolveCacheDirectory()
    {
      string path;
      ScopeGuard guard = null;
      try
      {
        guard = new ScopeGuard(this);
        this.EnsureOpen();
        path = this[AppPathKind.CacheDirectory];
        if (path.Length == 0)
        {
          string baseFolder = this.GetBaseFolder();
          string folderName = new string(Module1.GetText(CharCode.CacheFolderName));
          path = Path.Combine(baseFolder, folderName);
        }
      }
      finally
      {
        guard?.Dispose();
      }
      return path;
    }
}

/// <summary>
/// Has no managed fields. The layout Size of 28 fixes its footprint, so pointers to it can be
/// passed to Module1, which does the actual copy and release.
/// </summary>
[DebugInfoInPDB]
[MiscellaneousBits(64)]
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 28)]
[UnsafeValueType]
internal struct NativeBlock
{
    [SpecialName]
    public static unsafe void CopyFrom(NativeBlock* target, NativeBlock* source)
    {
      // Copies source into target through Module1. Both pointers must point at valid 28-byte
      // blocks.
      Module1.CopyBlock(target, source);
    }

    [SpecialName]
    public static unsafe void Release(NativeBlock* block)
    {
      // Release is done entirely by Module1. The block must not be used after this call.
      Module1.ReleaseBlock(block);
    }
}

/// <summary>
/// Assignment from one native reference to another is left to Module1.AssignRef.
/// </summary>
[DebugInfoInPDB]
[MiscellaneousBits(64)]
[NativeCppClass]
internal struct NativeRef
{
    [SpecialName]
    public static unsafe void Assign(NativeRef* target, NativeRef* source)
    {
      Module1.AssignRef(target, source);
    }
}

/// <summary>
/// Same open, read and release rules as NativeHandleBase3, applied to a DriveHandle pointer.
/// GuidStore reaches this kind of pointer through its GuardBase constructor.
/// </summary>
public abstract class NativeResourceBase2 : IDisposable
{
    private unsafe DriveHandle* handle;
    private readonly ReaderWriterLock handleLock = new ReaderWriterLock();

    [return: MarshalAs(UnmanagedType.U1)]
    private protected abstract unsafe bool IsValidHandle(DriveHandle* handle);

    internal unsafe DriveHandle* Handle
    {
      get
      {
        ReaderLockGuard guard = null;
        DriveHandle* current;
        try
        {
          guard = new ReaderLockGuard(this.handleLock);
          this.EnsureOpen();
          current = this.handle;
        }
        finally
        {
          guard?.Dispose();
        }
        return current;
      }
    }

    internal ReaderWriterLock HandleLock
    {
      get
      {
        return this.handleLock;
      }
    }

    private protected unsafe void EnsureOpen()
    {
      ReaderLockGuard guard = null;
      try
      {
        guard = new ReaderLockGuard(this.handleLock);
        if (this.handle == null)
          throw new ObjectDisposedException("");
      }
      finally
      {
        guard?.Dispose();
      }
    }

    private protected unsafe DriveHandle* RawHandle
    {
      get
      {
        return this.handle;
      }
    }

    private protected virtual void OnOpened()
    {
    }

    private protected virtual void OnClosing()
    {
    }

    /// <summary>
    /// Clears the DriveHandle only when it is non-null and IsValidHandle accepts it, calling
    /// OnClosing first under the writer lock.
    /// </summary>
    private protected unsafe void ReleaseHandle()
    {
      WriterLockGuard guard = null;
      try
      {
        guard = new WriterLockGuard(this.handleLock);
        DriveHandle* current = this.handle;
        if (current != null && this.IsValidHandle(current))
        {
          this.OnClosing();
          this.handle = null;
        }
      }
      finally
      {
        guard?.Dispose();
      }
    }

    /// <summary>
    /// OnOpened runs here, before any derived constructor body.
    /// </summary>
    private protected unsafe NativeResourceBase2(DriveHandle* handle)
    {
      this.handle = handle;
      this.OnOpened();
    }

    private void Destroy()
    {
      this.ReleaseHandle();
    }

    private void Cleanup()
    {
      if (this.handleLock == null)
        return;
      this.ReleaseHandle();
    }

    protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
        this.ReleaseHandle();
      else
        this.Cleanup();
    }

    public void Dispose()
    {
      this.DisposeCore(true);
      GC.SuppressFinalize(this);
    }
}

/// <summary>
/// Writes GUID-keyed data blocks through its base. Each public-facing call holds a ScopeGuard and
/// checks that the object is open before touching native memory.
/// </summary>
public class GuidStore : GuardBase
{
    internal unsafe GuidStore(DriveHandle* handle)
      : base(handle)
    {
    }

    /// <summary>
    /// Leaves the handle to the base class's parameterless constructor.
    /// </summary>
    internal GuidStore()
    {
    }

    private void Destroy()
    {
    }

    private void Cleanup()
    {
    }

    /// <summary>
    /// The size is passed on unchecked, so the caller must make sure data points to at least size
    /// readable bytes.
    /// </summary>
    internal unsafe void StoreGuid(Guid key, void* data, int size)
    {
      ScopeGuard guard = null;
      try
      {
        guard = new ScopeGuard(this);
        this.EnsureOpen();
        // Only the pointer is tested. A non-null data with size 0 is passed through as it is.
        if (data == null)
          throw new ArgumentNullException();
        // The trailing 0 is passed the same way by both store methods.
        this.StoreGuidCore(key, data, size, 0);
      }
      finally
      {
        guard?.Dispose();
      }
    }

    /// <summary>
    /// Same checks as StoreGuid, but writes through StoreGuidRawCore instead of StoreGuidCore.
    /// </summary>
    internal unsafe void StoreGuidRaw(Guid key, void* data, int size)
    {
      ScopeGuard guard = null;
      try
      {
        guard = new ScopeGuard(this);
        this.EnsureOpen();
        if (data == null)
          throw new ArgumentNullException();
        this.StoreGuidRawCore(key, data, size, 0);
      }
      finally
      {
        guard?.Dispose();
      }
    }

    /// <summary>
    /// Both branches pass the flag on unchanged, so this behaves as base.Dispose(disposing).
    /// </summary>
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
          base.Dispose(true);
      }
      else
      {
          base.Dispose(false);
      }
    }
}

/// <summary>
/// Same locking and release rules as NativeHandleBase3, over a NativeObject2 pointer.
/// </summary>
public abstract class NativeObjectBase3 : IDisposable
{
    private unsafe NativeObject2* handle;
    private readonly ReaderWriterLock handleLock = new ReaderWriterLock();

    [return: MarshalAs(UnmanagedType.U1)]
    private protected abstract unsafe bool IsValidHandle(NativeObject2* handle);

    internal unsafe NativeObject2* Handle
    {
      get
      {
        ReaderLockGuard guard = null;
        NativeObject2* current;
        try
        {
          guard = new ReaderLockGuard(this.handleLock);
          this.EnsureOpen();
          current = this.handle;
        }
        finally
        {
          guard?.Dispose();
        }
        return current;
      }
    }

    internal ReaderWriterLock HandleLock
    {
      get
      {
        return this.handleLock;
      }
    }

    private protected unsafe void EnsureOpen()
    {
      ReaderLockGuard guard = null;
      try
      {
        guard = new ReaderLockGuard(this.handleLock);
        if (this.handle == null)
          throw new ObjectDisposedException("");
      }
      finally
      {
        guard?.Dispose();
      }
    }

    private protected unsafe NativeObject2* RawHandle
    {
      get
      {
        return this.handle;
      }
    }

    private protected virtual void OnOpened()
    {
    }

    private protected virtual void OnClosing()
    {
    }

    /// <summary>
    /// A second call finds a null pointer and returns without calling OnClosing again.
    /// </summary>
    private protected unsafe void ReleaseHandle()
    {
      WriterLockGuard guard = null;
      try
      {
        guard = new WriterLockGuard(this.handleLock);
        NativeObject2* current = this.handle;
        if (current != null && this.IsValidHandle(current))
        {
          this.OnClosing();
          this.handle = null;
        }
      }
      finally
      {
        guard?.Dispose();
      }
    }

    private protected unsafe NativeObjectBase3(NativeObject2* handle)
    {
      this.handle = handle;
      this.OnOpened();
    }

    private void Destroy()
    {
      this.ReleaseHandle();
    }

    private void Cleanup()
    {
      if (this.handleLock == null)
        return;
      this.ReleaseHandle();
    }

    protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
        this.ReleaseHandle();
      else
        this.Cleanup();
    }

    public void Dispose()
    {
      this.DisposeCore(true);
      GC.SuppressFinalize(this);
    }
}

/// <summary>
/// Adds nothing to ScopedBase beyond forwarding Dispose.
/// </summary>
public class ScopedDisposable : ScopedBase
{
    private void Destroy()
    {
    }

    private void Cleanup()
    {
    }

    /// <summary>
    /// Passes the disposing flag through unchanged.
    /// </summary>
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
          base.Dispose(true);
      }
      else
      {
          base.Dispose(false);
      }
    }
}

/// <summary>
/// Same locking and release rules as NativeHandleBase3, over a NativeItem pointer.
/// </summary>
public abstract class NativeItemBase : IDisposable
{
    private unsafe NativeItem* handle;
    private readonly ReaderWriterLock handleLock = new ReaderWriterLock();

    [return: MarshalAs(UnmanagedType.U1)]
    private protected abstract unsafe bool IsValidHandle(NativeItem* handle);

    internal unsafe NativeItem* Handle
    {
      get
      {
        ReaderLockGuard guard = null;
        NativeItem* current;
        try
        {
          guard = new ReaderLockGuard(this.handleLock);
          this.EnsureOpen();
          current = this.handle;
        }
        finally
        {
          guard?.Dispose();
        }
        return current;
      }
    }

    internal ReaderWriterLock HandleLock
    {
      get
      {
        return this.handleLock;
      }
    }

    private protected unsafe void EnsureOpen()
    {
      ReaderLockGuard guard = null;
      try
      {
        guard = new ReaderLockGuard(this.handleLock);
        if (this.handle == null)
          throw new ObjectDisposedException("");
      }
      finally
      {
        guard?.Dispose();
      }
    }

    private protected unsafe NativeItem* RawHandle
    {
      get
      {
        return this.handle;
      }
    }

    private protected virtual void OnOpened()
    {
    }

    private protected virtual void OnClosing()
    {
    }

    /// <summary>
    /// Takes the writer lock, so it waits for every reader of this object to finish.
    /// </summary>
    private protected unsafe void ReleaseHandle()
    {
      WriterLockGuard guard = null;
      try
      {
        guard = new WriterLockGuard(this.handleLock);
        NativeItem* current = this.handle;
        if (current != null && this.IsValidHandle(current))
        {
          this.OnClosing();
          this.handle = null;
        }
      }
      finally
      {
        guard?.Dispose();
      }
    }

    private protected unsafe NativeItemBase(NativeItem* handle)
    {
      this.handle = handle;
      this.OnOpened();
    }

    private void Destroy()
    {
      this.ReleaseHandle();
    }

    private void Cleanup()
    {
      if (this.handleLock == null)
        return;
      this.ReleaseHandle();
    }

    protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
        this.ReleaseHandle();
      else
        this.Cleanup();
    }

    public void Dispose()
    {
      this.DisposeCore(true);
      GC.SuppressFinalize(this);
    }
}

/// <summary>
/// Forwards Dispose to CounterBase2 with the same flag.
/// </summary>
public class ItemCounter : CounterBase2
{
    private void Destroy()
    {
    }

    private void Cleanup()
    {
    }

    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
          base.Dispose(true);
      }
      else
      {
          base.Dispose(false);
      }
    }
}

/// <summary>
/// Same locking and release rules as NativeHandleBase3, over a NativeNode pointer.
/// </summary>
public abstract class NativeNodeBase : IDisposable
{
    private unsafe NativeNode* handle;
    private readonly ReaderWriterLock handleLock = new ReaderWriterLock();

    [return: MarshalAs(UnmanagedType.U1)]
    private protected abstract unsafe bool IsValidHandle(NativeNode* handle);

    internal unsafe NativeNode* Handle
    {
      get
      {
        ReaderLockGuard guard = null;
        NativeNode* current;
        try
        {
          guard = new ReaderLockGuard(this.handleLock);
          this.EnsureOpen();
          current = this.handle;
        }
        finally
        {
          guard?.Dispose();
        }
        return current;
      }
    }

    internal ReaderWriterLock HandleLock
    {
      get
      {
        return this.handleLock;
      }
    }

    private protected unsafe void EnsureOpen()
    {
      ReaderLockGuard guard = null;
      try
      {
        guard = new ReaderLockGuard(this.handleLock);
        if (this.handle == null)
          throw new ObjectDisposedException("");
      }
      finally
      {
        guard?.Dispose();
      }
    }

    private protected unsafe NativeNode* RawHandle
    {
      get
      {
        return this.handle;
      }
    }

    private protected virtual void OnOpened()
    {
    }

    private protected virtual void OnClosing()
    {
    }

    /// <summary>
    /// The pointer is nulled only after OnClosing returns.
    /// </summary>
    private protected unsafe void ReleaseHandle()
    {
      WriterLockGuard guard = null;
      try
      {
        guard = new WriterLockGuard(this.handleLock);
        NativeNode* current = this.handle;
        if (current != null && this.IsValidHandle(current))
        {
          this.OnClosing();
          this.handle = null;
        }
      }
      finally
      {
        guard?.Dispose();
      }
    }

    private protected unsafe NativeNodeBase(NativeNode* handle)
    {
      this.handle = handle;
      this.OnOpened();
    }

    private void Destroy()
    {
      this.ReleaseHandle();
    }

    private void Cleanup()
    {
      if (this.handleLock == null)
        return;
      this.ReleaseHandle();
    }

    protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
        this.ReleaseHandle();
      else
        this.Cleanup();
    }

    public void Dispose()
    {
      this.DisposeCore(true);
      GC.SuppressFinalize(this);
    }
}

/// <summary>
/// Forwards Dispose to RecordBase with the same flag.
/// </summary>
public class RecordCounter : RecordBase
{
    private void Destroy()
    {
    }

    private void Cleanup()
    {
    }

    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
          base.Dispose(true);
      }
      else
      {
          base.Dispose(false);
      }
    }
}

/// <summary>
/// Adds no members. Its implicit public constructor chains to the parameterless GuidStore
/// constructor.
/// </summary>
public class StringGuidStore : GuidStore
{
}

/// <summary>
/// GuidStore created from a NativeCore2 pointer.
/// </summary>
public class PointerGuidStore : GuidStore
{
    /// <summary>
    /// The pointer cast only reinterprets the address as a DriveHandle; no conversion or check
    /// happens. The object at that address must be usable wherever GuardBase uses a DriveHandle.
    /// </summary>
    internal unsafe PointerGuidStore(NativeCore2* core)
      : base((DriveHandle*)core)
    {
    }

    internal PointerGuidStore()
    {
    }
}

/// <summary>
/// Same locking and release rules as NativeHandleBase3, over a NativeRecord3 pointer.
/// </summary>
public abstract class NativeRecordBase : IDisposable
{
    private unsafe NativeRecord3* handle;
    private readonly ReaderWriterLock handleLock = new ReaderWriterLock();

    [return: MarshalAs(UnmanagedType.U1)]
    private protected abstract unsafe bool IsValidHandle(NativeRecord3* handle);

    internal unsafe NativeRecord3* Handle
    {
      get
      {
        ReaderLockGuard guard = null;
        NativeRecord3* current;
        try
        {
          guard = new ReaderLockGuard(this.handleLock);
          this.EnsureOpen();
          current = this.handle;
        }
        finally
        {
          guard?.Dispose();
        }
        return current;
      }
    }

    internal ReaderWriterLock HandleLock
    {
      get
      {
        return this.handleLock;
      }
    }

    private protected unsafe void EnsureOpen()
    {
      ReaderLockGuard guard = null;
      try
      {
        guard = new ReaderLockGuard(this.handleLock);
        if (this.handle == null)
          throw new ObjectDisposedException("");
      }
      finally
      {
        guard?.Dispose();
      }
    }

    private protected unsafe NativeRecord3* RawHandle
    {
      get
      {
        return this.handle;
      }
    }

    private protected virtual void OnOpened()
    {
    }

    private protected virtual void OnClosing()
    {
    }

    private protected unsafe void ReleaseHandle()
    {
      WriterLockGuard guard = null;
      try
      {
        guard = new WriterLockGuard(this.handleLock);
        NativeRecord3* current = this.handle;
        // A pointer rejected by IsValidHandle stays in place, and the object keeps passing
        // EnsureOpen.
        if (current != null && this.IsValidHandle(current))
        {
          this.OnClosing();
          this.handle = null;
        }
      }
      finally
      {
        guard?.Dispose();
      }
    }

    private void Destroy()
    {
      this.ReleaseHandle();
    }

    private void Cleanup()
    {
      if (this.handleLock == null)
        return;
      this.ReleaseHandle();
    }

    protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
        this.ReleaseHandle();
      else
        this.Cleanup();
    }

    public void Dispose()
    {
      this.DisposeCore(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Stores the pointer and then calls OnOpened, just as the other base classes do.
    /// </summary>
    private protected unsafe NativeRecordBase(NativeRecord3* handle)
    {
      this.handle = handle;
      this.OnOpened();
    }
}

/// <summary>
/// Passes a NativeRecord3 pointer straight to FlagBase and forwards Dispose with the same flag.
/// </summary>
public class FlagHandle : FlagBase
{
    internal unsafe FlagHandle(NativeRecord3* record)
      : base(record)
    {
    }

    private void Destroy()
    {
    }

    private void Cleanup()
    {
    }

    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
          base.Dispose(true);
      }
      else
      {
          base.Dispose(false);
      }
    }
}

/// <summary>
/// Adds a second reinterpret step: a NativeSeed pointer becomes a NativeCore2 and then, in
/// PointerGuidStore, a DriveHandle.
/// </summary>
public class PointerStoreView : PointerGuidStore
{
    /// <summary>
    /// The constructor is private protected, so only derived classes in this assembly can create
    /// the view.
    /// </summary>
    private protected unsafe PointerStoreView(NativeSeed* seed)
      : base((NativeCore2*) seed)
    {
    }
}

/// <summary>
/// Same locking and release rules as NativeHandleBase3, over a NativeStream2 pointer.
/// </summary>
public abstract class NativeStreamBase : IDisposable
{
    private unsafe NativeStream2* handle;
    private readonly ReaderWriterLock handleLock = new ReaderWriterLock();

    [return: MarshalAs(UnmanagedType.U1)]
    private protected abstract unsafe bool IsValidHandle(NativeStream2* handle);

    internal unsafe NativeStream2* Handle
    {
      get
      {
        ReaderLockGuard guard = null;
        NativeStream2* current;
        try
        {
          guard = new ReaderLockGuard(this.handleLock);
          this.EnsureOpen();
          current = this.handle;
        }
        finally
        {
          guard?.Dispose();
        }
        return current;
      }
    }

    internal ReaderWriterLock HandleLock
    {
      get
      {
        return this.handleLock;
      }
    }

    private protected unsafe void EnsureOpen()
    {
      ReaderLockGuard guard = null;
      try
      {
        guard = new ReaderLockGuard(this.handleLock);
        if (this.handle == null)
          throw new ObjectDisposedException("");
      }
      finally
      {
        guard?.Dispose();
      }
    }

    private protected unsafe NativeStream2* RawHandle
    {
      get
      {
        return this.handle;
      }
    }

    private protected virtual void OnOpened()
    {
    }

    private protected virtual void OnClosing()
    {
    }

    private protected unsafe void ReleaseHandle()
    {
      WriterLockGuard guard = null;
      try
      {
        guard = new WriterLockGuard(this.handleLock);
        NativeStream2* current = this.handle;
        // The null test comes before the virtual IsValidHandle call, so overrides never receive a
        // null pointer.
        if (current != null && this.IsValidHandle(current))
        {
          this.OnClosing();
          this.handle = null;
        }
      }
      finally
      {
        guard?.Dispose();
      }
    }

    private void Destroy()
    {
      this.ReleaseHandle();
    }

    private void Cleanup()
    {
      if (this.handleLock == null)
        return;
      this.ReleaseHandle();
    }

    protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
        this.ReleaseHandle();
      else
        this.Cleanup();
    }

    public void Dispose()
    {
      this.DisposeCore(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// As in the other bases, OnOpened runs before derived constructors.
    /// </summary>
    private protected unsafe NativeStreamBase(NativeStream2* handle)
    {
      this.handle = handle;
      this.OnOpened();
    }
}

/// <summary>
/// Forwards Dispose to ResourceBase2 with the same flag.
/// </summary>
public class MetadataHandle : ResourceBase2
{
    private void Destroy()
    {
    }

    private void Cleanup()
    {
    }

    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
          base.Dispose(true);
      }
      else
      {
          base.Dispose(false);
      }
    }
}

/// <summary>
/// Groups session, services, options, two numbers and four flags behind read-only getters.
/// </summary>
public class ServiceState
{
    private SessionContext session;
    private int firstNumber;
    private int secondNumber;
    private LoggerService logger;
    private CacheService cache;
    private OptionsBlock options;
    private bool firstFlag;
    private bool secondFlag;
    private ProviderService provider;
    private bool thirdFlag;
    private bool fourthFlag;

    public SessionContext Session
    {
      get
      {
        return this.session;
      }
    }

    public int FirstNumber
    {
      get
      {
        return this.firstNumber;
      }
    }

    public int SecondNumber
    {
      get
      {
        return this.secondNumber;
      }
    }

    public LoggerService Logger
    {
      get
      {
        return this.logger;
      }
    }

    public CacheService Cache
    {
      get
      {
        return this.cache;
      }
    }

    public OptionsBlock Options
    {
      get
      {
        return this.options;
      }
    }

    public bool FirstFlag
    {
      // Marshals the bool as one byte when the getter is called across the native boundary.
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        return this.firstFlag;
      }
    }

    public bool SecondFlag
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        return this.secondFlag;
      }
    }

    public ProviderService Provider
    {
      get
      {
        return this.provider;
      }
    }

    public bool ThirdFlag
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        return this.thirdFlag;
      }
    }

    public bool FourthFlag
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        return this.fourthFlag;
      }
    }
}

/// <summary>
/// Read-only set of view settings: owner, handler and target references, a text, a flag and four
/// numbers.
/// </summary>
public class ViewOptions
{
    private int firstNumber;
    private OwnerRef owner;
    private int secondNumber;
    private HandlerRef handler;
    private TargetRef target;
    private string text;
    private bool flag;
    private int thirdNumber;
    private int fourthNumber;

    public int FirstNumber
    {
      get
      {
        return this.firstNumber;
      }
    }

    public OwnerRef Owner
    {
      get
      {
        return this.owner;
      }
    }

    public int SecondNumber
    {
      get
      {
        return this.secondNumber;
      }
    }

    public HandlerRef Handler
    {
      get
      {
        return this.handler;
      }
    }

    public TargetRef Target
    {
      get
      {
        return this.target;
      }
    }

    public string Text
    {
      get
      {
        return this.text;
      }
    }

    public bool Flag
    {
      // As in ServiceState, the bool is marshalled as a single byte.
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        return this.flag;
      }
    }

    public int ThirdNumber
    {
      get
      {
        return this.thirdNumber;
      }
    }

    public int FourthNumber
    {
      get
      {
        return this.fourthNumber;
      }
    }
}
