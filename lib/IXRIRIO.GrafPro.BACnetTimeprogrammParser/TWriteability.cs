namespace IXRIRIO.GrafPro.BACnetTimeprogrammParser
{
  /// <summary>
  /// Whether the parsed values may be written: as the text says (neutral: the mark after "||",
  /// "W" writable, "R" read only), or forced.
  /// </summary>
  public enum TWriteability
  {
    neutral,
    readOnly,
    writable
  }
}
