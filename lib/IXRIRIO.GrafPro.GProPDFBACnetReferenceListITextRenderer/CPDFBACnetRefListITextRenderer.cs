/*
 * Draws the reference list into a PDF through writeDocument: the company and title paragraphs, a
 * one-row information table, then the reference rows. The information table comes from the
 * header's project, device and station labels and values. The reference rows go to addRows
 * together with the header's columns.
 */
using System.Collections.Generic;
using iTextSharp.text.pdf;
using IXRIRIO.GrafPro.GProPDFBACnetReferenceList;
using IXRIRIO.GrafPro.GProPDFBaseObjects;

namespace IXRIRIO.GrafPro.GProPDFBACnetReferenceListITextRenderer
{
  /// <summary>
  /// Writes the BACnet reference list: company and title, the line with project, device and
  /// station, then the reference table with its headings repeated on every page.
  /// </summary>
  public class CPDFBACnetRefListITextRenderer : CPDFBaseITextRenderer, IPDFBACnetReferenceListRenderer
  {
    public virtual void renderDocument(string a_strFilename, CPDFBACnetReferenceListDocument a_Document)
    {
      CPDFBaseTextElement baseElement = a_Document.baseElement;
      CPDFBACnetReferenceListTableHeader head = a_Document.tableHeader;
      writeDocument(a_strFilename, false, a_Document.documentHeader, a_Document.documentFooter, doc =>
      {
        doc.Add(makeParagraph(a_Document.company, baseElement));
        doc.Add(makeParagraph(a_Document.documentTitle, baseElement));

        List<CPDFBaseTableColumn> info = new List<CPDFBaseTableColumn>();
        foreach (CPDFBaseTableColumn element in new[] { head.projectName, head.projectNameValue, head.device, head.deviceValue,
                                                        head.automationStation, head.automationStationValue })
        {
          // Unset labels or values are left out, and the information table gets one column per
          // remaining element; with device and deviceValue null, for example, it has four columns.
          if (element != null)
            info.Add(element);
        }
        // If all six elements are null, no information table is drawn at all.
        if (info.Count > 0)
        {
          PdfPTable infoTable = makeTable(info, false, baseElement);
          foreach (CPDFBaseTableColumn element in info)
            infoTable.AddCell(makePlainCell(element, 1, head.baseHeaderColumn, baseElement));
          infoTable.SpacingAfter = 6f;
          doc.Add(infoTable);
        }

        List<CPDFBaseTableColumn> columns = head.tableColumns;
        // addRows receives a function that builds the table, not an already built table.
        addRows(doc, () => makeTable(columns, true, head.baseHeaderColumn, baseElement), a_Document.listTableRows, columns, baseElement);
      });
    }
  }
}
