using System;

public partial class FileOpener : GuidStore
{
    public virtual void OpenPath(string path)
    {
        using (ScopeGuard guard = new ScopeGuard(this))
        {
            // di runs before argument checks, so it runs even when the argument is rejected.
            di();
            // An empty path is rejected like null, with ArgumentNullException.
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException();
            }
            a(path, true);
        }
    }

    internal virtual unsafe void OpenPointer(OpenTarget* target)
    {
        using (ScopeGuard guard = new ScopeGuard(this))
        {
            di();
            // A null target throws before Open is called.
            if (target == null)
            {
                throw new ArgumentNullException();
            }
            a(target, true);
        }
    }
}
