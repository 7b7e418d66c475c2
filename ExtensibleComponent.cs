/*
 * Render target over a NativeExtension pointer that exposes a virtual availability flag,
 * marshalled as a one-byte bool.
 */
using System.Runtime.InteropServices;

public class ExtensibleComponent : ExtensionRenderTarget, IRenderTarget
{
	private protected unsafe ExtensibleComponent(NativeExtension* nativePointer)
		: base(nativePointer)
	{
	}

	public virtual bool IsAvailable
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get;
	}
}
