/*
 * Holds one calendar as two table sections: information with two columns and dates with four, each
 * set up with its own width column. Rows are appended to a section along with the shared template,
 * a gray fill and a page-break flag. sections() hands both sections to the renderer, information
 * first.
 */
using System.Collections.Generic;
using IXRIRIO.GrafPro.GProPDFBaseObjects;

namespace IXRIRIO.GrafPro.GProPDFTimeprogrammList
{
  /// <summary>
  /// The table of one calendar: information (2 columns) and its dates (4 per row).
  /// </summary>
  public class CPDFCalendarTable
  {
    /// <summary>
    /// This template is passed with every row of both sections.
    /// </summary>
    public virtual CPDFBaseTextElement template { get; set; }
    public virtual CPDFTableSection infoTable { get; }
    public virtual CPDFTableSection calendarTable { get; }

    public CPDFCalendarTable(CPDFBaseTextElement a_Template, CPDFBaseTableColumn a_InfoWidth, CPDFBaseTableColumn a_DatesWidth,
                             CPDFBaseTableColumn a_InfoColumn1, CPDFBaseTableColumn a_InfoColumn2,
                             CPDFBaseTableColumn a_DatesColumn1, CPDFBaseTableColumn a_DatesColumn2,
                             CPDFBaseTableColumn a_DatesColumn3, CPDFBaseTableColumn a_DatesColumn4)
    {
      template = a_Template;
      infoTable = new CPDFTableSection(a_InfoWidth, a_InfoColumn1, a_InfoColumn2);
      calendarTable = new CPDFTableSection(a_DatesWidth, a_DatesColumn1, a_DatesColumn2, a_DatesColumn3, a_DatesColumn4);
    }

    public virtual void addInfoTableRow(List<CPDFBaseTextElement> a_Cells, float a_fGrayFill, bool a_bPageBreakAfterRow)
    {
      infoTable.addRow(template, a_Cells, a_fGrayFill, a_bPageBreakAfterRow);
    }

    /// <summary>
    /// With the page-break flag set, the renderer closes the section's table after this row and
    /// continues on a new page.
    /// </summary>
    public virtual void addCalendarTableRow(List<CPDFBaseTextElement> a_Cells, float a_fGrayFill, bool a_bPageBreakAfterRow)
    {
      calendarTable.addRow(template, a_Cells, a_fGrayFill, a_bPageBreakAfterRow);
    }

    public virtual List<CPDFTableSection> sections()
    {
      return new List<CPDFTableSection> { infoTable, calendarTable };
    }
  }
}
