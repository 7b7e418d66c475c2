/*
 * Wraps raw native pointers in disposable managed owners, with one abstract base per pointer type.
 * Each base has a private pointer field and its own ReaderWriterLock. Pointer reads go through a
 * checked accessor, which throws ObjectDisposedException once the field is null. Dispose and the
 * finalizer both lead to a release method that, under a writer guard, consults the subclass's
 * abstract CanRelease-style check, runs a releasing hook and then nulls the field, after which
 * further release calls return early. Alongside these sit plain data and marker subclasses, a
 * product-code-to-string helper, and a record copy routine that forwards to Module1.
 */
using System;

/// <summary>
/// Declares no members, so all of ItemLookup's behavior comes from StringGuidStore.
/// </summary>
public class ItemLookup : StringGuidStore
{
}

/// <summary>
/// Plain data holder whose public mutable fields have no constructor, validation or invariants, so
/// callers may set any combination of values, including a null Owner or negative lengths.
/// </summary>
public class FileRecord
{

    /// <summary>
    /// Back-reference to a FileRecordOwner; nothing here keeps it consistent with that owner's own
    /// contents.
    /// </summary>
    public FileRecordOwner Owner;

    public string Name;

    public long Offset;

    public long Length;

    public long CompressedLength;

    public long Checksum;

    public string Path;

    public long Timestamp;
}

public class PlaceholderType
{
}

/// <summary>
/// LabelSet, KeyValueSet, TagSet and NameSet add nothing to ResourceIndex; they differ only as
/// distinct types.
/// </summary>
public class LabelSet : ResourceIndex
{
}

public class KeyValueSet : ResourceIndex
{
}

public class TagSet : ResourceIndex
{
}

public class NameSet : ResourceIndex
{
}

/// <summary>
/// Owns one native UnmanagedHandleData pointer and releases it at most once, on Dispose or finalization; the other
/// *Base classes below follow the same pattern for their own pointer types.
/// </summary>
public abstract unsafe class UnmanagedHandleBase : System.IDisposable
{
    /// <summary>
    /// The one native pointer this object owns; null means released, or constructed with null, and
    /// every check in the class keys off that null.
    /// </summary>
    private UnmanagedHandleData* pointer;

    /// <summary>
    /// Created by the field initializer, so it exists before the constructor body and the
    /// OnAttached hook run.
    /// </summary>
    private readonly System.Threading.ReaderWriterLock syncLock = new System.Threading.ReaderWriterLock();

    /// <summary>
    /// Stores the pointer before calling OnAttached so the hook can read it; because the hook is
    /// virtual and called here, an override runs before the derived constructor body. A null
    /// argument leaves the object released from the start, so Pointer throws immediately.
    /// </summary>
    private protected UnmanagedHandleBase(UnmanagedHandleData* nativePointer)
    {
        pointer = nativePointer;
        this.OnAttached();
    }

    /// <summary>
    /// Passes false so DisposeCore takes the ReleaseFromFinalizer path; it runs only when Dispose
    /// did not reach its SuppressFinalize call.
    /// </summary>
    ~UnmanagedHandleBase()
    {
        this.DisposeCore(false);
    }

    /// <summary>
    /// Returning false leaves the pointer set, so Pointer keeps returning it and a later release
    /// call asks again with the same pointer.
    /// </summary>
    private protected abstract bool CanRelease(UnmanagedHandleData* nativePointer);

    /// <summary>
    /// Under a reader guard on syncLock, EnsureNotDisposed throws ObjectDisposedException with an
    /// empty object name once the field is null; otherwise the current pointer is returned. The
    /// guard's scope ends when the getter returns.
    /// </summary>
    internal UnmanagedHandleData* Pointer
    {
        get
        {
            // EnsureNotDisposed takes its own reader guard on the same lock, so this getter nests
            // two reader guards.
            using (new ReaderLockGuard(syncLock))
            {
                this.EnsureNotDisposed();
                return pointer;
            }
        }
    }

    /// <summary>
    /// Exposes the lock within the assembly so other code can hold a guard across several uses of
    /// the pointer rather than one read.
    /// </summary>
    internal System.Threading.ReaderWriterLock SyncLock
    {
        get
        {
            return syncLock;
        }
    }

