/*
 * Internal class that only carries one StationCommandHandler delegate in its public Validator
 * field.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
internal class CallbackHolder
{
	public StationCommandHandler Validator;

	public CallbackHolder()
	{
	}
}
