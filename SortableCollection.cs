/*
 * Sorts an observable list in place by insertion sort, using the stored Comparer and Direction,
 * which default to ascending natural order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

[Serializable]
public class SortableCollection<T> : ObservableCollection<T>
{
	public IComparer<T> Comparer { get; set; }

	public SortDirection Direction { get; set; }

	/// <summary>
	/// The strict comparison never moves equal items, so the sort is stable.
	/// </summary>
	internal bool IsOutOfOrder(IComparer<T> comparer, T first, T second)
	{
		if (Direction != SortDirection.Descending)
		{
			return comparer.Compare(first, second) > 0;
		}
		return comparer.Compare(first, second) < 0;
	}

	public SortableCollection()
	{
		Comparer = Comparer<T>.Default;
		Direction = SortDirection.Ascending;
	}

	public void Sort()
	{
		InsertionSort(Comparer);
	}

	public void InsertionSort(IComparer<T> comparer)
	{
		int index = 1;
		while (index < Count)
		{
			T item = base[index];
			int position = index;
			// Each base[] write raises a change notification. For example, with [3,1], 3 shifts
			// right and then 1 is placed at index 0.
			while (position > 0 && IsOutOfOrder(comparer, base[position - 1], item))
			{
				base[position] = base[position - 1];
				position--;
			}
			base[position] = item;
			index++;
		}
	}
}
