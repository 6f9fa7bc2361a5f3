namespace IXRIRIO.GrafPro.GProPDFBaseObjects
{
  /// <summary>
  /// A table column: its heading (text, font, alignments, which are also the defaults of the
  /// column's cells) and its relative width. A width of NaN is unset.
  /// </summary>
  public class CPDFBaseTableColumn : CPDFBaseTextElement
  {
    public virtual float columnWidth { get; set; } = float.NaN;

    public CPDFBaseTableColumn()
    {
    }

    public CPDFBaseTableColumn(string a_strText, CPDFBaseFont a_Font)
      : base(a_strText, a_Font)
    {
    }

    public CPDFBaseTableColumn(string a_strText, float a_fColumnWidth)
      : base(a_strText)
    {
      columnWidth = a_fColumnWidth;
    }

    public CPDFBaseTableColumn(string a_strText, CPDFBaseFont a_Font, TVertikalAlignment a_VertikalAlignment,
                               THorizontalAlignment a_HorizontalAlignment, float a_fColumnWidth)
      : base(a_strText, a_Font, a_VertikalAlignment, a_HorizontalAlignment)
    {
      columnWidth = a_fColumnWidth;
    }
  }
}
