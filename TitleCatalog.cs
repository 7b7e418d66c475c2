/*
 * Declares a private TrackSlot enum with Unset as 0 and slots 1 to 17, and a TitleRecord of public
 * Name, Path, Index, Timestamp and Size fields.
 */
using System;

public class TitleCatalog
{
	private enum TrackSlot
	{
		Slot13 = 13,
		Unset = 0,
		Slot17 = 17,
		Slot16 = 16,
		Slot15 = 15,
		Slot14 = 14,
		Slot12 = 12,
		Slot11 = 11,
		Slot10 = 10,
		Slot9 = 9,
		Slot8 = 8,
		Slot7 = 7,
		Slot6 = 6,
		Slot5 = 5,
		Slot4 = 4,
		Slot3 = 3,
		Slot2 = 2,
		Slot1 = 1
	}

	public class TitleRecord
	{
		public string Name;

		public string Path;

		public int Index;

		public DateTime Timestamp;

		public long Size;
	}
}
