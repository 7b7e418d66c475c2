/*
 * Mutable pair of public string fields, Name and Value, both null until set.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
public class NameValuePair
{
	public string Name;

	public string Value;

	public NameValuePair()
	{
	}
}
