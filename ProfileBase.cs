using System;
using System.Collections.Generic;
/// <summary>
/// Settings store over the engine's configuration: a folder setting per AppPathKind, empty when not
/// configured. After Dispose the store is closed and any use throws ObjectDisposedException.
/// </summary>
public class ProfileBase : IDisposable
{
	private unsafe void* configuration;

	private readonly Dictionary<AppPathKind, string> settings = new Dictionary<AppPathKind, string>();

	internal unsafe ProfileBase(void* configuration)
	{
		this.configuration = configuration;
	}

	public string this[AppPathKind kind]
	{
		get
		{
			EnsureOpen();
			string value;
			return settings.TryGetValue(kind, out value) ? value : "";
		}
		set
		{
			EnsureOpen();
			settings[kind] = value ?? "";
		}
	}

	/// <summary>
	/// Checks that the store is still open.
	/// </summary>
	protected unsafe void EnsureOpen()
	{
		if (configuration == null)
		{
			throw new ObjectDisposedException(GetType().Name);
		}
	}

	/// <summary>
	/// The base folder an empty folder setting falls back to: the user's local application data.
	/// </summary>
	protected string GetBaseFolder()
	{
		return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
	}

	public unsafe void Dispose()
	{
		configuration = null;
	}
}
