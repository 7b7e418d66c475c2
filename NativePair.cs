/*
 * Internal struct whose static CopyFrom passes both native pointers straight to Module1.CopyPair.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
internal struct NativePair
{
	public static unsafe void CopyFrom(NativePair* target, NativePair* source)
	{
		Module1.CopyPair(target, source);
	}
}
