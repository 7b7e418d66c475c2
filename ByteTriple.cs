/*
 * Plain value struct of three public byte fields, First, Second and Third.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
public struct ByteTriple
{
	public byte First;

	public byte Second;

	public byte Third;
}
