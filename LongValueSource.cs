/*
 * Wraps a NativeValueSource pointer and exposes two RemovableList<long> views, each built from
 * this class's count, indexed-get, clear, add and remove-at methods.
 */
using System;

public partial class LongValueSource : LongValueSourceBase
{
	private RemovableList<long> primaryValues;

	private RemovableList<long> secondaryValues;

	internal unsafe LongValueSource(NativeValueSource* nativePointer)
		: base(nativePointer)
	{
		// If the null check or either list construction throws, the finally disposes the base, so
		// the pointer already handed to it is not left owned.
		bool constructed = false;
		try
		{
			if (nativePointer == null)
			{
				throw new ArgumentNullException();
			}
			primaryValues = new RemovableList<long>(this.GetPrimaryCount, this.GetPrimaryAt, ClearPrimary, AddPrimary, RemovePrimaryAt);
			secondaryValues = new RemovableList<long>(GetSecondaryCount, GetSecondaryAt, ClearSecondary, AddSecondary, RemoveSecondaryAt);
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				base.DisposeCore(true);
			}
		}
	}

	public RemovableList<long> PrimaryValues => primaryValues;

	public RemovableList<long> SecondaryValues => secondaryValues;
}
