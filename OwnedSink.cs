/*
 * Pairs a Tier with a ClonedHolder<ExtendedRecord> and, when disposed, disposes only the holder;
 * the Tier is handed out through Tier but never disposed here.
 */
using System;

public class OwnedSink : IDisposable
{
	private readonly Tier tier;

	private readonly ClonedHolder<ExtendedRecord> holder;

	internal OwnedSink(Tier tier, ClonedHolder<ExtendedRecord> holder)
	{
		this.tier = tier;
		this.holder = holder;
	}

	private void DisposeManaged()
	{
		ClonedHolder<ExtendedRecord> current = holder;
		if (current != null)
		{
			current.Dispose();
		}
	}

	private void DisposeOnFinalize()
	{
		if (this != null)
		{
			Dispose();
		}
	}

	internal Tier Tier => tier;

	internal ClonedHolder<ExtendedRecord> Holder => holder;

	protected virtual void DisposeCore(bool disposing)
	{
		if (disposing)
		{
			holder?.Dispose();
			return;
		}
		// The non-disposing path also ends by disposing the holder, through DisposeOnFinalize
		// calling Dispose.
		DisposeOnFinalize();
	}

	public void Dispose()
	{
		DisposeCore(true);
		GC.SuppressFinalize(this);
	}
}
