using System;
using System.Collections.ObjectModel;

namespace IXRIRIO.MSGrid
{
  /// <summary>
  /// A list that tells its owner (the grid or a row) about every change, so the grid shows what the
  /// code puts into its rows, cells and column headers.
  /// </summary>
  public class CNotifyList<T> : Collection<T>
  {
    /// <summary>An item has come into the list.</summary>
    internal event Action<T> itemAdded;
    /// <summary>The list has changed in any way.</summary>
    internal event Action changed;

    protected override void InsertItem(int index, T item)
    {
      base.InsertItem(index, item);
      if (itemAdded != null) itemAdded(item);
      if (changed != null) changed();
    }

    protected override void SetItem(int index, T item)
    {
      base.SetItem(index, item);
      if (itemAdded != null) itemAdded(item);
      if (changed != null) changed();
    }

    protected override void RemoveItem(int index)
    {
      base.RemoveItem(index);
      if (changed != null) changed();
    }

    protected override void ClearItems()
    {
      base.ClearItems();
      if (changed != null) changed();
    }
  }
}
