namespace IXRIRIO.GrafPro.GProPDFBaseObjects
{
  /// <summary>
  /// A text with its font and alignments. A null text or font and the alignment NONE are unset:
  /// the renderer takes them from the column, row or document the element is drawn in.
  /// </summary>
  public class CPDFBaseTextElement
  {
    public virtual string text { get; set; }
    public virtual CPDFBaseFont font { get; set; }
    public virtual THorizontalAlignment horizontalAlignment { get; set; }
    public virtual TVertikalAlignment vertikalAlignment { get; set; }

    public CPDFBaseTextElement()
    {
    }

    public CPDFBaseTextElement(string a_strText)
    {
      text = a_strText;
    }

    public CPDFBaseTextElement(string a_strText, CPDFBaseFont a_Font)
      : this(a_strText)
    {
      font = a_Font;
    }

    public CPDFBaseTextElement(string a_strText, CPDFBaseFont a_Font, TVertikalAlignment a_VertikalAlignment)
      : this(a_strText, a_Font)
    {
      vertikalAlignment = a_VertikalAlignment;
    }

    public CPDFBaseTextElement(string a_strText, CPDFBaseFont a_Font, TVertikalAlignment a_VertikalAlignment, THorizontalAlignment a_HorizontalAlignment)
      : this(a_strText, a_Font, a_VertikalAlignment)
    {
      horizontalAlignment = a_HorizontalAlignment;
    }

    /// <summary>
    /// A new element with the same text, font and alignments (the font is shared).
    /// </summary>
    public virtual CPDFBaseTextElement copy()
    {
      return new CPDFBaseTextElement(text, font, vertikalAlignment, horizontalAlignment);
    }
  }
}
