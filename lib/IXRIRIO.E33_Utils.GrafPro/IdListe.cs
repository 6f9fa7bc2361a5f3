using System.Collections.Generic;

namespace IXRIRIO.E33_Utils.GrafPro
{
  /// <summary>
  /// A list of object IDs (e.g. the data points of the display list), each at most once.
  /// </summary>
  public class IdListe : List<uint>
  {
    /// <summary>
    /// Adds the ID when the list does not hold it yet.
    /// </summary>
    public bool AddId(uint uiId)
    {
      if (Contains(uiId)) return false;
      Add(uiId);
      return true;
    }

    /// <summary>
    /// Adds the ID as it is read from the plant (without the check).
    /// </summary>
    public void AddRaw(uint uiId)
    {
      Add(uiId);
    }
  }
}
