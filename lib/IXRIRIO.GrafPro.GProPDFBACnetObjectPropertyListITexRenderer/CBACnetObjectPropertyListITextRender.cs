/*
 * Draws the property list into a PDF through writeDocument. The company and title paragraphs come
 * first. Each entry of tableList then becomes its own table, built from the information line, a
 * heading row filled with HEADING_GRAY and the data rows, in list order.
 */
using iTextSharp.text.pdf;
using IXRIRIO.GrafPro.GProPDFBACnetObjectPropertyList;
using IXRIRIO.GrafPro.GProPDFBaseObjects;

namespace IXRIRIO.GrafPro.GProPDFBACnetObjectPropertyListITexRenderer
{
  /// <summary>
  /// Writes the BACnet property list: company and title, then one table per object with its
  /// information line and headings, kept on one page where it fits.
  /// </summary>
  public class CBACnetObjectPropertyListITextRender : CPDFBaseITextRenderer, IBACnetObjectPropertyListRenderer
  {
    public virtual void renderDocument(string a_strFilename, CBACnetObjectPropertyListTableDocument a_Document)
    {
      CPDFBaseTextElement baseElement = a_Document.baseElement;
      writeDocument(a_strFilename, false, a_Document.documentHeader, a_Document.documentFooter, doc =>
      {
        doc.Add(makeParagraph(a_Document.company, baseElement));
        doc.Add(makeParagraph(a_Document.documentTitle, baseElement));
        foreach (CBACnetObjectPropertyListTable objectTable in a_Document.tableList)
        {
          PdfPTable table = makeTable(objectTable.tableColumns, false, objectTable.baseElement, baseElement);
          table.AddCell(makeCell(objectTable.infoRow, table.NumberOfColumns, false, objectTable.baseElement, baseElement));
          foreach (CPDFBaseTableColumn column in objectTable.tableColumns)
          {
            PdfPCell heading = makeCell(column, 1, false, objectTable.baseColumn, baseElement);
            heading.GrayFill = HEADING_GRAY;
            table.AddCell(heading);
          }
          // With headings, the info line and the heading row both repeat at the top of each page a
          // table breaks onto; without columns, only the info line repeats.
          table.HeaderRows = objectTable.tableColumns.Count > 0 ? 2 : 1;
          foreach (CPDFBaseTableRow row in objectTable.tableRows)
            addRow(table, row, objectTable.tableColumns, objectTable.baseElement, baseElement);
          // iText then starts the table on the next page rather than splitting it, unless the
          // table is taller than a whole page.
          table.KeepTogether = true;
          table.SpacingAfter = 10f;
          doc.Add(table);
        }
      });
    }
  }
}
