/*
 * Returns the assembly whose code is running, through Assembly.GetExecutingAssembly.
 */
using System.Reflection;

public class AssemblyLocator
{
    public static Assembly GetCurrentAssembly()
    {
        return Assembly.GetExecutingAssembly();
    }
}
