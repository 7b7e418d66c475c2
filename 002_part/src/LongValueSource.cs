using System;

public partial class LongValueSource : dc
{
	private RemovableList<long> primaryValues;

	private RemovableList<long> secondaryValues;

	internal unsafe LongValueSource(em* nativePointer)
		: base(nativePointer)
	{
		bool constructed = false;
		try
		{
			// A null pointer is rejected up front; the finally block then releases the base, which
			// does nothing for null.
			if (nativePointer == null)
			{
				throw new ArgumentNullException();
			}
			primaryValues = new RemovableList<long>(this.d, this.d, c, b, c);
			secondaryValues = new RemovableList<long>(b, b, a, a, a);
			constructed = true;
		}
		finally
		{
			// Any failure while building the lists disposes the base, since the caller never
			// receives this object.
			if (!constructed)
			{
				base.Dispose7(true);
			}
		}
	}

	public RemovableList<long> PrimaryValues => primaryValues;

	public RemovableList<long> SecondaryValues => secondaryValues;
}
