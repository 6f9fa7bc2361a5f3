using IXRIRIO.MSGrid;

namespace IXRIRIO.GrafPro.Bibliothek
{
  /// <summary>
  /// Helpers for the choice of replacement texts in the editing sheets.
  /// </summary>
  public static class FuncErsatztexte
  {
    /// <summary>
    /// A replacement text was stored as strID and is shown as strShown: the choice of the cell
    /// offers and shows the shown text (in place of the stored one when it offered that).
    /// </summary>
    public static void UpdateStringListComboBox(string strID, string strShown, CGridCell cell)
    {
      CGridComboBoxCell cb = cell as CGridComboBoxCell;
      if (cb == null) return;
      int i = cb.items.IndexOf(strID);
      if (i >= 0 && !cb.items.Contains(strShown)) cb.items[i] = strShown;
      else if (!cb.items.Contains(strShown)) cb.items.Add(strShown);
      cb.Value = strShown;
    }
  }
}
