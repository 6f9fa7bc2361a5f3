namespace IXRIRIO.GrafPro.Format
{
  /// <summary>
  /// A text of the allowed characters (empty = any) with a most length (0 = any).
  /// </summary>
  public class SaAsciiTextBoxFormat : SaTextBoxFormat
  {
    private readonly string m_strValidChars;
    private readonly int m_iMaxLength;

    public SaAsciiTextBoxFormat(string strName, string strValidChars, int iMaxLength) : base(strName)
    {
      m_strValidChars = strValidChars ?? "";
      m_iMaxLength = iMaxLength;
    }

    protected override int MaxLength { get { return m_iMaxLength; } }

    protected override bool IsAllowed(char c)
    {
      return m_strValidChars.Length == 0 || m_strValidChars.IndexOf(c) >= 0;
    }

    /// <summary>Drops the characters not allowed and cuts the text to the most length.</summary>
    public override string BuildFormattedString(string strValue)
    {
      System.Text.StringBuilder sb = new System.Text.StringBuilder();
      foreach (char c in strValue ?? "")
        if (IsAllowed(c)) sb.Append(c);
      if (m_iMaxLength > 0 && sb.Length > m_iMaxLength) sb.Length = m_iMaxLength;
      return sb.ToString();
    }
  }
}
