/*
 * Checks that key values convert between the Windows Forms and WPF key types and to virtual-key
 * integers, and that a sortable collection sorts stably in both directions.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Input;
using Xunit;

public class KeyMapTests
{
    [Fact]
    public void ConvertsKeysBothWays()
    {
        // Converting to a WPF key drops the modifier bits, so Control plus A and Shift plus Enter
        // give the bare keys.
        Assert.Equal(Key.A, KeyMap.ToWpfKey(Keys.Control | Keys.A));
        Assert.Equal(Key.Return, KeyMap.ToWpfKey((int)(Keys.Shift | Keys.Enter)));
        Assert.Equal(Keys.A, KeyMap.ToFormsKey(Key.A));
        Assert.Equal(Keys.Control | Keys.A, KeyMap.ToFormsKey((int)(Keys.Control | Keys.A)));
        Assert.Equal((int)Keys.Return, KeyMap.ToVirtualKey(Key.Return));
        Assert.Equal((int)(Keys.Alt | Keys.F4), KeyMap.ToVirtualKey(Keys.Alt | Keys.F4));
    }

    [Fact]
    public void UnmappedKeysGiveNone()
    {
        // Mouse buttons and Key.System have no counterpart, so each direction returns its empty
        // value.
        Assert.Equal(Key.None, KeyMap.ToWpfKey(Keys.LButton));
        Assert.Equal(Key.None, KeyMap.ToWpfKey((int)Keys.LButton));
        Assert.Equal(Keys.None, KeyMap.ToFormsKey(Key.System));
        Assert.Equal(0, KeyMap.ToVirtualKey(Key.System));
    }
}

public class SortableCollectionTests
{
    [Fact]
    public void SortIsStableInTheGivenDirection()
    {
        var items = new SortableCollection<string> { "2a", "1b", "2c", "1d" };
        // Only the digit is compared, so equal digits must keep their order.
        items.Comparer = Comparer<string>.Create((x, y) => x[0].CompareTo(y[0]));
        items.Sort();
        Assert.Equal(new[] { "1b", "1d", "2a", "2c" }, items);
        // Reversing the direction flips the digit order but not the ties: 2a stays before 2c and
        // 1b before 1d.
        items.Direction = SortDirection.Descending;
        items.InsertionSort(items.Comparer);
        Assert.Equal(new[] { "2a", "2c", "1b", "1d" }, items);
    }
}
