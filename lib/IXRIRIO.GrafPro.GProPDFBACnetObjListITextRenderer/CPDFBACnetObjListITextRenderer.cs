using IXRIRIO.GrafPro.GProPDFBACnetObjectList;
using IXRIRIO.GrafPro.GProPDFBaseObjects;

namespace IXRIRIO.GrafPro.GProPDFBACnetObjListITextRenderer
{
  /// <summary>
  /// Writes the BACnet object list: company and title, then the object table with its headings
  /// repeated on every page.
  /// </summary>
  public class CPDFBACnetObjListITextRenderer : CPDFBaseITextRenderer, IPDFBACnetObjectListRenderer
  {
    public virtual void renderDocument(string a_strFilename, CPDFBACnetObjectListDocument a_Document)
    {
      CPDFBaseTextElement baseElement = a_Document.baseElement;
      writeDocument(a_strFilename, false, a_Document.documentHeader, a_Document.documentFooter, doc =>
      {
        doc.Add(makeParagraph(a_Document.company, baseElement));
        doc.Add(makeParagraph(a_Document.documentTitle, baseElement));
        var columns = a_Document.tableHeader.tableColumns;
        addRows(doc, () => makeTable(columns, true, baseElement), a_Document.listTableRows, columns, baseElement);
      });
    }
  }
}
