using System.Collections.Generic;
using IXRIRIO.GrafPro.GProPDFBaseObjects;

namespace IXRIRIO.GrafPro.GProPDFTimeprogrammList
{
  /// <summary>
  /// One part of a time programme or calendar table (e.g. the weekly programme): its width (in
  /// percent of the text width), its columns and rows.
  /// </summary>
  public class CPDFTableSection
  {
    public virtual CPDFBaseTableColumn sectionColumn { get; set; }
    public virtual List<CPDFBaseTableColumn> columns { get; } = new List<CPDFBaseTableColumn>();
    public virtual List<CPDFBaseTableRow> rows { get; } = new List<CPDFBaseTableRow>();

    public CPDFTableSection(CPDFBaseTableColumn a_SectionColumn, params CPDFBaseTableColumn[] a_Columns)
    {
      sectionColumn = a_SectionColumn;
      columns.AddRange(a_Columns);
    }

    /// <summary>
    /// Adds a row of cells that start from the template's settings.
    /// </summary>
    public virtual void addRow(CPDFBaseTextElement a_Template, List<CPDFBaseTextElement> a_Cells, float a_fGrayFill, bool a_bPageBreakAfterRow)
    {
      CPDFBaseTableRow row = new CPDFBaseTableRow(a_Template.text, a_Template.font, a_Template.vertikalAlignment, a_Template.horizontalAlignment);
      row.addCells(a_Cells);
      row.grayFill = a_fGrayFill;
      row.pageBreakAfterRow = a_bPageBreakAfterRow;
      rows.Add(row);
    }
  }
}
