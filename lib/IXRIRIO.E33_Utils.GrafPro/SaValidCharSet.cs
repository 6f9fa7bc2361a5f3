namespace IXRIRIO.E33_Utils.GrafPro
{
  /// <summary>
  /// The characters allowed in a text (Value) and the most characters allowed (MaxLen, 0 = none set).
  /// </summary>
  public class SaValidCharSet
  {
    public string Value = "";
    public int MaxLen = 0;

    public SaValidCharSet()
    {
    }

    /// <summary>
    /// True when the text is not longer than MaxLen (if set) and has only allowed characters (if set).
    /// </summary>
    public bool IsValid(string strText)
    {
      if (strText == null) return false;
      if (MaxLen > 0 && strText.Length > MaxLen) return false;
      if (Value.Length > 0)
        foreach (char c in strText)
          if (Value.IndexOf(c) < 0) return false;
      return true;
    }
  }
}
