using IXRIRIO.GrafPro.GProPDFBaseObjects;

namespace IXRIRIO.GrafPro.GProPDFAssignmentList
{
  /// <summary>
  /// The head of an assignment table: the device title, the field (location) line, the "check"
  /// and "signature" labels over the check columns (the columns past innerTableColumnCount) and
  /// the columns.
  /// </summary>
  public class CAssignmentListTableHeader : CPDFBaseTableHeader
  {
    public virtual CPDFBaseTextElement subscribe { get; set; }
    public virtual CPDFBaseTextElement check { get; set; }
    public virtual CPDFBaseTextElement title { get; set; }
    public virtual CPDFBaseTextElement field { get; set; }
    public virtual int innerTableColumnCount { get; set; }

    public CAssignmentListTableHeader(string a_strBaseHeaderText, CPDFBaseFont a_BaseFont, THorizontalAlignment a_BaseHorizontalAlignment,
                                      TVertikalAlignment a_BaseVertikalAlignment, float a_fBaseColumnWidth)
      : base(a_strBaseHeaderText, a_BaseFont, a_BaseHorizontalAlignment, a_BaseVertikalAlignment, a_fBaseColumnWidth)
    {
    }
  }
}
