/*
 * Abstract OwnedHandleWrapper base that leaves creating a NativeBuffer3 pointer to subclasses
 * through CreateNativeBuffer.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
public abstract class BufferHandleBase : OwnedHandleWrapper
{
	protected abstract unsafe NativeBuffer3* CreateNativeBuffer();
}
