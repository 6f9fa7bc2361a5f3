namespace IXRIRIO.MSGrid
{
  /// <summary>
  /// A cell that shows a text; the user does not edit it.
  /// </summary>
  public class CGridTextCell : CGridCell
  {
    private string m_strValue = "";

    public string Value
    {
      get { return m_strValue; }
      set { m_strValue = value ?? ""; Changed(); }
    }

    internal override string DisplayText { get { return m_strValue; } }

    internal override string StringValue
    {
      get { return Value; }
      set { Value = value; }
    }
  }
}
