/*
 * Wraps a native section through ComponentBase and keeps a link back to its SectionList and its
 * index there. Getters return the private fields directly. The names, view options and file
 * records are reached through count and index accessors, and ClearParent removes the parent link
 * inside a ScopeGuard.
 */
using System.Runtime.InteropServices;

public class ReportSection : ComponentBase
{
    private SectionList parent;

    private int index;

    private ServiceState state;

    private ViewOptions[] options;

    private FileRecord2[] records;

    private string[] names;

    private string title;

    private string description;

    private bool isEnabled;

    private bool isVisible;

    private int width;

    private int height;

    private double scale;

    private long timestamp;

    private bool isLocked;

    /// <summary>
    /// PageReader passes a null parent and index 0 for sections it reads from a page.
    /// </summary>
    internal unsafe ReportSection(SectionList parent, int index, HandleValue* section)
        : base(section)
    {
        this.parent = parent;
        this.index = index;
    }

    /// <summary>
    /// This getter and the other indexed accessors index the arrays directly, so an index outside 0
    /// to the count minus 1 throws IndexOutOfRangeException.
    /// </summary>
    public int NameCount => names.Length;

    public string GetName(int index) => names[index];

    public string Title => title;

    public string Description => description;

    public bool IsEnabled
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            return isEnabled;
        }
    }

    public bool IsVisible
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            return isVisible;
        }
    }

    public int Width => width;

    public int Height => height;

    public double Scale => scale;

    public long Timestamp => timestamp;

    public bool IsLocked
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            return isLocked;
        }
    }

    public ServiceState State => state;

    public int OptionCount => options.Length;

    public ViewOptions GetOption(int index) => options[index];

    public int RecordCount => records.Length;

    public FileRecord2 GetRecord(int index) => records[index];

    internal void ClearParent()
    {
        using (ScopeGuard guard = new ScopeGuard(this))
        {
            // After this the section no longer refers to its list; index keeps its old value.
            parent = null;
        }
    }
}
