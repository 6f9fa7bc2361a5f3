/*
 * Text style choices; UnderlineBold combines underlining with bold weight.
 */
namespace IXRIRIO.GrafPro.GProPDFBaseObjects
{
  public enum TFontStyle
  {
    Normal,
    Bold,
    Underline,
    UnderlineBold
  }
}
