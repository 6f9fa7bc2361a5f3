using System.Drawing;
using System.Windows.Forms;
using IXRIRIO.GrafPro.Format;
using IXRIRIO.MSGrid;

namespace IXRIRIO.E33_Utils.GrafPro
{
  /// <summary>
  /// The program's way of filling a <see cref="CMSGrid"/>: its colours, a row per property, empty
  /// rows, finding cells by their tag, reading and writing cell values as text.
  /// </summary>
  public static class MsGridUtils
  {
    /// <summary>Around and beside the table.</summary>
    public static readonly Color GRID_COLOR_Background = Color.Gainsboro;
    /// <summary>Cells the user can't change.</summary>
    public static readonly Color CELL_COLOR_ReadOnly = Color.FromArgb(240, 240, 240);
    /// <summary>Cells of lists (data points, ...).</summary>
    public static readonly Color CELL_COLOR_Background = Color.White;
    /// <summary>Cells the user edits.</summary>
    public static readonly Color ROW_COLOR_Background = Color.White;
    public static readonly Color ROW_COLOR_Active = Color.LightGreen;
    public static readonly Color ROW_COLOR_Error = Color.LightCoral;
    public static readonly Color ROW_COLOR_Warning = Color.Khaki;

    /// <summary>The standard look: colours, row header width; no edit open.</summary>
    public static void SetDefault(this CMSGrid grid)
    {
      grid.endEdit(false);
      grid.BackColor = GRID_COLOR_Background;
      grid.rowBackColor = CELL_COLOR_ReadOnly;
      grid.alternateRowBackColor = CELL_COLOR_ReadOnly;
      grid.rowHeadersWidth = 30;
    }

    /// <summary>Removes all rows and columns, the selection and the focus.</summary>
    public static void Clear(this CMSGrid grid)
    {
      grid.rows.Clear();
      grid.columnHeaders.Clear();
      grid.selectedRows.Clear();
      grid.focusedCellPosition = new Point(-1, -1);
    }

    /// <summary>Every other row in another colour, or all rows alike.</summary>
    public static void Alternate(this CMSGrid grid, bool bAlternate)
    {
      grid.alternateRowBackColor = bAlternate ? SystemColors.ControlLight : grid.rowBackColor;
    }

    /// <summary>Adds a column; returns its position.</summary>
    public static int AddHeader(CMSGrid grid, string strText, int iWidth)
    {
      CGridColumnHeader h = new CGridColumnHeader();
      h.text = strText;
      h.width = iWidth;
      grid.columnHeaders.Add(h);
      return grid.columnHeaders.Count - 1;
    }

    /// <summary>Adds an empty row between groups of rows.</summary>
    public static CGridRow Leerzeile(CMSGrid grid, bool bSelectable)
    {
      CGridRow row = new CGridRow("");
      row.selectable = bSelectable;
      grid.rows.Add(row);
      return row;
    }

    /// <summary>
    /// Adds a row for the property: the caption is its display text, the cell's tag its name and
    /// the cell's kind follows the item "Typ": "List" = choose from Werteliste, "Combo" = choose or
    /// type, "Num" = number with "Nkstelle" decimals between "Minwert" and "Maxwert", any other = text.
    /// "Change" = "No" makes it read-only.
    /// </summary>
    public static CGridCell AddCell(CMSGrid grid, SaProperty prop)
    {
      return AddCell(grid, prop, false);
    }

    /// <summary>As AddCell, read-only.</summary>
    public static CGridCell AddCell_RO(CMSGrid grid, SaProperty prop)
    {
      return AddCell(grid, prop, true);
    }

    private static CGridCell AddCell(CMSGrid grid, SaProperty prop, bool bReadOnly)
    {
      string strTyp = prop.GetItemString("Typ");
      CGridCell cell;
      if (strTyp == "List" || strTyp == "Combo")
      {
        CGridComboBoxCell cb = new CGridComboBoxCell();
        if (prop.Werteliste != null) cb.items.AddRange(prop.Werteliste);
        cb.m_bEditable = strTyp == "Combo";
        cb.Value = prop.Wert;
        cell = cb;
      }
      else
      {
        CGridTextBoxCell tb = new CGridTextBoxCell();
        tb.Value = prop.Wert;
        cell = tb;
      }
      cell.tag = prop.Name;
      if (strTyp == "Num")
      {
        string strMin = prop.GetItemString("Minwert");
        string strMax = prop.GetItemString("Maxwert");
        SaAnaTextBoxFormat f = new SaAnaTextBoxFormat(prop.Name, "F" + GpConvert.ToInt(prop.GetItemString("Nkstelle")));
        if (strMin.Length > 0) f.Min = GpConvert.ToDouble(strMin);
        if (strMax.Length > 0) f.Max = GpConvert.ToDouble(strMax);
        cell.tag = f;
        ((CGridTextBoxCell)cell).Value = f.BuildFormattedString(prop.Wert);
      }
      MakeCellReadOnly(cell, bReadOnly || prop.GetItemString("Change") == "No");
      string strText = prop.Bezeichnung.Length > 0 ? prop.Bezeichnung : LangUtils.Translate(prop.Name);
      CGridRow row = new CGridRow(strText);
      row.cells.Add(cell);
      grid.rows.Add(row);
      return cell;
    }

