namespace IXRIRIO.GrafPro.GProPDFBaseObjects
{
  /// <summary>
  /// Family, style and size (points) of a font. A size that is NaN or not positive is unset and
  /// is drawn with the renderer's default size.
  /// </summary>
  public class CPDFBaseFont
  {
    public TFontFamilie familie = TFontFamilie.Arial;
    public TFontStyle style = TFontStyle.Normal;
    public float size = 8f;

    public CPDFBaseFont(TFontFamilie a_Familie, TFontStyle a_Style)
      : this(a_Familie, a_Style, 8f)
    {
    }

    public CPDFBaseFont(TFontFamilie a_Familie, TFontStyle a_Style, float a_fSize)
    {
      familie = a_Familie;
      style = a_Style;
      size = a_fSize;
    }
  }
}
