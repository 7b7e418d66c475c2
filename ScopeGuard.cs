/// <summary>
/// The monitor lock scope under the name this part's code uses for it.
/// </summary>
internal class ScopeGuard : MonitorLock
{
    public ScopeGuard(object target)
        : base(target)
    {
    }
}
