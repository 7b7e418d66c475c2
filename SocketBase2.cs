/// <summary>
/// Release step between NativeSocket2 and SocketAdapter: frees the SocketHandle it is given through
/// the engine.
/// </summary>
public abstract unsafe class SocketBase2 : NativeSocket2
{
    private protected SocketBase2(SocketHandle* nativePointer)
        : base(nativePointer)
    {
    }

    private protected override bool IsValid(SocketHandle* nativePointer)
    {
        Module1.Deallocate(nativePointer);
        return true;
    }
}