    /// <summary>
    /// Reusable null check, also callable by subclasses to gate their own members after release.
    /// </summary>
    private protected void EnsureNotDisposed()
    {
        using (new ReaderLockGuard(syncLock))
        {
            if (pointer == null)
            {
                throw new System.ObjectDisposedException("");
            }
        }
    }

    /// <summary>
    /// Takes no lock and does no null check, returning null as-is after release, so callers must
    /// handle null themselves.
    /// </summary>
    private protected UnmanagedHandleData* UncheckedPointer
    {
        get
        {
            return pointer;
        }
    }

    private protected virtual void OnAttached()
    {
    }

    /// <summary>
    /// Empty by default; ReleaseHandle itself only clears the field, so any work on the native data
    /// has to happen in this override or in CanRelease.
    /// </summary>
    private protected virtual void OnReleasing()
    {
    }

    /// <summary>
    /// Example: the first Dispose with CanRelease true nulls the field; a second Dispose sees null
    /// at the first check and returns without calling CanRelease or OnReleasing again.
    /// </summary>
    private protected void ReleaseHandle()
    {
        using (new WriterLockGuard(syncLock))
        {
            UnmanagedHandleData* current = pointer;
            if (current == null)
            {
                return;
            }
            // Nothing changes on refusal; when reached from Dispose, SuppressFinalize still
            // follows, so the finalizer will not retry.
            if (!this.CanRelease(current))
            {
                return;
            }
            // Runs while the field is still set, so the hook may use UncheckedPointer; if it
            // throws, the field stays set and the exception propagates out of ReleaseHandle.
            this.OnReleasing();
            // Cleared last, so later Pointer reads throw and later release calls become no-ops.
            pointer = null;
        }
    }

    /// <summary>
    /// Finalizer-side entry that calls ReleaseHandle only when syncLock is non-null.
    /// </summary>
    private void ReleaseFromFinalizer()
    {
        if (syncLock != null)
        {
            this.ReleaseHandle();
        }
    }

    /// <summary>
    /// disposing is true from Dispose and false from the finalizer; both paths end in
    /// ReleaseHandle. An override that skips the base call skips the release.
    /// </summary>
    protected virtual void DisposeCore(bool disposing)
    {
        if (disposing)
        {
            this.ReleaseHandle();
        }
        else
        {
            this.ReleaseFromFinalizer();
        }
    }

    public void Dispose()
    {
        this.DisposeCore(true);
        // Follows DisposeCore, so if DisposeCore throws, finalization stays registered and the
        // finalizer gets another attempt.
        System.GC.SuppressFinalize(this);
    }
}

/// <summary>
/// Adds no members; behavior comes from UnmanagedHandleReleaserBase.
/// </summary>
public class UnmanagedHandleReleaser : UnmanagedHandleReleaserBase
{
}

internal unsafe partial struct NativeRecord
{
    /// <summary>
    /// Forwards both raw pointers, in the same order, to Module1.CopyRecord, and adds no null or
    /// overlap checks of its own.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public static void CopyFrom(NativeRecord* target, NativeRecord* source)
    {
        Module1.CopyRecord(target, source);
    }
}

/// <summary>
/// Same ownership and release pattern as UnmanagedHandleBase, for a NativeResourceData pointer.
/// </summary>
public abstract unsafe class NativeResourceBase : System.IDisposable
{
    /// <summary>
    /// Null means released; both the checked accessor and the release method key off it.
    /// </summary>
    private NativeResourceData* pointer;

    private readonly System.Threading.ReaderWriterLock syncLock = new System.Threading.ReaderWriterLock();

    /// <summary>
    /// Stores the pointer, then calls OnResourceAttached, so the virtual hook sees the pointer but
    /// runs before any derived constructor body.
    /// </summary>
    private protected NativeResourceBase(NativeResourceData* nativePointer)
    {
        pointer = nativePointer;
        this.OnResourceAttached();
    }

    ~NativeResourceBase()
    {
        this.DisposeResources(false);
    }

    /// <summary>
    /// True lets ReleaseResource clear the field; false keeps the resource usable through Pointer.
    /// </summary>
    private protected abstract bool CanReleaseResource(NativeResourceData* nativePointer);

    internal NativeResourceData* Pointer
    {
        get
        {
            using (new ReaderLockGuard(syncLock))
            {
                this.EnsureOpen();
                return pointer;
            }
        }
    }

