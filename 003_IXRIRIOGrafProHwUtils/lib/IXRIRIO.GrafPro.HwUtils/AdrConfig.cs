using System.IO;
using System.Text;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.EventLog;

namespace IXRIRIO.GrafPro.HwUtils
{
  /// <summary>
  /// Address profile export and import: the addresses of the plant's stations (IP address, I/O
  /// address of the controller "0") and of their modules (I/O address per logical address) in the
  /// file <see cref="DriveUtil.AdrConfigDatei"/>, one section per station:
  /// <code>
  /// [Station_1]
  /// IP=192.168.0.10
  /// 0=1
  /// 1=2
  /// </code>
  /// The file can be edited and read back; the import changes the plant only when the profile
  /// fits its stations and modules (<see cref="HwInfo.SetAdrConfig"/>).
  /// </summary>
  public static class AdrConfig
  {
    /// <summary>Writes the profile of the plant in work; 1 when written, 0 when not.</summary>
    public static int Export()
    {
      if (Daten.CurrentProjekt == null)
        return 0;
      try
      {
        StringBuilder sb = new StringBuilder();
        foreach (SaProperty station in HwInfo.GetAdrConfig())
        {
          sb.Append("[").Append(station.Name).Append("]\r\n");
          foreach (SaPropertyItem item in station.Items)
            sb.Append(item.Bezeichnung).Append("=").Append(item.Wert).Append("\r\n");
          sb.Append("\r\n");
        }
        string strFile = DriveUtil.AdrConfigDatei();
        DriveUtil.CreateDirectoryGP(Path.GetDirectoryName(strFile));
        File.WriteAllText(strFile, sb.ToString(), Encoding.UTF8);
        return 1;
      }
      catch (System.Exception ex)
      {
        SaEventLog.Do.WriteToErrLog(System.Reflection.MethodBase.GetCurrentMethod(), ex);
        return 0;
      }
    }

    /// <summary>
    /// Reads the profile into the plant in work: 1 when taken over, the refusal of
    /// <see cref="HwInfo.SetAdrConfig"/> (below 0) when it does not fit, 0 when there is no plant
    /// or no readable profile.
    /// </summary>
    public static int Import()
    {
      string strFile = DriveUtil.AdrConfigDatei();
      if (Daten.CurrentProjekt == null || !File.Exists(strFile))
        return 0;
      try
      {
        SaPropertyList pList = new SaPropertyList(File.ReadAllText(strFile, Encoding.UTF8), "\n");
        if (pList.Count == 0)
          return 0;
        return HwInfo.SetAdrConfig(pList);
      }
      catch (System.Exception ex)
      {
        SaEventLog.Do.WriteToErrLog(System.Reflection.MethodBase.GetCurrentMethod(), ex);
        return 0;
      }
    }
  }
}
