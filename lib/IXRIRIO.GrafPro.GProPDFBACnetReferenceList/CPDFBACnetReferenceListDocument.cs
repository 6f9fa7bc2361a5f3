/*
 * Holds the data of the BACnet reference list: the table header with its info labels and column
 * definitions, and the rows. The header is built from the base text, font, alignments and column
 * width. Callers append rows to listTableRows in drawing order before calling renderDocument,
 * which hands the document to its renderer.
 */
using System.Collections.Generic;
using IXRIRIO.GrafPro.GProPDFBACnetObjectList;
using IXRIRIO.GrafPro.GProPDFBaseObjects;

namespace IXRIRIO.GrafPro.GProPDFBACnetReferenceList
{
  /// <summary>
  /// The list of a device's BACnet references: one table row per reference.
  /// </summary>
  public class CPDFBACnetReferenceListDocument : CPDFBACnetBaseDocument
  {
    public virtual CPDFBACnetReferenceListTableHeader tableHeader { get; set; }
    public virtual List<CPDFBaseTableRow> listTableRows { get; } = new List<CPDFBaseTableRow>();
    public virtual IPDFBACnetReferenceListRenderer renderer { get; set; }

    public CPDFBACnetReferenceListDocument(string a_strBaseText, CPDFBaseFont a_BaseFont, float a_fBaseFontSize,
                                           THorizontalAlignment a_BaseHorizontalAlignment, TVertikalAlignment a_BaseVertikalAlignment,
                                           float a_fBaseColumnWidth, IPDFBACnetReferenceListRenderer a_Renderer)
      : base(a_strBaseText, a_BaseFont, a_fBaseFontSize, a_BaseHorizontalAlignment, a_BaseVertikalAlignment)
    {
      tableHeader = new CPDFBACnetReferenceListTableHeader(a_strBaseText, a_BaseFont, a_BaseHorizontalAlignment, a_BaseVertikalAlignment, a_fBaseColumnWidth);
      renderer = a_Renderer;
    }

    public virtual void renderDocument(string a_strFilename)
    {
      // Throws NullReferenceException if renderer was set to null.
      renderer.renderDocument(a_strFilename, this);
    }
  }
}
