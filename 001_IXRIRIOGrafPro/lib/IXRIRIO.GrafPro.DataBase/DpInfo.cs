using System.Collections;
using System.Collections.Generic;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.GrafPro.XmlFB;

namespace IXRIRIO.GrafPro.DataBase
{
  /// <summary>
  /// The checks of the hardware assignment of the I/O blocks and of the cross connections (the
  /// half of the class the first commit lacks).
  /// </summary>
  public partial class DpInfo
  {
    /// <summary>
    /// The channels (IfEaInfo) assigned to an I/O block whose block has no connection at all (the
    /// channel's value goes nowhere).
    /// </summary>
    public List<object> CheckZugeordneteEAs()
    {
      List<object> list = new List<object>();
      foreach (DictionaryEntry de in SaHwTabUtils.LinkedEaTable)
      {
        XML_EA ea = de.Value as XML_EA;
        if (ea == null || ea.FB == 0) continue;
        FbData fb = GetFB(ea.FB);
        if (fb != null && m_fbCfg.FB.GetAllVerbindungenFromFB(fb.Value.ID).Count == 0)
          list.Add(ea);
      }
      return list;
    }

    /// <summary>
    /// The I/O blocks (CSaGPItemFunktionsbaustein) that no hardware channel is assigned to.
    /// </summary>
    public List<object> CheckNichtZugeordneteEAs()
    {
      Hashtable tabAssigned = new Hashtable();
      foreach (DictionaryEntry de in SaHwTabUtils.EaTable)
      {
        XML_EA ea = de.Value as XML_EA;
        if (ea != null && ea.FB != 0)
          tabAssigned[ea.FB] = null;
      }
      List<CSaGPItemFunktionsbaustein> list = new List<CSaGPItemFunktionsbaustein>();
      foreach (DictionaryEntry de in m_tabInfo)
      {
        FbData fb = de.Value as FbData;
        if (fb == null || !(Daten.FBCfgObjekte[fb.Value.IDBibFb] is XML_IO)) continue;
        if (!tabAssigned.ContainsKey((uint)fb.Value.ID))
          list.Add(fb.Value);
      }
      list.Sort((a, b) => a.ID.CompareTo(b.ID));
      return list.ConvertAll(fb => (object)fb);
    }

    /// <summary>
    /// The data points that cross stations (used at more than one) while one of these stations has
    /// no valid IP address.
    /// </summary>
    public List<object> CheckQVsWithInvalidIP()
    {
      List<object> list = new List<object>();
      foreach (DictionaryEntry de in m_tabInfo)
      {
        DpData data = de.Value as DpData;
        if (data == null || !(data.Value is IBACnet_Object) || data.TabValueUsedInStation.Count < 2) continue;
        foreach (object oStation in data.TabValueUsedInStation.Keys)
        {
          if (!TypeCheck.IsIpAddr(GetIpAdresseFromStation(GpConvert.ToUInt(oStation.ToString()))))
          {
            list.Add(data);
            break;
          }
        }
      }
      return list;
    }

    /// <summary>
    /// The IP address of the controller with that station number; "" when the plant has none.
    /// </summary>
    public string GetIpAdresseFromStation(uint uiStation)
    {
      Automationsstationen stations = Globals.AS_Liste as Automationsstationen;
      if (stations == null) return "";
      foreach (Automationsstation a in stations)
      {
        XML_Zentralgeraet cpu = a.Zentralgeraet.Cpu as XML_Zentralgeraet;
        if (cpu != null && cpu.StationUInt == uiStation)
          return cpu.IpAdr;
      }
      return "";
    }
  }
}
