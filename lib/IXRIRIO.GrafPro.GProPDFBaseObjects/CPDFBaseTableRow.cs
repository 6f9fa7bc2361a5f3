using System.Collections.Generic;

namespace IXRIRIO.GrafPro.GProPDFBaseObjects
{
  /// <summary>
  /// A table row: its cells, the row's own text settings (the defaults of its cells), the gray
  /// fill of its background (as PDF gray: 1 = white, 0 = black), whether its text is marked red
  /// and whether a new page begins after it.
  /// </summary>
  public class CPDFBaseTableRow : CPDFBaseTextElement
  {
    protected List<CPDFBaseTextElement> m_CellList = new List<CPDFBaseTextElement>();

    public virtual List<CPDFBaseTextElement> cellList
    {
      get { return m_CellList; }
    }

    public virtual float grayFill { get; set; } = 1f;
    public virtual bool pageBreakAfterRow { get; set; }
    public virtual bool markedRed { get; set; }

    public CPDFBaseTableRow(string a_strText, CPDFBaseFont a_Font, TVertikalAlignment a_VertikalAlignment, THorizontalAlignment a_HorizontalAlignment)
      : base(a_strText, a_Font, a_VertikalAlignment, a_HorizontalAlignment)
    {
    }

    /// <summary>
    /// Appends the cells (a null list adds none).
    /// </summary>
    public virtual void addCells(List<CPDFBaseTextElement> a_Cells)
    {
      if (a_Cells != null)
        m_CellList.AddRange(a_Cells);
    }
  }
}
