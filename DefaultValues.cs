/*
 * Internal struct with two mutable static strings: DefaultName starts from the nested Empty.Value,
 * and FallbackName starts as null.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
internal struct DefaultValues
{
	public static string DefaultName = 
		Empty.Value
		;

	public static string FallbackName = null;

	public struct Empty
	{
		public static readonly string Value = "";
	}
}
