/*
 * Read-only attribute record: the fields are internal so code in the same assembly fills them in
 * after the parameterless constructor, and the public properties only return them.
 */
using System;

/// <summary>
/// 項目の属性情報
/// </summary>
public class EntryInfo
{
    /// <summary>
    /// String fields stay null until assigned, and each property then returns null.
    /// </summary>
    internal string name;
    internal string path;
    internal string description;
    internal string category;
    internal string owner;
    internal string tag;
    /// <summary>
    /// DateTime fields hold DateTime.MinValue until assigned.
    /// </summary>
    internal DateTime createdAt;
    internal DateTime modifiedAt;
    /// <summary>
    /// Stored as a long, so values beyond the int range fit; 0 until assigned.
    /// </summary>
    internal long size;

    public string Name
    {
        get
        {
            return name;
        }
    }

    public string Path
    {
        get
        {
            return path;
        }
    }

    public string Description
    {
        get
        {
            return description;
        }
    }

    public string Category
    {
        get
        {
            return category;
        }
    }

    public string Owner
    {
        get
        {
            return owner;
        }
    }

    public string Tag
    {
        get
        {
            return tag;
        }
    }

    public DateTime CreatedAt
    {
        get
        {
            return createdAt;
        }
    }

    public DateTime ModifiedAt
    {
        get
        {
            return modifiedAt;
        }
    }

    public long Size
    {
        get
        {
            return size;
        }
    }

    /// <summary>
    /// Leaves every field at its default; nothing is set here.
    /// </summary>
    public EntryInfo()
    {
    }
}
