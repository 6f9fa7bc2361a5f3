using IXRIRIO.GrafPro.GProPDFBaseObjects;

namespace IXRIRIO.GrafPro.GProPDFList
{
  /// <summary>
  /// A column of a parameter or signal list table and the value its cells show.
  /// </summary>
  public class CPDFListTableColumn : CPDFBaseTableColumn
  {
    public virtual TColumnValueSource columnValueSource { get; set; }
  }
}
