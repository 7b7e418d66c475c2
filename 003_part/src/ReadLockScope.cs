using System;
using System.Threading;

/// <summary>
/// Holds a reader lock for the lifetime of the scope; Dispose releases exactly one reader count.
/// </summary>
class ReadLockScope : IDisposable
{
    private ReaderWriterLock readerWriterLock;

    public ReadLockScope(ReaderWriterLock rwLock, int timeout)
    {
        // A timeout that runs out throws here, so no scope exists and nothing needs releasing.
        rwLock.AcquireReaderLock(timeout);
        readerWriterLock = rwLock;
    }

    public ReadLockScope(ReaderWriterLock rwLock)
    {
        // A timeout of -1 waits without limit.
        rwLock.AcquireReaderLock(-1);
        readerWriterLock = rwLock;
    }

    protected virtual void Dispose5(bool disposing)
    {
        if (disposing)
        {
            readerWriterLock.ReleaseReaderLock();
        }
    }

    public void Dispose()
    {
        Dispose5(true);
        GC.SuppressFinalize(this);
    }
}