    /// <summary>A row per property; bTranslate translates "$" captions.</summary>
    public static void Fill(CMSGrid grid, SaPropertyList list, bool bTranslate)
    {
      foreach (SaProperty prop in list)
      {
        CGridCell cell = AddCell(grid, prop);
        if (bTranslate) cell.parentRow.text = LangUtils.TranslateCond(cell.parentRow.text);
      }
    }

    /// <summary>Makes every cell read-only.</summary>
    public static void SetRO(CMSGrid grid)
    {
      foreach (CGridRow row in grid.rows)
        foreach (CGridCell cell in row.cells)
          MakeCellReadOnly(cell, true);
    }

    public static void MakeCellReadOnly(CGridCell cell, bool bReadOnly)
    {
      if (cell == null) return;
      cell.readOnly = bReadOnly;
      cell.backColor = bReadOnly ? CELL_COLOR_ReadOnly : ROW_COLOR_Background;
    }

    /// <summary>Greys out the row's cells (the read-only colour); they take no edit.</summary>
    public static void Disable(CGridRow row)
    {
      if (row == null) return;
      foreach (CGridCell cell in row.cells)
        if (cell != null) { cell.enabled = false; cell.backColor = CELL_COLOR_ReadOnly; }
    }

    /// <summary>The row's cells take edits again, in the colour of an editable cell (a highlight ends).</summary>
    public static void Enable(CGridRow row)
    {
      if (row == null) return;
      foreach (CGridCell cell in row.cells)
        if (cell != null) { cell.enabled = true; cell.backColor = ROW_COLOR_Background; }
    }

    public static void SetBackColor(CGridCell cell, Color color)
    {
      if (cell != null) cell.backColor = color;
    }

    /// <summary>The row header and every cell of the row.</summary>
    public static void SetBackColor(CGridRow row, Color color)
    {
      if (row == null) return;
      row.backColor = color;
      foreach (CGridCell cell in row.cells)
        if (cell != null) cell.backColor = color;
    }

    /// <summary>The value as text (a check box gives "1" or "0"); "" for no cell.</summary>
    public static string GetValue(CGridCell cell)
    {
      return cell == null ? "" : cell.StringValue;
    }

    public static void SetValue(CGridCell cell, string strValue)
    {
      if (cell != null) cell.StringValue = strValue;
    }

    /// <summary>
    /// The value just edited, as text; a text typed into a combo box becomes one of its items.
    /// </summary>
    public static string UpdateValue(CGridCell cell)
    {
      CGridComboBoxCell cb = cell as CGridComboBoxCell;
      if (cb != null && cb.Value.Length > 0 && !cb.items.Contains(cb.Value))
        cb.items.Add(cb.Value);
      return GetValue(cell);
    }

    /// <summary>The first cell whose tag (as text) is strTag; null if none.</summary>
    public static CGridCell FindCellByTag(CMSGrid grid, string strTag)
    {
      foreach (CGridRow row in grid.rows)
        foreach (CGridCell cell in row.cells)
          if (cell != null && cell.tag != null && cell.tag.ToString() == strTag)
            return cell;
      return null;
    }

    public static CGridCell FindFocusedCell(CMSGrid grid)
    {
      Point p = grid.focusedCellPosition;
      if (p.Y < 0 || p.Y >= grid.rows.Count || p.X < 0 || p.X >= grid.rows[p.Y].cells.Count) return null;
      return grid.rows[p.Y].cells[p.X];
    }

    /// <summary>
    /// The row and the cell under the mouse (null where there is none); returns the column, -1
    /// outside the columns.
    /// </summary>
    public static int GetRowCell(CMSGrid grid, MouseEventArgs e, ref CGridRow row, ref CGridCell cell)
    {
      int r = grid.getRowAt(e.Y);
      row = r >= 0 ? grid.rows[r] : null;
      cell = grid.getCellAtScreen(e.X, e.Y);
      return grid.getColumnAt(e.X);
    }
  }
}
