namespace IXRIRIO.MSGrid
{
  /// <summary>
  /// A check box with a text beside it; a click (or the space key) on the focused cell toggles it.
  /// </summary>
  public class CGridCheckBoxCell : CGridCell
  {
    private bool m_bValue;
    private string m_strText = "";

    public bool Value
    {
      get { return m_bValue; }
      set { m_bValue = value; Changed(); }
    }

    public string Text
    {
      get { return m_strText; }
      set { m_strText = value ?? ""; Changed(); }
    }

    internal override string DisplayText { get { return m_strText; } }

    internal override string StringValue
    {
      get { return m_bValue ? "1" : "0"; }
      set { Value = IXRIRIO.E33_Utils.GpConvert.ToBool(value); }
    }
  }
}
