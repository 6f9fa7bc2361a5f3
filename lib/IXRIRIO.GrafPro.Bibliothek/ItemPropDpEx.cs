namespace IXRIRIO.GrafPro.Bibliothek
{
  /// <summary>
  /// A data point offered for selection: ID, name and its (multilingual) text.
  /// </summary>
  public class ItemPropDpEx
  {
    public uint ID;
    public string Name;
    public string Text;

    public ItemPropDpEx(uint uiId, string strName, string strText)
    {
      ID = uiId;
      Name = strName ?? "";
      Text = strText ?? "";
    }
  }
}
