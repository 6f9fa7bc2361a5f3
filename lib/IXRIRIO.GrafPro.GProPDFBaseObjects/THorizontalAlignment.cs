namespace IXRIRIO.GrafPro.GProPDFBaseObjects
{
  /// <summary>
  /// Horizontal alignment of a text element. NONE marks an unset alignment, which takes the
  /// alignment of the element the text element belongs to (column, row, document).
  /// </summary>
  public enum THorizontalAlignment
  {
    NONE,
    Left,
    Center,
    Right
  }
}
