using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.DataBase;
using SaPluginInterface;

namespace IXRIRIO.GrafPro.HwUtils
{
  /// <summary>
  /// A value shown from a controller: the station it is read from. For a hardware channel (or the
  /// block linked to it) the channel's station, for a data point the station that sets it.
  /// </summary>
  public class AnzeigeDpkt
  {
    public readonly uint ID;
    public readonly uint Station;

    public AnzeigeDpkt(uint uiID)
    {
      ID = uiID;
      HwInfo hwInfo = new HwInfo();
      EaInfo ea = hwInfo.FindEAByID(uiID) ?? hwInfo.FindEAByFbID(uiID);
      if (ea != null)
      {
        Station = (uint)ea.Station;
        return;
      }
      Anlage anlage = Daten.CurrentProjekt;
      IDpInfo dpInfo = anlage == null ? null : anlage.FbCfg.CreateDpInfo(false);
      IDpData data = dpInfo == null ? null : dpInfo.GetTabInfoObject(uiID) as IDpData;
      if (data != null) Station = data.Source;
    }
  }
}
