/*
 * Event data for ItemCollection's ListChanged: a Quality, an index and a ClonedHolder of
 * FullRecord items, all fixed at construction.
 */
using System;

public class ListChangedEventArgs : EventArgs
{
    /// <summary>
    /// Internal, so only this assembly creates instances; RaiseListChanged hands them to handlers
    /// with the collection as the sender.
    /// </summary>
    internal ListChangedEventArgs(Quality quality, int index, ClonedHolder<FullRecord> items)
    {
        this.quality = quality;
        this.index = index;
        this.items = items;
    }

    public Quality Quality
    {
        get
        {
            return this.quality;
        }
    }

    public int Index
    {
        get
        {
            return this.index;
        }
    }

    public ClonedHolder<FullRecord> Items
    {
        get
        {
            return this.items;
        }
    }

    private Quality quality;

    private int index;

    private ClonedHolder<FullRecord> items;
}
