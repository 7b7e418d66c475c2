using System.Collections.Generic;

/// <summary>
/// The library's own string-list helpers used by SummaryMerger.
/// </summary>
internal unsafe partial class Module1
{
    /// <summary>
    /// Adds the value unless the list already holds it.
    /// </summary>
    internal static void AddUnique(List<string> list, string value)
    {
        if (!list.Contains(value))
        {
            list.Add(value);
        }
    }

    /// <summary>
    /// Joins the list with ';', the library's list separator (as in the extension lists).
    /// </summary>
    internal static string JoinList(List<string> list)
    {
        return string.Join(";", list);
    }
}
