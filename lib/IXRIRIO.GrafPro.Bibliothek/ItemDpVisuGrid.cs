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

    /// <summary>
    /// An item of a data sheet (as FormVisuGrid.DeserializeVisuData gives it) as the type asked for;
    /// null when it is none.
    /// </summary>
    public static object ConvertTo(object item, System.Type type)
    {
      if (item == null || type.IsInstanceOfType(item)) return item;
      Newtonsoft.Json.Linq.JObject o = item as Newtonsoft.Json.Linq.JObject;
      try
      {
        return o == null ? null : o.ToObject(type);
      }
      catch (Newtonsoft.Json.JsonException)
      {
        return null;
      }
    }

    public override string ToString()
    {
      return Name;
    }
  }
}
