/*
 * Writes assignment lists into one PDF: the single-device, station and database entry points all
 * flatten to a list of device documents for renderDocuments. The first document's header and
 * footer go to writeDocument; each later one sets its own and starts a new page before its
 * content, which is an optional information block followed by its rows.
 */
using System.Collections.Generic;
using iTextSharp.text;
using iTextSharp.text.pdf;
using IXRIRIO.GrafPro.GProPDFAssignmentList;
using IXRIRIO.GrafPro.GProPDFAssignmentList.Interfaces;
using IXRIRIO.GrafPro.GProPDFBaseObjects;

namespace IXRIRIO.GrafPro.GProAssignmentListiTextSharpRenderer
{
  /// <summary>
  /// Writes assignment lists: per device its information block (when present) and its terminal
  /// table; a station or project file holds the devices one after another, each beginning on a
  /// new page with its own header and footer.
  /// </summary>
  public class CAssignmentListiTextSharpRenderer : CPDFBaseITextRenderer, IAssignmentListRenderer
  {
    public virtual void renderDocument(string a_strFilename, CAssignmentListDocument a_Document)
    {
      renderDocuments(a_strFilename, new List<CAssignmentListDocument> { a_Document });
    }

    public virtual void renderDocument(string a_strFilename, CAssignmentListStationDocument a_Document)
    {
      renderDocuments(a_strFilename, a_Document.documentList);
    }

    public virtual void renderDocument(string a_strFilename, CAssignmentListDatabaseDocument a_Document)
    {
      List<CAssignmentListDocument> documents = new List<CAssignmentListDocument>();
      // Stations are taken in list order, and each station's devices in theirs.
      foreach (CAssignmentListStationDocument station in a_Document.stationList)
        documents.AddRange(station.documentList);
      renderDocuments(a_strFilename, documents);
    }

    protected virtual void renderDocuments(string a_strFilename, List<CAssignmentListDocument> a_Documents)
    {
      CAssignmentListDocument first = a_Documents.Count > 0 ? a_Documents[0] : null;
      // With an empty list first is null, so writeDocument gets no header or footer and the
      // callback adds nothing.
      writeDocument(a_strFilename, false, first == null ? null : first.header, first == null ? null : first.footer, doc =>
      {
        foreach (CAssignmentListDocument document in a_Documents)
        {
          // Compared by reference, so the same document object listed again gets no page break of
          // its own.
          if (document != first)
          {
            setHeaderAndFooter(doc, document.header, document.footer);
            doc.NewPage();
          }
          addDocument(doc, document);
        }
      });
    }

    protected virtual void addDocument(Document a_Doc, CAssignmentListDocument a_Document)
    {
      CPDFBaseTextElement baseElement = a_Document.baseRowElement;
      if (a_Document.listInformation != null)
        a_Doc.Add(makeInformation(a_Document.listInformation, baseElement));

      CAssignmentListTableHeader head = a_Document.listTableHeader;
      List<CPDFBaseTableColumn> columns = head.tableColumns;
      // addRows gets a function that builds a new table from the header's settings rather than a
      // finished table.
      addRows(a_Doc, () => makeListTable(columns, head.innerTableColumnCount, head.title, head.field, head.check, head.subscribe, baseElement),
              a_Document.listTableRows, columns, baseElement);
    }

    /// <summary>
    /// Company and list title over the whole width, below them the station's pairs on the left
    /// and the project's pairs on the right.
    /// </summary>
    protected virtual PdfPTable makeInformation(CAssignmentListInformation a_Info, CPDFBaseTextElement a_Default)
    {
      // A label and a value column for each side; of the total width 5.2 a label gets 1/5.2, about
      // 19 %, and a value 1.6/5.2, about 31 %.
      PdfPTable table = new PdfPTable(new float[] { 1f, 1.6f, 1f, 1.6f });
      table.WidthPercentage = 100;
      table.SpacingAfter = 10f;
      foreach (CPDFBaseTextElement title in new[] { a_Info.company, a_Info.assignmentList })
      {
        if (title != null)
          table.AddCell(makePlainCell(title, 4, a_Default));
      }
      CPDFBaseTextElement[][] left = a_Info.stationPairs();
      CPDFBaseTextElement[][] right = a_Info.projectPairs();
      // Runs to the longer side and passes null label and value for the shorter one, so every row
      // keeps both halves: 3 station pairs and 5 project pairs give 5 rows, the last two with
      // nulls on the left.
      for (int i = 0; i < left.Length || i < right.Length; i++)
      {
        foreach (CPDFBaseTextElement[][] side in new[] { left, right })
        {
          CPDFBaseTextElement[] pair = i < side.Length ? side[i] : null;
          addLabelValue(table, pair == null ? null : pair[0], pair == null ? null : pair[1], a_Default);
        }
      }
      return table;
    }
  }
}
