using System.Threading;

/// <summary>
/// The reader lock scope under the name this part's code uses for it.
/// </summary>
internal class ReaderLockGuard : ReadLockScope
{
    public ReaderLockGuard(ReaderWriterLock readerWriterLock)
        : base(readerWriterLock)
    {
    }
}