    internal System.Threading.ReaderWriterLock SyncLock
    {
        get
        {
            return syncLock;
        }
    }

    private protected void EnsureOpen()
    {
        using (new ReaderLockGuard(syncLock))
        {
            if (pointer == null)
            {
                throw new System.ObjectDisposedException("");
            }
        }
    }

    /// <summary>
    /// No lock and no null check, so this may return null after ReleaseResource.
    /// </summary>
    private protected NativeResourceData* UncheckedPointer
    {
        get
        {
            return pointer;
        }
    }

    private protected virtual void OnResourceAttached()
    {
    }

    private protected virtual void OnResourceReleasing()
    {
    }

    /// <summary>
    /// Follows the same order as ReleaseHandle: null check, CanReleaseResource,
    /// OnResourceReleasing, then clear. Repeated calls after a successful release stop at the first
    /// check.
    /// </summary>
    private protected void ReleaseResource()
    {
        using (new WriterLockGuard(syncLock))
        {
            NativeResourceData* current = pointer;
            if (current == null)
            {
                return;
            }
            if (!this.CanReleaseResource(current))
            {
                return;
            }
            this.OnResourceReleasing();
            pointer = null;
        }
    }

    private void ReleaseFromFinalizer()
    {
        if (syncLock != null)
        {
            this.ReleaseResource();
        }
    }

    /// <summary>
    /// An override that does not call this base version prevents ReleaseResource from ever running.
    /// </summary>
    protected virtual void DisposeResources(bool disposing)
    {
        if (disposing)
        {
            this.ReleaseResource();
        }
        else
        {
            this.ReleaseFromFinalizer();
        }
    }

    public void Dispose()
    {
        this.DisposeResources(true);
        // Runs only after DisposeResources returns normally.
        System.GC.SuppressFinalize(this);
    }
}

/// <summary>
/// Adds no members; behavior comes from ResourceReleaserBase.
/// </summary>
public class ResourceReleaser : ResourceReleaserBase
{
}

/// <summary>
/// Same ownership and release pattern as UnmanagedHandleBase, for a NativeBufferData pointer.
/// </summary>
public abstract unsafe class NativeBufferBase : System.IDisposable
{
    /// <summary>
    /// Null after a successful ReleaseBuffer, and from construction if a null pointer was passed
    /// in.
    /// </summary>
    private NativeBufferData* pointer;

    private readonly System.Threading.ReaderWriterLock syncLock = new System.Threading.ReaderWriterLock();

    /// <summary>
    /// OnBufferAttached is virtual and runs here, after the pointer is stored.
    /// </summary>
    private protected NativeBufferBase(NativeBufferData* nativePointer)
    {
        pointer = nativePointer;
        this.OnBufferAttached();
    }

    ~NativeBufferBase()
    {
        this.DisposeBuffers(false);
    }

    /// <summary>
    /// Consulted on each release attempt until it returns true; false keeps Pointer working.
    /// </summary>
    private protected abstract bool CanReleaseBuffer(NativeBufferData* nativePointer);

    internal NativeBufferData* Pointer
    {
        get
        {
            using (new ReaderLockGuard(syncLock))
            {
                this.EnsureAlive();
                return pointer;
            }
        }
    }

    internal System.Threading.ReaderWriterLock SyncLock
    {
        get
        {
            return syncLock;
        }
    }

    private protected void EnsureAlive()
    {
        using (new ReaderLockGuard(syncLock))
        {
            if (pointer == null)
            {
                throw new System.ObjectDisposedException("");
            }
        }
    }

    private protected NativeBufferData* UncheckedPointer
    {
        get
        {
            return pointer;
        }
    }

    private protected virtual void OnBufferAttached()
    {
    }

    private protected virtual void OnBufferReleasing()
    {
    }

    /// <summary>
    /// If OnBufferReleasing throws, the field is not cleared and a later call retries the whole
    /// sequence.
    /// </summary>
    private protected void ReleaseBuffer()
    {
        using (new WriterLockGuard(syncLock))
        {
            NativeBufferData* current = pointer;
            if (current == null)
            {
                return;
            }
            if (!this.CanReleaseBuffer(current))
            {
                return;
            }
            this.OnBufferReleasing();
            pointer = null;
        }
    }

