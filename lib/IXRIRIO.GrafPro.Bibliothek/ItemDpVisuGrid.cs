namespace IXRIRIO.GrafPro.Bibliothek
{
  /// <summary>
  /// A row of a data-point grid: position (-1 = not placed), ID, name and comment.
  /// </summary>
  public class ItemDpVisuGrid
  {
    public int Index;
    public uint ID;
    public string Name;
    public string Kommentar;

    public ItemDpVisuGrid(int iIndex, uint uiId, string strName, string strKommentar)
    {
      Index = iIndex;
      ID = uiId;
      Name = strName ?? "";
      Kommentar = strKommentar ?? "";
    }

    public override string ToString()
    {
      return Name;
    }
  }
}
