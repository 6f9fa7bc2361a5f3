/*
 * Holds the table header and rows of a BACnet object list and passes itself to its renderer to
 * write a file.
 */
using System.Collections.Generic;
using IXRIRIO.GrafPro.GProPDFBaseObjects;

namespace IXRIRIO.GrafPro.GProPDFBACnetObjectList
{
  /// <summary>
  /// The list of a project's BACnet objects: one table row per object.
  /// </summary>
  public class CPDFBACnetObjectListDocument : CPDFBACnetBaseDocument
  {
    public virtual CPDFBACnetObjectListTableHeader tableHeader { get; set; }
    /// <summary>
    /// Created empty and getter-only, so rows are added to this list rather than replacing it.
    /// </summary>
    public virtual List<CPDFBaseTableRow> listTableRows { get; } = new List<CPDFBaseTableRow>();
    public virtual IPDFBACnetObjectListRenderer renderer { get; set; }

    public CPDFBACnetObjectListDocument(string a_strBaseText, CPDFBaseFont a_BaseFont, float a_fBaseFontSize,
                                        THorizontalAlignment a_BaseHorizontalAlignment, TVertikalAlignment a_BaseVertikalAlignment,
                                        float a_fBaseColumnWidth, IPDFBACnetObjectListRenderer a_Renderer)
      : base(a_strBaseText, a_BaseFont, a_fBaseFontSize, a_BaseHorizontalAlignment, a_BaseVertikalAlignment)
    {
      // The header gets the same base text, font and alignments as the document, plus the base
      // column width.
      tableHeader = new CPDFBACnetObjectListTableHeader(a_strBaseText, a_BaseFont, a_BaseHorizontalAlignment, a_BaseVertikalAlignment, a_fBaseColumnWidth);
      renderer = a_Renderer;
    }

    public virtual void renderDocument(string a_strFilename)
    {
      renderer.renderDocument(a_strFilename, this);
    }
  }
}