    private void ReleaseFromFinalizer()
    {
        if (syncLock != null)
        {
            this.ReleaseBuffer();
        }
    }

    /// <summary>
    /// The false branch comes from the finalizer and calls ReleaseBuffer only when syncLock is
    /// non-null.
    /// </summary>
    protected virtual void DisposeBuffers(bool disposing)
    {
        if (disposing)
        {
            this.ReleaseBuffer();
        }
        else
        {
            this.ReleaseFromFinalizer();
        }
    }

    public void Dispose()
    {
        this.DisposeBuffers(true);
        System.GC.SuppressFinalize(this);
    }
}

/// <summary>
/// Adds no members; behavior comes from BufferReleaserBase.
/// </summary>
public class BufferReleaser : BufferReleaserBase
{
}

/// <summary>
/// Same ownership and release pattern as UnmanagedHandleBase, for a NativeHolderHandle pointer.
/// </summary>
public abstract unsafe class NativeHandleHolder2 : System.IDisposable
{
    /// <summary>
    /// Null means released; EnsureHolderOpen and the Pointer getter throw ObjectDisposedException
    /// on it.
    /// </summary>
    private NativeHolderHandle* pointer;

    private readonly System.Threading.ReaderWriterLock syncLock = new System.Threading.ReaderWriterLock();

    private protected NativeHandleHolder2(NativeHolderHandle* nativePointer)
    {
        pointer = nativePointer;
        this.OnHolderAttached();
    }

    ~NativeHandleHolder2()
    {
        this.DisposeHolder(false);
    }

    /// <summary>
    /// False leaves the holder pointer in place and releasable later.
    /// </summary>
    private protected abstract bool CanReleaseHolder(NativeHolderHandle* nativePointer);

    internal NativeHolderHandle* Pointer
    {
        get
        {
            using (new ReaderLockGuard(syncLock))
            {
                this.EnsureHolderOpen();
                return pointer;
            }
        }
    }

    internal System.Threading.ReaderWriterLock SyncLock
    {
        get
        {
            return syncLock;
        }
    }

    private protected void EnsureHolderOpen()
    {
        using (new ReaderLockGuard(syncLock))
        {
            if (pointer == null)
            {
                throw new System.ObjectDisposedException("");
            }
        }
    }

    /// <summary>
    /// Unlocked and unchecked read, returning null after release.
    /// </summary>
    private protected NativeHolderHandle* UncheckedPointer
    {
        get
        {
            return pointer;
        }
    }

    private protected virtual void OnHolderAttached()
    {
    }

    private protected virtual void OnHolderReleasing()
    {
    }

    /// <summary>
    /// The writer guard covers the check, the hook and the clear, so no step runs outside it.
    /// </summary>
    private protected void ReleaseHolder()
    {
        using (new WriterLockGuard(syncLock))
        {
            NativeHolderHandle* current = pointer;
            if (current == null)
            {
                return;
            }
            if (!this.CanReleaseHolder(current))
            {
                return;
            }
            this.OnHolderReleasing();
            pointer = null;
        }
    }

    private void ReleaseFromFinalizer()
    {
        if (syncLock != null)
        {
            this.ReleaseHolder();
        }
    }

    /// <summary>
    /// Dispose passes true; the finalizer passes false.
    /// </summary>
    protected virtual void DisposeHolder(bool disposing)
    {
        if (disposing)
        {
            this.ReleaseHolder();
        }
        else
        {
            this.ReleaseFromFinalizer();
        }
    }

    public void Dispose()
    {
        this.DisposeHolder(true);
        System.GC.SuppressFinalize(this);
    }
}

public class StringConverter : StringConverterBase
{
    /// <summary>
    /// Turns a product code into a managed string by casting it to ProductCodeKey and copying the character
    /// data that Module1.GetProductCodeText returns.
    /// </summary>
    public static unsafe string GetName(ProductCode code)
    {
        // The string constructor copies the characters into a new managed string, so the result
        // does not refer to the memory returned by Module1.GetProductCodeText.
        return new string(Module1.GetProductCodeText((ProductCodeKey)code));
    }
}

