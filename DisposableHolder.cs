/*
 * Bundles a record, a native resource, a flag and a number behind read-only properties. Disposing
 * it disposes the record, but only when the record's runtime type is disposable, and then the
 * resource. Only the disposing path releases anything, because DisposeCore(false) does nothing.
 */
using System;

public class DisposableHolder : IDisposable
{
	private readonly FullRecord record;

	private readonly NativeResource2 resource;

	private readonly bool flag;

	private readonly double value;

	internal DisposableHolder(FullRecord record, NativeResource2 resource, bool flag, double value)
	{
		this.record = record;
		this.resource = resource;
		this.flag = flag;
		this.value = value;
	}

	private void DisposeMembers()
	{
		// The record is disposed only when its runtime type implements IDisposable; otherwise it
		// is left alone.
		IDisposable disposable = record as IDisposable;
		if (disposable != null)
		{
			disposable.Dispose();
		}
		// The resource is disposed after the record, and a null resource is skipped.
		disposable = resource;
		if (disposable != null)
		{
			disposable.Dispose();
		}
	}

	public FullRecord Record
	{
		get
		{
			return record;
		}
	}

	public NativeResource2 Resource
	{
		get
		{
			return resource;
		}
	}

	public bool Flag
	{
		get
		{
			return flag;
		}
	}

	public double Value
	{
		get
		{
			return value;
		}
	}

	protected virtual void DisposeCore(bool disposing)
	{
		if (disposing)
		{
			DisposeMembers();
		}
	}

	public void Dispose()
	{
		DisposeCore(true);
		GC.SuppressFinalize(this);
	}
}
