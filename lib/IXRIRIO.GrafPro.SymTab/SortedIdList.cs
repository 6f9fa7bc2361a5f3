using System.Collections.Generic;

namespace IXRIRIO.GrafPro.SymTab
{
  /// <summary>A set of object IDs in ascending order (e.g. the parameters a station keeps in its dynamic table).</summary>
  public class SortedIdList : SortedList<uint, uint>
  {
    /// <summary>Adds the ID (once).</summary>
    public void Add(uint uiId)
    {
      if (!ContainsKey(uiId))
        Add(uiId, uiId);
    }
  }
}
