/*
 * Public class with only a parameterless constructor, holding no state and doing nothing.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
public class CoreObject
{
	public CoreObject()
	{
	}
}
