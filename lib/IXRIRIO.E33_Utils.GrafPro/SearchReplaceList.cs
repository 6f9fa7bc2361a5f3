using System.Collections.Generic;

namespace IXRIRIO.E33_Utils.GrafPro
{
  /// <summary>
  /// One name change of a search-and-replace: the old and the new text; Unique asks that the new
  /// name exist only once, Dupl_ID gets the ID of an object that already has it (0 = none).
  /// </summary>
  public class SearchReplaceItem
  {
    public uint ID;
    public string OldText = "";
    public string NewText = "";
    public bool Unique = true;
    public uint Dupl_ID = 0;

    public SearchReplaceItem(uint uiId, string strOld, string strNew, bool bUnique)
    {
      ID = uiId;
      OldText = strOld ?? "";
      NewText = strNew ?? "";
      Unique = bUnique;
    }
  }

  public class SearchReplaceList : List<SearchReplaceItem>
  {
  }
}
