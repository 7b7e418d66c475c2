using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
/// <summary>
/// Value struct of the fields Id, Kind, Timestamp as a long, Elapsed, Count and IsValid.
/// </summary>
public struct TimingRecord
{
	public int Id;

	public int Kind;

	public long Timestamp;

	public int Elapsed;

	public int Count;

	public bool IsValid;
}
