/*
 * Holds a static table of localized message strings keyed by ResourceKey. Initialize loads it from
 * assembly resources by key name, Get and GetString read it, and Release drops it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Threading;

public partial class StringResources
{
    public enum ResourceKey
    {
        ArgumentNull = 21,
        IndexOutOfRange = 20,
        InvalidOperation = 19,
        NotSupported = 18,
        ObjectDisposed = 17,
        InvalidFormat = 16,
        Overflow = 15,
        Timeout = 14,
        Unauthorized = 13,
        NotFound = 12,
        AlreadyExists = 11,
        Busy = 10,
        Cancelled = 9,
        Closed = 8,
        Empty = 7,
        Full = 6,
        Invalid = 5,
        Mismatch = 4,
        Missing = 3,
        InvalidInstance = 2,
        InvalidRange = 1,
        None = 0
    }

    /// <summary>
    /// MediaTimelineView's messages: keys of the same table, numbered after ResourceKey.
    /// </summary>
    public enum Id
    {
        /// <summary>
        /// Numbering starts at 22, one past ArgumentNull, so the cast in Get never collides with a
        /// ResourceKey; a new ResourceKey above 21 would collide.
        /// </summary>
        PlaybackFailed = 22,
        StopFailed,
        LoadFailed,
        OpenFailed,
        EngineFailed,
        ApplyFailed,
        SaveFailed
    }

    public static string Get(Id id)
    {
        // For example, Id.StopFailed is 23, so this looks up (ResourceKey)23, which Initialize
        // stored under the name "StopFailed".
        return GetString((ResourceKey)id);
    }

    /// <summary>
    /// Fills the table from the assembly's "StringResources" string resources for the culture
    /// (falling back as ResourceTable does), keyed by the key names; absent keys stay out.
    /// </summary>
    public static void Initialize(Assembly assembly, CultureInfo culture)
    {
        ResourceTable table = new ResourceTable(typeof(StringResources).Name, assembly, culture);
        Dictionary<ResourceKey, string> loaded = new Dictionary<ResourceKey, string>();
        void Load(ResourceKey key, string name)
        {
            try
            {
                loaded[key] = table[name];
            }
            catch (KeyNotFoundException)
            {
            }
        }
        // Enum.GetValues yields every member, None included, and each is looked up by its member
        // name.
        foreach (ResourceKey key in Enum.GetValues(typeof(ResourceKey)))
        {
            Load(key, key.ToString());
        }
        foreach (Id id in Enum.GetValues(typeof(Id)))
        {
            // Id entries are stored under their numeric value cast to ResourceKey, matching what
            // Get looks up.
            Load((ResourceKey)id, id.ToString());
        }
        // The finished dictionary replaces the old one in a single assignment, so a reader never
        // sees a half-filled table.
        strings = loaded;
    }

    /// <summary>
    /// Releases the table; GetString needs Initialize again afterwards.
    /// </summary>
    internal static void Release()
    {
        strings = null;
    }

    public static void InitializeDefault()
    {
        // Uses the assembly containing this code and the calling thread's current culture.
        StringResources.Initialize(Assembly.GetExecutingAssembly(), Thread.CurrentThread.CurrentCulture);
    }

    public static void Initialize(Assembly assembly)
    {
        StringResources.Initialize(assembly, Thread.CurrentThread.CurrentCulture);
    }

    public static string GetString(ResourceKey key)
    {
        string result;
        try
        {
            result = StringResources.strings[key];
        }
        catch (KeyNotFoundException)
        {
            // A key absent from the loaded table yields this marker text instead of throwing.
            result = "<<null string>>";
        }
        return result;
    }

    private static Dictionary<ResourceKey, string> strings = null;
}
