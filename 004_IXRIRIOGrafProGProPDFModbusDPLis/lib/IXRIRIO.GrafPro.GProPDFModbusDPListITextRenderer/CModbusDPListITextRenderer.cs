/*
 * Renders Modbus data-point list documents into one PDF. The three public overloads turn a single
 * document, a station document or a database document into one flat list and pass it to
 * renderDocuments. The first document's header and footer are handed to writeDocument. Each later
 * document sets its own header and footer before NewPage, so they are in place for the page it
 * starts on. addDocument adds the information grid when the list information is the 6611X kind,
 * then passes the rows and a table-building delegate to addRows. makeInformation and addGridCells
 * lay out that grid from the configured texts and the used values.
 */
using System.Collections.Generic;
using iTextSharp.text;
using iTextSharp.text.pdf;
using IXRIRIO.GrafPro.GProPDFBaseObjects;
using IXRIRIO.GrafPro.GProPDFModbusDPList;
using IXRIRIO.GrafPro.GProPDFModbusDPList.Interfaces;

namespace IXRIRIO.GrafPro.GProPDFModbusDPListITextRenderer
{
  /// <summary>
  /// Writes Modbus data-point lists: per device list its information block (when present) and
  /// its data-point table; station and project files hold the lists one after another, each
  /// beginning on a new page with its own header and footer.
  /// </summary>
  public class CModbusDPListITextRenderer : CPDFBaseITextRenderer, IModbusDPListRenderer
  {
    /// <summary>
    /// The rows of the 6611X information grid.
    /// </summary>
    protected const int GRID_ROWS = 30;

    public virtual void renderDocument(string a_strFilename, CModbusDPListDocument a_ModbusDPListDocument)
    {
      // A single document becomes a one-element list, so all overloads share one rendering path.
      renderDocuments(a_strFilename, new List<CModbusDPListDocument> { a_ModbusDPListDocument });
    }

    public virtual void renderDocument(string a_strFilename, CModbusDPListStationDocument a_ModbusDPListStationDocument)
    {
      // The station's documents are rendered in their list order.
      renderDocuments(a_strFilename, a_ModbusDPListStationDocument.documentList);
    }

    public virtual void renderDocument(string a_strFilename, CModbusDPListDatabaseDocument a_ModbusDPListDatabaseDocument)
    {
      // The documents of all stations are concatenated in station order, each station's documents
      // in their own order.
      List<CModbusDPListDocument> documents = new List<CModbusDPListDocument>();
      foreach (CModbusDPListStationDocument station in a_ModbusDPListDatabaseDocument.stationList)
        documents.AddRange(station.documentList);
      renderDocuments(a_strFilename, documents);
    }

    protected virtual void renderDocuments(string a_strFilename, List<CModbusDPListDocument> a_Documents)
    {
      // With an empty list, first is null, writeDocument gets null header and footer, and the loop
      // adds nothing.
      CModbusDPListDocument first = a_Documents.Count > 0 ? a_Documents[0] : null;
      writeDocument(a_strFilename, false, first == null ? null : first.header, first == null ? null : first.footer, doc =>
      {
        foreach (CModbusDPListDocument document in a_Documents)
        {
          // A reference comparison: the first document starts on the opening page with the header
          // passed above, and every other document gets its own header, footer and new page.
          if (document != first)
          {
            setHeaderAndFooter(doc, document.header, document.footer);
            doc.NewPage();
          }
          addDocument(doc, document);
        }
      });
    }

    protected virtual void addDocument(Document a_Doc, CModbusDPListDocument a_Document)
    {
      CPDFBaseTextElement baseElement = a_Document.baseRowElement;
      // Information of any other type is not an instance of the 6611X class, so the cast gives
      // null and no grid is printed.
      CModbusDPListInformation6611X info = a_Document.listInformation as CModbusDPListInformation6611X;
      if (info != null)
        a_Doc.Add(makeInformation(info, baseElement));

      CModbusDPListTableHeader head = a_Document.listTableHeader;
      List<CPDFBaseTableColumn> columns = head.tableColumns;
      // A delegate that builds the table is passed instead of a finished table; the columns, title
      // and field settings come from the list's table header.
      addRows(a_Doc, () => makeListTable(columns, head.innerTableColumnCount, head.title, head.field, head.check, head.subscribe, baseElement),
              a_Document.listTableRows, columns, baseElement);
    }