/// <summary>
/// Same ownership and release pattern as UnmanagedHandleBase, for a NativeSlotHandle pointer.
/// </summary>
public abstract unsafe class NativeSlotBase : System.IDisposable
{
    /// <summary>
    /// Cleared only by ReleaseSlot, and only after CanReleaseSlot approves and OnSlotReleasing
    /// returns.
    /// </summary>
    private NativeSlotHandle* pointer;

    private readonly System.Threading.ReaderWriterLock syncLock = new System.Threading.ReaderWriterLock();

    /// <summary>
    /// OnSlotAttached runs from this base constructor with the pointer already stored.
    /// </summary>
    private protected NativeSlotBase(NativeSlotHandle* nativePointer)
    {
        pointer = nativePointer;
        this.OnSlotAttached();
    }

    ~NativeSlotBase()
    {
        this.DisposeSlot(false);
    }

    private protected abstract bool CanReleaseSlot(NativeSlotHandle* nativePointer);

    internal NativeSlotHandle* Pointer
    {
        get
        {
            using (new ReaderLockGuard(syncLock))
            {
                this.EnsureSlotOpen();
                return pointer;
            }
        }
    }

    internal System.Threading.ReaderWriterLock SyncLock
    {
        get
        {
            return syncLock;
        }
    }

    private protected void EnsureSlotOpen()
    {
        using (new ReaderLockGuard(syncLock))
        {
            if (pointer == null)
            {
                throw new System.ObjectDisposedException("");
            }
        }
    }

    /// <summary>
    /// Returns the field without a lock or null check.
    /// </summary>
    private protected NativeSlotHandle* UncheckedPointer
    {
        get
        {
            return pointer;
        }
    }

    private protected virtual void OnSlotAttached()
    {
    }

    private protected virtual void OnSlotReleasing()
    {
    }

    /// <summary>
    /// Once the field is null, every later call returns at the first check without consulting
    /// CanReleaseSlot.
    /// </summary>
    private protected void ReleaseSlot()
    {
        using (new WriterLockGuard(syncLock))
        {
            NativeSlotHandle* current = pointer;
            if (current == null)
            {
                return;
            }
            if (!this.CanReleaseSlot(current))
            {
                return;
            }
            this.OnSlotReleasing();
            pointer = null;
        }
    }

    private void ReleaseFromFinalizer()
    {
        if (syncLock != null)
        {
            this.ReleaseSlot();
        }
    }

    /// <summary>
    /// If disposing is true, ReleaseSlot is called directly; if false, it is called through the
    /// syncLock-checked finalizer path.
    /// </summary>
    protected virtual void DisposeSlot(bool disposing)
    {
        if (disposing)
        {
            this.ReleaseSlot();
        }
        else
        {
            this.ReleaseFromFinalizer();
        }
    }

    public void Dispose()
    {
        this.DisposeSlot(true);
        System.GC.SuppressFinalize(this);
    }
}

public class OwnedHandleWrapper : OwnedHandleBase
{
    /// <summary>
    /// Only derived types in the same assembly can call it; it relies on OwnedHandleBase having a
    /// parameterless constructor.
    /// </summary>
    private protected OwnedHandleWrapper()
    {
    }

    /// <summary>
    /// Passes the NativeSlotHandle pointer unchanged to OwnedHandleBase; being internal, only this
    /// assembly can wrap a raw pointer this way.
    /// </summary>
    internal unsafe OwnedHandleWrapper(NativeSlotHandle* nativePointer) : base(nativePointer)
    {
    }
}

/// <summary>
/// Same ownership and release pattern as UnmanagedHandleBase, for a NativeCellHandle pointer.
/// </summary>
public abstract unsafe class NativeCellBase : System.IDisposable
{
    /// <summary>
    /// Null marks the cell as released; EnsureCellOpen throws on it.
    /// </summary>
    private NativeCellHandle* pointer;

    private readonly System.Threading.ReaderWriterLock syncLock = new System.Threading.ReaderWriterLock();

    private protected NativeCellBase(NativeCellHandle* nativePointer)
    {
        pointer = nativePointer;
        this.OnCellAttached();
    }

    ~NativeCellBase()
    {
        this.DisposeCell(false);
    }

    /// <summary>
    /// False keeps the cell pointer set and usable; true lets ReleaseCell clear it.
    /// </summary>
    private protected abstract bool CanReleaseCell(NativeCellHandle* nativePointer);

