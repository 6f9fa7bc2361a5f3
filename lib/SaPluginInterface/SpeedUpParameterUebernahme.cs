using System.Collections;
using System.Collections.Generic;

namespace SaPluginInterface
{
  /// <summary>
  /// Lookup tables for taking over parameters: the parameters by ID (TabPara) and the list
  /// parameter items by ID (TabItemListenPara).
  /// </summary>
  public class SpeedUpParameterUebernahme
  {
    public Dictionary<uint, object> TabPara = new Dictionary<uint, object>();
    public Hashtable TabItemListenPara = new Hashtable();
  }
}
