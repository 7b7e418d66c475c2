/*
 * Typed value of kind Order.Complex holding an Importance, a double value, an enabled flag and a
 * double scale, all fixed at construction and read through get-only properties.
 */
using System.Runtime.InteropServices;

public class ComplexValue : TypedValueBase
{
    /// <summary>
    /// The bool is marshalled as a one-byte value, matching the U1 mark on the IsEnabled getter.
    /// </summary>
    public ComplexValue(Importance importance, double value, [MarshalAs(UnmanagedType.U1)] bool enabled, double scale)
        : base(Order.Complex)
    {
        this.importance = importance;
        this.value = value;
        this.enabled = enabled;
        this.scale = scale;
    }

    public Importance Importance
    {
        get
        {
            return this.importance;
        }
    }

    public double Value
    {
        get
        {
            return this.value;
        }
    }

    public bool IsEnabled
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            return this.enabled;
        }
    }

    public double Scale
    {
        get
        {
            return this.scale;
        }
    }

    private Importance importance;

    private double value;

    private bool enabled;

    private double scale;
}
