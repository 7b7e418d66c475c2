/*
 * Minimal IDisposable base: Dispose calls the virtual DisposeCore(true), which does nothing here,
 * and then suppresses finalization.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
public class DisposableBase : IDisposable
{
	public DisposableBase()
	{
	}

	protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool
		disposing)
	{
	}

	public void Dispose()
	{
		DisposeCore(true);
		GC.SuppressFinalize(this);
	}
}
