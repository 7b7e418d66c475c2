using System;

/// <summary>
/// Plain data holder for a project's owner, name, description, version number and Guid key.
/// </summary>
public class ProjectInfo
{
    public ProjectOwner Owner;

    public string Name;

    public string Description;

    public int Version;

    public Guid Key;

    public ProjectInfo()
    {
    }
}
