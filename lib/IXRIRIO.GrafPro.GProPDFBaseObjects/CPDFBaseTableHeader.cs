using System.Collections.Generic;

namespace IXRIRIO.GrafPro.GProPDFBaseObjects
{
  /// <summary>
  /// The columns of a table; settings a column leaves unset (text, font, alignments, width) are
  /// taken from the base header column when it is added.
  /// </summary>
  public class CPDFBaseTableHeader
  {
    public virtual CPDFBaseTableColumn baseHeaderColumn { get; set; }
    public virtual List<CPDFBaseTableColumn> tableColumns { get; } = new List<CPDFBaseTableColumn>();

    public CPDFBaseTableHeader(string a_strBaseHeaderText, CPDFBaseFont a_BaseFont, THorizontalAlignment a_BaseHorizontalAlignment,
                               TVertikalAlignment a_BaseVertikalAlignment, float a_fBaseColumnWidth)
    {
      baseHeaderColumn = new CPDFBaseTableColumn(a_strBaseHeaderText, a_BaseFont, a_BaseVertikalAlignment, a_BaseHorizontalAlignment, a_fBaseColumnWidth);
    }

    /// <summary>
    /// Adds a column with the base header column's settings where it has none (a null column is
    /// not added).
    /// </summary>
    public virtual void addColumn(CPDFBaseTableColumn a_Column)
    {
      if (a_Column == null)
        return;
      if (a_Column.text == null)
        a_Column.text = baseHeaderColumn.text;
      if (a_Column.font == null)
        a_Column.font = baseHeaderColumn.font;
      if (a_Column.horizontalAlignment == THorizontalAlignment.NONE)
        a_Column.horizontalAlignment = baseHeaderColumn.horizontalAlignment;
      if (a_Column.vertikalAlignment == TVertikalAlignment.NONE)
        a_Column.vertikalAlignment = baseHeaderColumn.vertikalAlignment;
      if (float.IsNaN(a_Column.columnWidth))
        a_Column.columnWidth = baseHeaderColumn.columnWidth;
      tableColumns.Add(a_Column);
    }
  }
}
