/*
 * Holds the data of the BACnet object property list and passes it to a renderer. Callers fill
 * tableList with one table per object, in the order the tables are drawn. They then call
 * renderDocument, which hands the file name and this document to the renderer given at
 * construction.
 */
using System.Collections.Generic;
using IXRIRIO.GrafPro.GProPDFBACnetObjectList;
using IXRIRIO.GrafPro.GProPDFBaseObjects;

namespace IXRIRIO.GrafPro.GProPDFBACnetObjectPropertyList
{
  /// <summary>
  /// The property list of a device's BACnet objects: one table per object.
  /// </summary>
  public class CBACnetObjectPropertyListTableDocument : CPDFBACnetBaseDocument
  {
    public virtual List<CBACnetObjectPropertyListTable> tableList { get; } = new List<CBACnetObjectPropertyListTable>();
    public virtual IBACnetObjectPropertyListRenderer renderer { get; set; }

    public CBACnetObjectPropertyListTableDocument(string a_strBaseText, CPDFBaseFont a_BaseFont, float a_fBaseFontSize,
                                                  THorizontalAlignment a_BaseHorizontalAlignment, TVertikalAlignment a_BaseVertikalAlignment,
                                                  float a_fBaseColumnWidth, IBACnetObjectPropertyListRenderer a_Renderer)
      : base(a_strBaseText, a_BaseFont, a_fBaseFontSize, a_BaseHorizontalAlignment, a_BaseVertikalAlignment)
    {
      renderer = a_Renderer;
    }

    public virtual void renderDocument(string a_strFilename)
    {
      // Needs renderer to be set, because a null renderer throws NullReferenceException here.
      renderer.renderDocument(a_strFilename, this);
    }
  }
}
