using IXRIRIO.GrafPro.GProPDFBaseObjects;

namespace IXRIRIO.GrafPro.GProPDFBACnetReferenceList
{
  /// <summary>
  /// The head of the reference list: project, device and station (label and value each, drawn
  /// as one line above the table with the elements' widths) and the table's columns.
  /// </summary>
  public class CPDFBACnetReferenceListTableHeader : CPDFBaseTableHeader
  {
    public virtual CPDFBaseTableColumn projectName { get; set; }
    public virtual CPDFBaseTableColumn projectNameValue { get; set; }
    public virtual CPDFBaseTableColumn device { get; set; }
    public virtual CPDFBaseTableColumn deviceValue { get; set; }
    public virtual CPDFBaseTableColumn automationStation { get; set; }
    public virtual CPDFBaseTableColumn automationStationValue { get; set; }

    public CPDFBACnetReferenceListTableHeader(string a_strBaseHeaderText, CPDFBaseFont a_BaseFont, THorizontalAlignment a_BaseHorizontalAlignment,
                                              TVertikalAlignment a_BaseVertikalAlignment, float a_fBaseColumnWidth)
      : base(a_strBaseHeaderText, a_BaseFont, a_BaseHorizontalAlignment, a_BaseVertikalAlignment, a_fBaseColumnWidth)
    {
    }
  }
}