    internal NativeCellHandle* Pointer
    {
        get
        {
            using (new ReaderLockGuard(syncLock))
            {
                this.EnsureCellOpen();
                return pointer;
            }
        }
    }

    internal System.Threading.ReaderWriterLock SyncLock
    {
        get
        {
            return syncLock;
        }
    }

    private protected void EnsureCellOpen()
    {
        using (new ReaderLockGuard(syncLock))
        {
            if (pointer == null)
            {
                throw new System.ObjectDisposedException("");
            }
        }
    }

    private protected NativeCellHandle* UncheckedPointer
    {
        get
        {
            return pointer;
        }
    }

    private protected virtual void OnCellAttached()
    {
    }

    private protected virtual void OnCellReleasing()
    {
    }

    /// <summary>
    /// If OnCellReleasing throws, the field is not cleared and the exception leaves this method.
    /// </summary>
    private protected void ReleaseCell()
    {
        using (new WriterLockGuard(syncLock))
        {
            NativeCellHandle* current = pointer;
            if (current == null)
            {
                return;
            }
            if (!this.CanReleaseCell(current))
            {
                return;
            }
            this.OnCellReleasing();
            pointer = null;
        }
    }

    private void ReleaseFromFinalizer()
    {
        if (syncLock != null)
        {
            this.ReleaseCell();
        }
    }

    /// <summary>
    /// Overrides must call this base version, or ReleaseCell is never reached.
    /// </summary>
    protected virtual void DisposeCell(bool disposing)
    {
        if (disposing)
        {
            this.ReleaseCell();
        }
        else
        {
            this.ReleaseFromFinalizer();
        }
    }

    public void Dispose()
    {
        this.DisposeCell(true);
        System.GC.SuppressFinalize(this);
    }
}

public class CellReleaser : CellReleaserBase
{
    /// <summary>
    /// Passes the pointer unchanged to CellReleaserBase; the constructor is internal, so only this
    /// assembly can create instances.
    /// </summary>
    internal unsafe CellReleaser(NativeCellHandle* nativePointer) : base(nativePointer)
    {
    }
}

/// <summary>
/// Same ownership and release pattern as UnmanagedHandleBase, for a NativeRefData pointer.
/// </summary>
public abstract unsafe class NativeRefBase : System.IDisposable
{
    /// <summary>
    /// Null marks the reference as released; EnsureRefOpen throws on it.
    /// </summary>
    private NativeRefData* pointer;

    private readonly System.Threading.ReaderWriterLock syncLock = new System.Threading.ReaderWriterLock();

    private protected NativeRefBase(NativeRefData* nativePointer)
    {
        pointer = nativePointer;
        this.OnRefAttached();
    }

    ~NativeRefBase()
    {
        this.DisposeRef(false);
    }

    /// <summary>
    /// False leaves the pointer set, so a later release call consults this method again.
    /// </summary>
    private protected abstract bool CanReleaseRef(NativeRefData* nativePointer);

    internal NativeRefData* Pointer
    {
        get
        {
            using (new ReaderLockGuard(syncLock))
            {
                this.EnsureRefOpen();
                return pointer;
            }
        }
    }

    internal System.Threading.ReaderWriterLock SyncLock
    {
        get
        {
            return syncLock;
        }
    }

    private protected void EnsureRefOpen()
    {
        using (new ReaderLockGuard(syncLock))
        {
            if (pointer == null)
            {
                throw new System.ObjectDisposedException("");
            }
        }
    }

    private protected NativeRefData* UncheckedPointer
    {
        get
        {
            return pointer;
        }
    }

    private protected virtual void OnRefAttached()
    {
    }

    private protected virtual void OnRefReleasing()
    {
    }

    /// <summary>
    /// Same order as the other bases: null check, CanReleaseRef, OnRefReleasing, then clear.
    /// </summary>
    private protected void ReleaseRef()
    {
        using (new WriterLockGuard(syncLock))
        {
            NativeRefData* current = pointer;
            if (current == null)
            {
                return;
            }
            if (!this.CanReleaseRef(current))
            {
                return;
            }
            this.OnRefReleasing();
            pointer = null;
        }
    }

    private void ReleaseFromFinalizer()
    {
        if (syncLock != null)
        {
            this.ReleaseRef();
        }
    }

