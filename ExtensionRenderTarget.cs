using System;

/// <summary>
/// Release intermediate for a NativeExtension pointer: frees it through the engine and serves as render target.
/// </summary>
public class ExtensionRenderTarget : NativeResourceBase5
{
	private protected unsafe ExtensionRenderTarget(NativeExtension* nativePointer)
		: base(nativePointer)
	{
	}

	private protected override unsafe bool ReleaseNative(NativeExtension* nativePointer) => Module1.Delete(nativePointer);

	public unsafe void Resize(int width, int height) => Module1.Resize(Native, width, height);

	public unsafe void Move(int x, int y) => Module1.Move(Native, x, y);

	public unsafe void Invalidate() => Module1.Invalidate(Native);

	public unsafe void Attach(IntPtr window, IntPtr context) => Module1.Attach(Native, window, context);
}
