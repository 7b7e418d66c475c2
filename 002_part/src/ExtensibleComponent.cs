using System.Runtime.InteropServices;

/// <summary>
/// Native-backed component that also serves as a render target.
/// </summary>
public class ExtensibleComponent : ar2, IRenderTarget
{
	private protected unsafe ExtensibleComponent(lg* nativePointer)
		: base(nativePointer)
	{
	}

	public virtual bool IsAvailable
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get;
	}
}
