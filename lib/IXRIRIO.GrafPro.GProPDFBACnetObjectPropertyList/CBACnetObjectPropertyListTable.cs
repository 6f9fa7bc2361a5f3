using System.Collections.Generic;
using IXRIRIO.GrafPro.GProPDFBaseObjects;

namespace IXRIRIO.GrafPro.GProPDFBACnetObjectPropertyList
{
  /// <summary>
  /// The property table of one BACnet object: an information line (project, device, station)
  /// above the columns and rows. The base column and base element give unset settings.
  /// </summary>
  public class CBACnetObjectPropertyListTable
  {
    public virtual CPDFBaseTextElement infoRow { get; set; }
    public virtual List<CPDFBaseTableRow> tableRows { get; set; }
    public virtual List<CPDFBaseTableColumn> tableColumns { get; set; }
    public virtual CPDFBaseTableColumn baseColumn { get; set; }
    public virtual CPDFBaseTextElement baseElement { get; set; }

    public CBACnetObjectPropertyListTable(CPDFBaseTextElement a_InfoRow, List<CPDFBaseTableRow> a_Rows, List<CPDFBaseTableColumn> a_Columns,
                                          CPDFBaseTableColumn a_BaseColumn, CPDFBaseTextElement a_BaseElement)
    {
      infoRow = a_InfoRow;
      tableRows = a_Rows ?? new List<CPDFBaseTableRow>();
      tableColumns = a_Columns ?? new List<CPDFBaseTableColumn>();
      baseColumn = a_BaseColumn;
      baseElement = a_BaseElement;
    }
  }
}
