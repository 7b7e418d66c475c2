/*
 * Exposes a record's id, owner, array of byte triples, name, active flag and size through
 * getter-only properties backed by private fields.
 */
using System.Runtime.InteropServices;

public class FileRecord2
{
    private int id;

    private RecordOwner owner;

    private ByteTriple[] values;

    private string name;

    private bool isActive;

    private int size;

    public int Id
    {
        get
        {
            return id;
        }
    }

    public RecordOwner Owner
    {
        get
        {
            return owner;
        }
    }

    public ByteTriple[] Values
    {
        get
        {
            // Returns the stored array reference itself, so callers share it and can change its
            // elements.
            return values;
        }
    }

    public string Name
    {
        get
        {
            return name;
        }
    }

    public bool IsActive
    {
        // U1 marshals the returned bool as a single byte when it crosses an interop boundary.
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            return isActive;
        }
    }

    public int Size
    {
        get
        {
            return size;
        }
    }
}