    /// <summary>
    /// The information grid (4 columns, label and value on each half). A grid cell without a
    /// name on the left half takes the next used value that has no fixed place (the Modbus
    /// settings); those left over follow in extra lines. Texts come from the used values: a null
    /// item prints nothing, an empty one keeps the configured text.
    /// </summary>
    protected virtual PdfPTable makeInformation(CModbusDPListInformation6611X a_Info, CPDFBaseTextElement a_Default)
    {
      // Relative widths 1 : 1.6 : 1 : 1.6 over 100 percent give each label column about 19 percent
      // and each value column about 31 percent.
      PdfPTable table = new PdfPTable(new float[] { 1f, 1.6f, 1f, 1.6f });
      table.WidthPercentage = 100;
      table.SpacingAfter = 10f;

      // A null UsedValue is treated as an empty list.
      List<KeyValuePair<string, List<object>>> used = a_Info.UsedValue ?? new List<KeyValuePair<string, List<object>>>();
      Dictionary<string, List<object>> fixValues = new Dictionary<string, List<object>>();
      foreach (KeyValuePair<string, List<object>> entry in used)
      {
        // For a key that occurs more than once, only the first entry is used for fixed-place
        // lookups.
        if (!fixValues.ContainsKey(entry.Key))
          fixValues.Add(entry.Key, entry.Value);
      }
      Queue<KeyValuePair<string, List<object>>> freeValues = new Queue<KeyValuePair<string, List<object>>>();
      // Free values exist only when UsedValue is set; otherwise the queue stays empty.
      if (a_Info.UsedValue != null)
        freeValues = new Queue<KeyValuePair<string, List<object>>>(a_Info.UsedValueWithoutFixValue());

      // All 30 grid rows are always emitted, and further rows follow while free values remain. For
      // example, with 3 free values left after row 30, rows 31 to 33 are added, each as names {
      // null, "" }.
      for (int nRow = 1; nRow <= GRID_ROWS || freeValues.Count > 0; nRow++)
      {
        List<string> names = nRow <= GRID_ROWS ? a_Info.GetGridText(nRow) : new List<string> { null, "" };
        // A grid row without texts becomes one blank cell spanning all 4 columns.
        if (names == null)
        {
          table.AddCell(makePlainCell(new CPDFBaseTextElement(" "), 4, a_Default));
          continue;
        }
        for (int nHalf = 0; nHalf < names.Count; nHalf++)
        {
          string strName = names[nHalf];
          List<object> values = null;
          // Only the left half of a two-half row takes a free value, and only when that half has
          // no name (null or empty).
          if (nHalf == 0 && names.Count > 1 && string.IsNullOrEmpty(strName) && freeValues.Count > 0)
          {
            KeyValuePair<string, List<object>> free = freeValues.Dequeue();
            strName = free.Key;
            values = free.Value;
          }
          else if (strName != null)
          {
            // If the name is not a used key, TryGetValue leaves values null, so the configured
            // texts print unchanged.
            fixValues.TryGetValue(strName, out values);
          }
          // A row with one name spans all 4 columns; with two names, each half gets 2.
          addGridCells(table, a_Info, strName, values, names.Count == 1 ? 4 : 2, a_Default);
        }
      }
      return table;
    }

    protected virtual void addGridCells(PdfPTable a_Table, CModbusDPListInformation6611X a_Info, string a_strName, List<object> a_Values,
                                        int a_nWidth, CPDFBaseTextElement a_Default)
    {
      // Counts the table columns already filled in this half, so the half never gets fewer cells
      // than its width.
      int nUsed = 0;
      List<KeyValuePair<CPDFBaseTextElement, int>> elements = a_Info.GetTextElemente(a_strName);
      // Elements stop being added once the width is used up.
      for (int i = 0; i < elements.Count && nUsed < a_nWidth; i++)
      {
        // A null element is replaced by a new empty one, so a value can still be printed in it.
        CPDFBaseTextElement element = elements[i].Key ?? new CPDFBaseTextElement();
        if (a_Values != null && i < a_Values.Count)
        {
          object value = a_Values[i];
          if (value == null)
            element.text = "";
          else if (value.ToString().Length > 0)
            element.text = value.ToString();
        }
        // The last element takes whatever width is left. Example: width 4 with spans [1, 1] gives
        // 1 and then 3; width 2 with spans [1, 1] gives 1 and then 1.
        int nSpan = i == elements.Count - 1 ? a_nWidth - nUsed : elements[i].Value;
        a_Table.AddCell(makePlainCell(element, nSpan, a_Default));
        nUsed += nSpan;
      }
      // Because the last element always fills up the width, this blank filler is added only when
      // there are no text elements at all.
      if (nUsed < a_nWidth)
        a_Table.AddCell(makePlainCell(new CPDFBaseTextElement(" "), a_nWidth - nUsed, a_Default));
    }
  }
}
