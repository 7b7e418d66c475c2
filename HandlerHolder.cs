/*
 * Internal class wrapping a single StateChangedHandler delegate in a public field.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
internal class HandlerHolder
{
	public StateChangedHandler Handler;

	public HandlerHolder()
	{
	}
}
