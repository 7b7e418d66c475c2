using System;

/// <summary>
/// Release intermediate for a NativeHandle: frees it through the engine and serves as render target.
/// </summary>
public class NativeHandleBase2 : NativeResource
{
	private protected unsafe NativeHandleBase2(NativeHandle* handle)
		: base(handle)
	{
	}

	private protected override unsafe bool TryReleaseHandle(NativeHandle* handle) => Module1.Delete(handle);

	public unsafe void Resize(int width, int height) => Module1.Resize(Handle, width, height);

	public unsafe void Move(int x, int y) => Module1.Move(Handle, x, y);

	public unsafe void Invalidate() => Module1.Invalidate(Handle);

	public unsafe void Attach(IntPtr window, IntPtr context) => Module1.Attach(Handle, window, context);
}
