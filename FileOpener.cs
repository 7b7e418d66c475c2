using System;

public partial class FileOpener : GuidStore
{
    public virtual void OpenPath(string path)
    {
        using (ScopeGuard guard = new ScopeGuard(this))
        {
            // ThrowIfDisposed runs before argument checks, so it runs even when the argument is rejected.
            ThrowIfDisposed();
            // An empty path is rejected like null, with ArgumentNullException.
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException();
            }
            Open(path, true);
        }
    }

    internal virtual unsafe void OpenPointer(OpenTarget* target)
    {
        using (ScopeGuard guard = new ScopeGuard(this))
        {
            ThrowIfDisposed();
            // A null target throws before Open is called.
            if (target == null)
            {
                throw new ArgumentNullException();
            }
            Open(target, true);
        }
    }
}
