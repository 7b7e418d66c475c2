/// <summary>
/// Plain holder for one page's kind, text fields, integer geometry and flags, and its
/// ReportSection, which PageReader fills from native memory.
/// </summary>
public class PageInfo
{
    public PageKind Kind;

    public string Name;

    public string Description;

    public string Location;

    public int Width;

    public int Height;

    public ReportSection Section;

    public int Left;

    public int Top;

    public int Spacing;

    public int Offset;

    public bool IsEnabled;

    public string Label;

    public bool IsVisible;

    public bool IsLocked;

    public bool IsDefault;

    public PageInfo()
    {
        // String fields start empty rather than null, and Section starts null.
        string text = "";
        Name = text;
        Description = text;
        Location = text;
        Label = text;
        Section = null;
    }
}
