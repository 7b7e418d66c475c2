/*
 * Typed value of kind Order.Double wrapping one double, read-only after construction.
 */
using System;

public class DoubleValue : TypedValueBase
{
    public DoubleValue(double value)
        : base(Order.Double)
    {
        this.value = value;
    }

    public double Value
    {
        get
        {
            return this.value;
        }
    }

    private double value;
}
