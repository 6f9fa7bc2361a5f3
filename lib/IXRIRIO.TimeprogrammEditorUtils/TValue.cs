namespace IXRIRIO.TimeprogrammEditorUtils
{
  /// <summary>
  /// The kind of the value of a switching time: nul (NULL, the schedule lets the object go), num
  /// (a number: analog value, binary 0/1, state number) or str (a text).
  /// </summary>
  public enum TValue
  {
    nul,
    num,
    str
  }
}
