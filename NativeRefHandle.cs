using System;
/// <summary>
/// Managed holder of a native reference pointer, made by Module1.WrapNativeRef.
/// </summary>
public class NativeRefHandle
{
	private IntPtr handle;

	public NativeRefHandle(IntPtr handle)
	{
		this.handle = handle;
	}
}
