namespace IXRIRIO.GrafPro.GProPDFBaseObjects
{
  /// <summary>
  /// Font family of a text element: a sans-serif font (drawn with the PDF's Helvetica, which
  /// stands for Arial) or a serif font (Times).
  /// </summary>
  public enum TFontFamilie
  {
    Arial,
    Times
  }
}