    protected virtual void DisposeRef(bool disposing)
    {
        if (disposing)
        {
            this.ReleaseRef();
        }
        else
        {
            this.ReleaseFromFinalizer();
        }
    }

    public void Dispose()
    {
        this.DisposeRef(true);
        System.GC.SuppressFinalize(this);
    }
}

public class CachedHandleWrapper : CachedHandleBase
{
    private ValueContainer cachedValue;

    /// <summary>
    /// Forwards the pointer unchanged to CachedHandleBase.
    /// </summary>
    internal unsafe CachedHandleWrapper(NativeRefData* nativePointer) : base(nativePointer)
    {
    }

    /// <summary>
    /// Inside a ScopeGuard on this instance, calls EnsureRefOpen, then returns the stored field
    /// instead of reading any native pointer.
    /// </summary>
    public ValueContainer Value
    {
        get
        {
            using (new ScopeGuard(this))
            {
                this.EnsureRefOpen();
                return cachedValue;
            }
        }
    }
}

/// <summary>
/// Same ownership and release pattern as UnmanagedHandleBase, for a NativeMemoryHandle pointer.
/// </summary>
public abstract unsafe class NativeMemoryBase : System.IDisposable
{
    /// <summary>
    /// Null marks the memory as released; EnsureMemoryOpen throws on it.
    /// </summary>
    private NativeMemoryHandle* pointer;

    private readonly System.Threading.ReaderWriterLock syncLock = new System.Threading.ReaderWriterLock();

    private protected NativeMemoryBase(NativeMemoryHandle* nativePointer)
    {
        pointer = nativePointer;
        this.OnMemoryAttached();
    }

    ~NativeMemoryBase()
    {
        this.DisposeMemory(false);
    }

    /// <summary>
    /// False leaves the memory pointer usable; true lets ReleaseMemory clear it.
    /// </summary>
    private protected abstract bool CanReleaseMemory(NativeMemoryHandle* nativePointer);

    internal NativeMemoryHandle* Pointer
    {
        get
        {
            using (new ReaderLockGuard(syncLock))
            {
                this.EnsureMemoryOpen();
                return pointer;
            }
        }
    }

    internal System.Threading.ReaderWriterLock SyncLock
    {
        get
        {
            return syncLock;
        }
    }

    private protected void EnsureMemoryOpen()
    {
        using (new ReaderLockGuard(syncLock))
        {
            if (pointer == null)
            {
                throw new System.ObjectDisposedException("");
            }
        }
    }

    private protected NativeMemoryHandle* UncheckedPointer
    {
        get
        {
            return pointer;
        }
    }

    private protected virtual void OnMemoryAttached()
    {
    }

    private protected virtual void OnMemoryReleasing()
    {
    }

    /// <summary>
    /// Example: with CanReleaseMemory returning false, Dispose leaves the field set and then
    /// suppresses finalization, so only an explicit later ReleaseMemory call can clear it.
    /// </summary>
    private protected void ReleaseMemory()
    {
        using (new WriterLockGuard(syncLock))
        {
            NativeMemoryHandle* current = pointer;
            if (current == null)
            {
                return;
            }
            if (!this.CanReleaseMemory(current))
            {
                return;
            }
            this.OnMemoryReleasing();
            pointer = null;
        }
    }

    private void ReleaseFromFinalizer()
    {
        if (syncLock != null)
        {
            this.ReleaseMemory();
        }
    }

    /// <summary>
    /// Overrides must call this base version, or ReleaseMemory is never reached.
    /// </summary>
    protected virtual void DisposeMemory(bool disposing)
    {
        if (disposing)
        {
            this.ReleaseMemory();
        }
        else
        {
            this.ReleaseFromFinalizer();
        }
    }

    public void Dispose()
    {
        this.DisposeMemory(true);
        System.GC.SuppressFinalize(this);
    }
}

public class MemoryReleaser : MemoryReleaserBase
{
    /// <summary>
    /// Passes the pointer unchanged to MemoryReleaserBase; the constructor is internal, so only
    /// this assembly can create instances.
    /// </summary>
    internal unsafe MemoryReleaser(NativeMemoryHandle* nativePointer) : base(nativePointer)
    {
    }
}
