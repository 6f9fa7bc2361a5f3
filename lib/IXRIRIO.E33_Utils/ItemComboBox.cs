namespace IXRIRIO.E33_Utils
{
  /// <summary>An entry of a combo box: a number (Idx) and the text shown.</summary>
  public class ItemComboBox
  {
    public readonly int Idx;
    public readonly string Text;

    public ItemComboBox(int iIdx, string strText)
    {
      Idx = iIdx;
      Text = strText ?? "";
    }

    public override string ToString()
    {
      return Text;
    }
  }
}
