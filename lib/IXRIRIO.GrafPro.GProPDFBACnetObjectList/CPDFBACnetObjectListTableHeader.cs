/*
 * Gives the BACnet object list its own table header type; all settings pass unchanged to
 * CPDFBaseTableHeader.
 */
using IXRIRIO.GrafPro.GProPDFBaseObjects;

namespace IXRIRIO.GrafPro.GProPDFBACnetObjectList
{
  public class CPDFBACnetObjectListTableHeader : CPDFBaseTableHeader
  {
    public CPDFBACnetObjectListTableHeader(string a_strBaseHeaderText, CPDFBaseFont a_BaseFont, THorizontalAlignment a_BaseHorizontalAlignment,
                                           TVertikalAlignment a_BaseVertikalAlignment, float a_fBaseColumnWidth)
      : base(a_strBaseHeaderText, a_BaseFont, a_BaseHorizontalAlignment, a_BaseVertikalAlignment, a_fBaseColumnWidth)
    {
    }
  }
}
