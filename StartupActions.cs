/*
 * Static pair of methods wrapping the Module1 startup and shutdown calls, each passing its result
 * to ExternalFault.a.
 */
using System.Runtime.InteropServices.ComTypes;
public class StartupActions
{
	public static void Initialize()
	{
		checked
		{
			ExternalFault.a(Module1.StartupInitialize());
		}
	}

	public static void Shutdown()
	{
		checked
		{
			ExternalFault.a(Module1.StartupShutdown());
		}
	}
}
