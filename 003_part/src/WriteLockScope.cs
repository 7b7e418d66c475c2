using System;
using System.Threading;

/// <summary>
/// Takes the writer lock, upgrading if this thread already holds a reader lock so that it does not
/// wait on itself.
/// </summary>
class WriteLockScope : IDisposable
{
    private ReaderWriterLock readerWriterLock;

    private LockCookie cookie;

    public WriteLockScope(ReaderWriterLock rwLock, int timeout)
    {
        LockCookie upgradeCookie;
        if (rwLock.IsReaderLockHeld)
        {
            // The cookie records the reader state so that Release can give back the same reader
            // lock.
            upgradeCookie = rwLock.UpgradeToWriterLock(timeout);
            cookie = upgradeCookie;
        }
        else
        {
            rwLock.AcquireWriterLock(timeout);
        }
        readerWriterLock = rwLock;
    }

    public WriteLockScope(ReaderWriterLock rwLock)
    {
        LockCookie upgradeCookie;
        if (rwLock.IsReaderLockHeld)
        {
            upgradeCookie = rwLock.UpgradeToWriterLock(-1);
            cookie = upgradeCookie;
        }
        else
        {
            rwLock.AcquireWriterLock(-1);
        }
        readerWriterLock = rwLock;
    }

    private void Release()
    {
        // If a reader lock still shows as held, this scope was an upgrade and must downgrade with
        // the saved cookie rather than release.
        if (readerWriterLock.IsReaderLockHeld)
        {
            readerWriterLock.DowngradeFromWriterLock(ref cookie);
        }
        else
        {
            readerWriterLock.ReleaseWriterLock();
        }
    }

    protected virtual void Dispose4(bool disposing)
    {
        if (disposing)
        {
            Release();
        }
    }

    public void Dispose()
    {
        Dispose4(true);
        GC.SuppressFinalize(this);
    }
}
