namespace IXRIRIO.GrafPro.Bibliothek
{
  /// <summary>
  /// A function block type offered for selection: its name (a text or a "$" text key) and ID.
  /// </summary>
  public class ItemPropFb
  {
    public string Name;
    public int ID;

    public ItemPropFb(string strName, int iID)
    {
      Name = strName;
      ID = iID;
    }
  }

  /// <summary>
  /// <see cref="ItemPropFb"/> with the block type's comment.
  /// </summary>
  public class ItemPropFbEx : ItemPropFb
  {
    public string Kommentar;

    public ItemPropFbEx(string strName, int iID, string strKommentar)
      : base(strName, iID)
    {
      Kommentar = strKommentar ?? "";
    }
  }
}
