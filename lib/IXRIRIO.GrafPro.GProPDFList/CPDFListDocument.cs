/*
 * Collects the header, footer and tables of a list and passes itself to its renderer, which writes
 * the file.
 */
using System.Collections.Generic;
using IXRIRIO.GrafPro.GProPDFBaseObjects;
using IXRIRIO.GrafPro.GProPDFList.Interfaces;

namespace IXRIRIO.GrafPro.GProPDFList
{
  /// <summary>
  /// A parameter and/or signal list: header, footer and its tables, each drawn by the renderer.
  /// </summary>
  public class CPDFListDocument
  {
    public virtual IPDFListRenderer renderer { get; set; }
    public virtual CPDFBaseDocumentHeader header { get; set; }
    public virtual CPDFBaseDocumentFooter footer { get; set; }
    /// <summary>
    /// Starts empty, so tables must be added before renderDocument is called. The setter can also
    /// replace the whole list.
    /// </summary>
    public virtual List<CPDFListTable> listTables { get; set; } = new List<CPDFListTable>();

    public CPDFListDocument(IPDFListRenderer a_Renderer, CPDFBaseDocumentHeader a_Header, CPDFBaseDocumentFooter a_Footer)
    {
      renderer = a_Renderer;
      header = a_Header;
      footer = a_Footer;
    }

    public virtual void renderDocument(string a_strFilename)
    {
      // The renderer reads the header, footer and tables from this object. A null renderer throws
      // here.
      renderer.renderDocument(a_strFilename, this);
    }
  }
}
