/*
 * Event data for PropertyBroadcaster's ValueChanged: the Order kind of the value and a Stage, both
 * set once by internal code.
 */
using System;

public class ValueChangedEventArgs : EventArgs
{
    internal ValueChangedEventArgs(Order kind, Stage stage)
    {
        this.kind = kind;
        this.stage = stage;
    }

    public Order Kind
    {
        get
        {
            return this.kind;
        }
    }

    public Stage Stage
    {
        get
        {
            return this.stage;
        }
    }

    private Order kind;

    private Stage stage;
}
