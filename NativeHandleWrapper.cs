/*
 * Hands a NativeHandle5 pointer to NativeFont as a FontHandle. The nested ResourceHolder owns a
 * SocketAdapter, disposes it on explicit disposal before its base, and sets the field to null so a
 * second disposal skips it.
 */
using System;
using System.Runtime.InteropServices;

public class NativeHandleWrapper : NativeFont
{
	internal unsafe NativeHandleWrapper(NativeHandle5* handle)
		: base((FontHandle*)handle)
	{
	}

	public class ResourceHolder : PointerGuidStore
	{
		private SocketAdapter adapter;

		private void ReleaseAdapter()
		{
			// Reading into a local first means Dispose runs on the instance that was held, and the
			// field is cleared afterwards.
			SocketAdapter socketAdapter = this.adapter;
			if (socketAdapter != null)
			{
				socketAdapter.Dispose();
				this.adapter = null;
			}
		}

		private void DisposeSelf()
		{
			if (this != null)
			{
				this.Dispose();
			}
		}

		/// <summary>
		/// Returns null once ReleaseAdapter has run.
		/// </summary>
		public SocketAdapter Adapter
		{
			get
			{
				return this.adapter;
			}
		}

		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.ReleaseAdapter();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				try
				{
					this.DisposeSelf();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}
	}
}
