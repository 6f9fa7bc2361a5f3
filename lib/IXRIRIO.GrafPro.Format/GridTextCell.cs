using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.MSGrid;

namespace IXRIRIO.GrafPro.Format
{
  /// <summary>
  /// Makes the cells of the editing pages. Without a parent cell each call adds a row whose caption
  /// is the translated key (or the given caption); with one, the cell goes into the parent's row
  /// after the cells there (the online columns). A key becomes the cell's tag, as a text-box format
  /// for the text kinds, as plain text for the others.
  /// </summary>
  public static class GridTextCell
  {
    public static readonly Color ROW_COLOR_Background = MsGridUtils.ROW_COLOR_Background;
    public static readonly Color CELL_COLOR_ReadOnly = MsGridUtils.CELL_COLOR_ReadOnly;

    /// <summary>An analog number written with strFormat (e.g. "F2").</summary>
    public static CGridCell CreateAnaTextBox(CMSGrid grid, CGridCell parent, string strKey, string strValue, string strFormat, bool bReadOnly)
    {
      return CreateAnaTextBox(grid, parent, strKey, LangUtils.Translate(strKey), strValue, strFormat, bReadOnly);
    }

    public static CGridCell CreateAnaTextBox(CMSGrid grid, CGridCell parent, string strKey, string strCaption, string strValue, string strFormat, bool bReadOnly)
    {
      SaAnaTextBoxFormat f = new SaAnaTextBoxFormat(strKey, strFormat);
      CGridTextBoxCell cell = new CGridTextBoxCell();
      cell.tag = f;
      cell.Value = f.BuildFormattedString(strValue);
      SetReadOnly(cell, bReadOnly);
      return Place(grid, parent, strCaption, cell);
    }

    /// <summary>A text that is shown only; the tag keeps strFormat to write numbers put into it.</summary>
    public static CGridCell CreateTextCell(CMSGrid grid, CGridCell parent, string strKey, string strText, string strFormat)
    {
      CGridTextCell cell = new CGridTextCell();
      cell.tag = new SaAnaTextBoxFormat(strKey, strFormat);
      cell.Value = strText;
      cell.backColor = CELL_COLOR_ReadOnly;
      return Place(grid, parent, LangUtils.Translate(strKey), cell);
    }

    /// <summary>A text of strValidChars (empty = any), at most iMaxLength long.</summary>
    public static CGridCell CreateAlphaNumTextBox(CMSGrid grid, CGridCell parent, string strKey, string strValue, string strValidChars, int iMaxLength, bool bReadOnly)
    {
      CGridTextBoxCell cell = new CGridTextBoxCell();
      cell.tag = new SaAsciiTextBoxFormat(strKey, strValidChars, iMaxLength);
      cell.Value = strValue;
      SetReadOnly(cell, bReadOnly);
      return Place(grid, parent, LangUtils.Translate(strKey), cell);
    }

    /// <summary>As CreateAlphaNumTextBox, shown only.</summary>
    public static CGridCell CreateAlphaNumTextCell(CMSGrid grid, CGridCell parent, string strKey, string strValue, string strValidChars, int iMaxLength)
    {
      CGridTextCell cell = new CGridTextCell();
      cell.tag = new SaAsciiTextBoxFormat(strKey, strValidChars, iMaxLength);
      cell.Value = strValue;
      cell.backColor = CELL_COLOR_ReadOnly;
      return Place(grid, parent, LangUtils.Translate(strKey), cell);
    }

    /// <summary>A hint beside a cell, in the given colour; it takes no focus.</summary>
    public static CGridCell CreateInfoCell(CMSGrid grid, CGridCell parent, Color backColor, string strText)
    {
      CGridTextCell cell = new CGridTextCell();
      cell.Value = strText;
      cell.backColor = backColor;
      cell.selectable = false;
      return Place(grid, parent, "", cell);
    }

    public static CGridCell CreateCheckBox(CMSGrid grid, CGridCell parent, string strKey, bool bValue, bool bReadOnly)
    {
      CGridCheckBoxCell cell = new CGridCheckBoxCell();
      cell.tag = strKey;
      cell.Value = bValue;
      SetReadOnly(cell, bReadOnly);
      return Place(grid, parent, LangUtils.Translate(strKey), cell);
    }

    /// <summary>A value chosen from the list.</summary>
    public static CGridCell CreateListBoxCell(CMSGrid grid, CGridCell parent, string strKey, string strValue, List<string> list, bool bReadOnly)
    {
      CGridComboBoxCell cell = new CGridComboBoxCell();
      cell.tag = strKey;
      if (list != null) cell.items.AddRange(list);
      cell.Value = strValue;
      SetReadOnly(cell, bReadOnly);
      return Place(grid, parent, LangUtils.Translate(strKey), cell);
    }

    public static CGridCell CreateListBoxCellWithAlignment(CMSGrid grid, CGridCell parent, string strKey, string strValue, List<string> list, bool bReadOnly, HorizontalAlignment align)
    {
      CGridCell cell = CreateListBoxCell(grid, parent, strKey, strValue, list, bReadOnly);
      cell.m_Align = align;
      return cell;
    }

    /// <summary>A whole number from iMin to iMax.</summary>
    public static CGridCell CreateNumericUpDownCell(CMSGrid grid, CGridCell parent, string strKey, int iValue, int iMin, int iMax, bool bReadOnly)
    {
      CGridNumericUpDownCell cell = new CGridNumericUpDownCell();
      cell.tag = strKey;
      cell.minimumValue = iMin;
      cell.maximumValue = iMax;
      cell.Value = iValue;
      SetReadOnly(cell, bReadOnly);
      return Place(grid, parent, LangUtils.Translate(strKey), cell);
    }

    /// <summary>Read-only cells get the read-only colour, the others the edit colour.</summary>
    public static void SetReadOnly(CGridCell cell, bool bReadOnly)
    {
      MsGridUtils.MakeCellReadOnly(cell, bReadOnly);
    }

    private static CGridCell Place(CMSGrid grid, CGridCell parent, string strCaption, CGridCell cell)
    {
      if (parent != null && parent.parentRow != null)
        parent.parentRow.cells.Add(cell);
      else
      {
        CGridRow row = new CGridRow(strCaption);
        row.cells.Add(cell);
        grid.rows.Add(row);
      }
      return cell;
    }
  }
}
