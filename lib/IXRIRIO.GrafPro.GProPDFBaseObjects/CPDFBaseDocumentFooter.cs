namespace IXRIRIO.GrafPro.GProPDFBaseObjects
{
  /// <summary>
  /// The page footer of a document: a title (e.g. the file name) and a page text that the page
  /// number follows. The footer's own text settings are the defaults of both.
  /// </summary>
  public class CPDFBaseDocumentFooter : CPDFBaseTextElement
  {
    public virtual CPDFBaseTextElement title { get; set; }
    public virtual CPDFBaseTextElement page { get; set; }

    public CPDFBaseDocumentFooter(string a_strText, CPDFBaseFont a_Font)
      : this(a_strText, a_Font, THorizontalAlignment.NONE, TVertikalAlignment.NONE)
    {
    }

    public CPDFBaseDocumentFooter(string a_strText, CPDFBaseFont a_Font, THorizontalAlignment a_HorizontalAlignment, TVertikalAlignment a_VertikalAlignment)
      : base(a_strText, a_Font, a_VertikalAlignment, a_HorizontalAlignment)
    {
      title = new CPDFBaseTextElement(a_strText, a_Font, a_VertikalAlignment, a_HorizontalAlignment);
      page = new CPDFBaseTextElement(a_strText, a_Font, a_VertikalAlignment, a_HorizontalAlignment);
    }
  }
}
