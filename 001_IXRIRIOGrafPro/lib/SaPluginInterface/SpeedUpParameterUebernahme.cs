using System.Collections;
using IXRIRIO.GrafPro.Datentypen;

namespace SaPluginInterface
{
  /// <summary>
  /// Lookup tables for taking over parameters: the parameters by ID (TabPara; null for an unknown
  /// ID) and the list parameter items by ID (TabItemListenPara: item ID -> TabParaFieldItem).
  /// </summary>
  public class SpeedUpParameterUebernahme
  {
    public Hashtable TabPara = new Hashtable();
    public Hashtable TabItemListenPara = new Hashtable();

    /// <summary>
    /// The list parameter an entry (by the entry's own ID) belongs to, and the entry's number in it
    /// (uiIndex); null when the ID is no entry.
    /// </summary>
    public CSaGPItemParameter GetParameterListe(uint uiItemId, ref uint uiIndex)
    {
      TabParaFieldItem item = TabItemListenPara[uiItemId] as TabParaFieldItem;
      if (item == null) return null;
      uiIndex = (uint)item.Nr;
      return TabPara[item.IdListe] as CSaGPItemParameter;
    }
  }
}
