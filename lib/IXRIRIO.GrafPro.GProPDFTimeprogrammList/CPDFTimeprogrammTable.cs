/*
 * Holds one time programme as four table sections: information (2 columns), usage (2), weekly
 * programme (7) and exception programme (3). Each section is set up with its own width column and
 * column definitions. Callers fill the sections through the add methods, which all pass the shared
 * template with the row's cells, gray fill and page-break flag. sections() returns them in the
 * order the renderer draws them.
 */
using System.Collections.Generic;
using IXRIRIO.GrafPro.GProPDFBaseObjects;

namespace IXRIRIO.GrafPro.GProPDFTimeprogrammList
{
  /// <summary>
  /// The table of one time programme: information (2 columns), usage (2), weekly programme (7
  /// days) and exception programme (marker, date, switching times). A row with fewer cells than
  /// its section has columns lets its first cell span the missing ones (titles).
  /// </summary>
  public class CPDFTimeprogrammTable
  {
    /// <summary>
    /// The same element is passed with every row of all four sections.
    /// </summary>
    public virtual CPDFBaseTextElement template { get; set; }
    public virtual CPDFTableSection infoTable { get; }
    public virtual CPDFTableSection usingTable { get; }
    public virtual CPDFTableSection weeklyScheduleTable { get; }
    /// <summary>
    /// The renderer recognises the exception section by this exact instance, so colour markers work
    /// only for rows added through addExceptionScheduleTableRow.
    /// </summary>
    public virtual CPDFTableSection exceptionScheduleTable { get; }

    public CPDFTimeprogrammTable(CPDFBaseTextElement a_Template,
                                 CPDFBaseTableColumn a_InfoWidth, CPDFBaseTableColumn a_UsingWidth,
                                 CPDFBaseTableColumn a_WeeklyScheduleWidth, CPDFBaseTableColumn a_ExceptionScheduleWidth,
                                 CPDFBaseTableColumn a_InfoColumn1, CPDFBaseTableColumn a_InfoColumn2,
                                 CPDFBaseTableColumn a_UsingColumn1, CPDFBaseTableColumn a_UsingColumn2,
                                 CPDFBaseTableColumn a_WeeklyColumn1, CPDFBaseTableColumn a_WeeklyColumn2, CPDFBaseTableColumn a_WeeklyColumn3,
                                 CPDFBaseTableColumn a_WeeklyColumn4, CPDFBaseTableColumn a_WeeklyColumn5, CPDFBaseTableColumn a_WeeklyColumn6,
                                 CPDFBaseTableColumn a_WeeklyColumn7,
                                 CPDFBaseTableColumn a_ExceptionColumn1, CPDFBaseTableColumn a_ExceptionColumn2, CPDFBaseTableColumn a_ExceptionColumn3)
    {
      template = a_Template;
      infoTable = new CPDFTableSection(a_InfoWidth, a_InfoColumn1, a_InfoColumn2);
      usingTable = new CPDFTableSection(a_UsingWidth, a_UsingColumn1, a_UsingColumn2);
      weeklyScheduleTable = new CPDFTableSection(a_WeeklyScheduleWidth, a_WeeklyColumn1, a_WeeklyColumn2, a_WeeklyColumn3,
                                                 a_WeeklyColumn4, a_WeeklyColumn5, a_WeeklyColumn6, a_WeeklyColumn7);
      exceptionScheduleTable = new CPDFTableSection(a_ExceptionScheduleWidth, a_ExceptionColumn1, a_ExceptionColumn2, a_ExceptionColumn3);
    }

    public virtual void addInfoTableRow(List<CPDFBaseTextElement> a_Cells, float a_fGrayFill, bool a_bPageBreakAfterRow)
    {
      infoTable.addRow(template, a_Cells, a_fGrayFill, a_bPageBreakAfterRow);
    }

    public virtual void addUsingTableRow(List<CPDFBaseTextElement> a_Cells, float a_fGrayFill, bool a_bPageBreakAfterRow)
    {
      usingTable.addRow(template, a_Cells, a_fGrayFill, a_bPageBreakAfterRow);
    }

    public virtual void addWeeklyScheduleTableRow(List<CPDFBaseTextElement> a_Cells, float a_fGrayFill, bool a_bPageBreakAfterRow)
    {
      weeklyScheduleTable.addRow(template, a_Cells, a_fGrayFill, a_bPageBreakAfterRow);
    }

    /// <summary>
    /// An exception row: a colour word ("red", "blue") as marker, the date and the times.
    /// </summary>
    public virtual void addExceptionScheduleTableRow(List<CPDFBaseTextElement> a_Cells, float a_fGrayFill, bool a_bPageBreakAfterRow)
    {
      // With cells "red", the date and the times, the renderer paints the first cell red and
      // blanks its text. A word other than "red" or "blue", a different case such as "Red", or a
      // single-cell row is printed as plain text.
      exceptionScheduleTable.addRow(template, a_Cells, a_fGrayFill, a_bPageBreakAfterRow);
    }

    public virtual List<CPDFTableSection> sections()
    {
      // Builds a new list on every call, in drawing order: information, usage, weekly, exception.
      return new List<CPDFTableSection> { infoTable, usingTable, weeklyScheduleTable, exceptionScheduleTable };
    }
  }
}
