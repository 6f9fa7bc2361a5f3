using System.Collections.Generic;
using IXRIRIO.GrafPro.GProPDFBaseObjects;

namespace IXRIRIO.GrafPro.GProPDFList
{
  /// <summary>
  /// One table of a parameter or signal list (e.g. the analog parameters): its title, columns,
  /// rows and the base cell whose settings its cells take when they leave them unset.
  /// </summary>
  public class CPDFListTable
  {
    public virtual List<CPDFListTableColumn> tableColumns { get; set; }
    public virtual List<CPDFBaseTableRow> tableRows { get; set; }
    public virtual CPDFBaseTextElement title { get; set; }
    public virtual CPDFBaseTextElement baseCell { get; set; }

    public CPDFListTable(List<CPDFListTableColumn> a_Columns, List<CPDFBaseTableRow> a_Rows, CPDFBaseTextElement a_Title, CPDFBaseTextElement a_BaseCell)
    {
      tableColumns = a_Columns ?? new List<CPDFListTableColumn>();
      tableRows = a_Rows ?? new List<CPDFBaseTableRow>();
      title = a_Title;
      baseCell = a_BaseCell;
    }
  }
}
