/*
 * Draws the time programmes and then the calendars into a PDF through writeDocument, passing true
 * where the documentation renderer passes rotateDocument. Each section of a table becomes its own
 * left-aligned iText table, with rows added in order. A row marked for a page break closes the
 * current table, starts a new page and continues in a fresh table of the same section.
 */
using System.Collections.Generic;
using iTextSharp.text;
using iTextSharp.text.pdf;
using IXRIRIO.GrafPro.GProPDFBaseObjects;
using IXRIRIO.GrafPro.GProPDFTimeprogrammList;

namespace IXRIRIO.GrafPro.GProPDFTimeprogrammListRenderer
{
  /// <summary>
  /// Writes the time programme and calendar list (landscape): the time programmes, then the
  /// calendars, each as its sections one below the other. In the exception programme a first
  /// cell holding a colour word is drawn as a marker of that colour.
  /// </summary>
  public class CPDFTimeprogramITextRenderer : CPDFBaseITextRenderer, IPDFTimeprogrammRenderer
  {
    /// <summary>
    /// Keys are compared case-sensitively, as the Dictionary's default string comparer does.
    /// </summary>
    protected static readonly Dictionary<string, BaseColor> m_Marker = new Dictionary<string, BaseColor>
    {
      { "red", BaseColor.Red }, { "blue", BaseColor.Blue }
    };

    public virtual void renderDocument(string a_strFilename, CPDFTimeprogrammAndCalendarDocument a_Document)
    {
      writeDocument(a_strFilename, true, a_Document.header, a_Document.footer, doc =>
      {
        foreach (CPDFTimeprogrammTable table in a_Document.timeprogrammTables)
          addSections(doc, table.sections(), table.template, table.exceptionScheduleTable);
        foreach (CPDFCalendarTable table in a_Document.calendarTables)
          addSections(doc, table.sections(), table.template, null);
        // With nothing to list, a single blank paragraph is still added so the document body is
        // not empty.
        if (a_Document.timeprogrammTables.Count == 0 && a_Document.calendarTables.Count == 0)
          doc.Add(new Paragraph(" "));
      });
    }

    protected virtual void addSections(Document a_Doc, List<CPDFTableSection> a_Sections, CPDFBaseTextElement a_Template, CPDFTableSection a_MarkerSection)
    {
      foreach (CPDFTableSection section in a_Sections)
      {
        PdfPTable table = makeSectionTable(section, a_Template);
        foreach (CPDFBaseTableRow row in section.rows)
        {
          List<PdfPCell> cells = makeRowCells(table.NumberOfColumns, row, section.columns, a_Template);
          BaseColor color;
          // Only time programmes pass a marker section; calendars pass null, which no section
          // equals. The row needs more than one cell, so a one-cell title is never turned into a
          // marker.
          if (section == a_MarkerSection && row.cellList.Count > 1 && row.cellList[0] != null && row.cellList[0].text != null
              && m_Marker.TryGetValue(row.cellList[0].text, out color))
          {
            cells[0].Phrase = new Phrase(" ");
            cells[0].BackgroundColor = color;
          }
          foreach (PdfPCell cell in cells)
            table.AddCell(cell);
          if (row.pageBreakAfterRow)
          {
            a_Doc.Add(table);
            a_Doc.NewPage();
            table = makeSectionTable(section, a_Template);
          }
        }
        a_Doc.Add(table);
      }
    }

    protected virtual PdfPTable makeSectionTable(CPDFTableSection a_Section, CPDFBaseTextElement a_Template)
    {
      // A missing width column gives NaN, which fails the range test below. A width of 60 gives a
      // table at 60 % of the page width, while NaN, 0 or 150 give 100 %.
      float fWidth = a_Section.sectionColumn == null ? float.NaN : a_Section.sectionColumn.columnWidth;
      PdfPTable table = makeTable(a_Section.columns, false, a_Template);
      table.WidthPercentage = (fWidth > 0 && fWidth <= 100) ? fWidth : 100;
      table.HorizontalAlignment = Element.ALIGN_LEFT;
      return table;
    }
  }
}
