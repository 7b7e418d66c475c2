using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
/// <summary>
/// Values from 0 to 20 with no gaps; Value0 is declared in the middle. 21 to 26 are the transport
/// commands of the WPF timeline view.
/// </summary>
public enum CommandKind
{
	Play = 21,
	Pause = 22,
	Stop = 23,
	Step = 24,
	GoToStart = 25,
	GoToEnd = 26,
	Value20 = 20,
	Value19 = 19,
	Value18 = 18,
	Value17 = 17,
	Value16 = 16,
	Value15 = 15,
	Value0 = 0,
	Value14 = 14,
	Value13 = 13,
	Value12 = 12,
	Value11 = 11,
	Value10 = 10,
	Value9 = 9,
	Value8 = 8,
	Value7 = 7,
	Value6 = 6,
	Value5 = 5,
	Value4 = 4,
	Value3 = 3,
	Value2 = 2,
	Value1 = 1
}
