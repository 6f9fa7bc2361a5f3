namespace IXRIRIO.GrafPro.GProPDFBaseObjects
{
  /// <summary>
  /// Vertical alignment of a text element; NONE marks an unset alignment.
  /// </summary>
  public enum TVertikalAlignment
  {
    NONE,
    Top,
    Center,
    Bottom
  }
}
