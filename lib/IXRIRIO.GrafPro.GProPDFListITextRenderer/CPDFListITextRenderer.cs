using System.Collections.Generic;
using iTextSharp.text;
using IXRIRIO.GrafPro.GProPDFBaseObjects;
using IXRIRIO.GrafPro.GProPDFList;
using IXRIRIO.GrafPro.GProPDFList.Interfaces;

namespace IXRIRIO.GrafPro.GProPDFListITextRenderer
{
  /// <summary>
  /// Writes a parameter/signal list: landscape pages, each table on a new page with its title
  /// and its column headings repeated on every page.
  /// </summary>
  public class CPDFListITextRenderer : CPDFBaseITextRenderer, IPDFListRenderer
  {
    public virtual void renderDocument(string a_strFilename, CPDFListDocument a_Document)
    {
      writeDocument(a_strFilename, true, a_Document.header, a_Document.footer, doc =>
      {
        foreach (CPDFListTable listTable in a_Document.listTables)
        {
          if (listTable == null)
            continue;
          doc.NewPage();
          doc.Add(makeParagraph(listTable.title, listTable.baseCell));
          List<CPDFBaseTableColumn> columns = new List<CPDFBaseTableColumn>(listTable.tableColumns);
          addRows(doc, () => makeTable(columns, true, listTable.baseCell), listTable.tableRows, columns, listTable.baseCell);
        }
      });
    }
  }
}
