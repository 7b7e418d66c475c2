/*
 * Static helpers here drive a service kept by Module1, while the nested classes and enums give the
 * session's data shapes. StartService calls Module1.f, then InitializeService, then Module1.b, and
 * passes each returned code to CodedException.a. RunCheck reverses that sequence with Module1.a
 * and UninitializeService, but only when Module1.c returns true. TryInitialize runs the same start
 * sequence as a probe and reports whether both codes were non-negative. Shutdown releases
 * Module1.sharedService when one is set, and DisposeCore routes disposal to DeviceSessionBase.
 */
using Microsoft.VisualC;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
public class DeviceSession : DeviceSessionBase
{
	/// <summary>
	/// Plain holder of an id plus name, path and description strings, with public fields only.
	/// </summary>
	public class ProfileInfo
	{
		public int Id;

		public string Name;

		public string Path;

		public string Description;

		public ProfileInfo()
		{
		}
	}

	public class EntryHolder
	{
		public Options Info;

		public EntryHolder()
		{
		}
	}

	public class IndexList
	{
		public int[] Values;

		public IndexList()
		{
		}
	}

	/// <summary>
	/// Groups a Code value, a width and height, two uint extras and six boolean flags, all left at
	/// their defaults until assigned.
	/// </summary>
	public class StateFlags
	{
		public Code Config;

		public int Width;

		public int Height;

		public uint Extra1;

		public uint Extra2;

		public bool IsEnabled;

		public bool IsVisible;

		public bool IsLocked;

		public bool IsReadOnly;

		public bool IsHidden;

		public bool IsSystem;

		public StateFlags()
		{
		}
	}

	public class PairHolder
	{
		public Status First;

		public Stage Second;

		public PairHolder()
		{
		}
	}

	/// <summary>
	/// Bit values within a uint: bits 0 to 3 and bits 16 and 17, with None as 0.
	/// </summary>
	public enum AccessFlags : uint
	{
		Bit17 = 131072u,
		Bit16 = 65536u,
		Bit3 = 8u,
		Bit2 = 4u,
		Bit1 = 2u,
		Bit0 = 1u,
		None = 0u
	}

	public enum ModeFlags : uint
	{
		Bit2 = 4u,
		Bit1 = 2u,
		Bit0 = 1u,
		None = 0u
	}

	public enum Level
	{
		Value2 = 2,
		Value0 = 0,
		Value1 = 1
	}

	public enum Status
	{
		Value4 = 4,
		Value3 = 3,
		Value2 = 2,
		Value1 = 1,
		Value0 = 0
	}

	public enum Code
	{
		Value16 = 16,
		Value15 = 15,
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
		Value1 = 1,
		Value0 = 0
	}

	public enum Stage
	{
		Value5 = 5,
		Value4 = 4,
		Value3 = 3,
		Value2 = 2,
		Value1 = 1,
		Value0 = 0
	}

	/// <summary>
	/// Sparse uint bit set; Bit28 is declared after Bit0 but still equals 1 &lt;&lt; 28.
	/// </summary>
	public enum Options : uint
	{
		Bit29 = 536870912u,
		Bit21 = 2097152u,
		Bit20 = 1048576u,
		Bit14 = 16384u,
		Bit13 = 8192u,
		Bit12 = 4096u,
		Bit7 = 128u,
		Bit6 = 64u,
		Bit5 = 32u,
		Bit4 = 16u,
		Bit1 = 2u,
		Bit0 = 1u,
		Bit28 = 268435456u,
		None = 0u
	}

	public enum Priority
	{
		Value3 = 3,
		Value2 = 2,
		Value1 = 1,
		Value0 = 0
	}

	public enum Kind
	{
		Value2 = 2,
		Value1 = 1,
		Value0 = 0,
		Value3 = 3
	}

	private int state;

	private void DisposeSelf()
	{
		Dispose();
	}

	public static void StartService()
	{
		CodedException.a(Module1.f());
		Module1.InitializeService();
		CodedException.a(Module1.b());
	}

	public static void RunCheck()
	{
		if (Module1.c())
		{
			CodedException.a(Module1.a());
			Module1.UninitializeService();
		}
	}

	/// <summary>
	/// Combines Bit1 and Bit0, so the numeric result is 2 | 1 = 3.
	/// </summary>
	public static ModeFlags GetDefaultMode()
	{
		return ModeFlags.Bit1 | ModeFlags.Bit0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public static unsafe bool Shutdown()
	{
		checked
		{
			// A second call finds sharedService null, skips both native calls and still returns
			// true.
			if (Module1.sharedService != null)
			{
				Module1.ShutdownService(Module1.sharedService);
				Module1.ReleaseService(Module1.sharedService);
				// Clearing the shared pointer after releasing it stops a later call from releasing
				// it a second time.
				Module1.sharedService = null;
			}
			return true;
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public static bool TryInitialize()
	{
		checked
		{
			// Stays false unless f and b both return non-negative codes; for example, f = 0 and b
			// = -1 yields false.
			bool result = default(bool);
			if (Module1.f() >= 0)
			{
				Module1.InitializeService();
				if (Module1.b() >= 0)
				{
					result = true;
				}
				// Teardown runs whether or not b succeeded, so the probe never leaves the service
				// started, and the result of Module1.a is discarded.
				Module1.a();
				Module1.UninitializeService();
			}
			return result;
		}
	}

	/// <summary>
	/// With disposing true this goes straight to base.DisposeCore(true); the false branch first
	/// runs DisposeSelf, and its finally still calls the base if that throws.
	/// </summary>
	protected override void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			checked
			{
				try
				{
				}
				finally
				{
					base.DisposeCore(true);
				}
			}
		}
		else
		{
			try
			{
				DisposeSelf();
			}
			finally
			{
				base.DisposeCore(false);
			}
		}
	}
}
