using System.IO;

namespace IXRIRIO.E33_Utils
{
  /// <summary>
  /// The folders of the plant in work that belong to its stations: the backup of each station's
  /// files (BACKUP\&lt;station&gt;) and the process-view files uploaded to it (WEB\&lt;station&gt;;
  /// the files for all stations in WEB\GRAFIK).
  /// </summary>
  public static partial class DriveUtil
  {
    /// <summary>The station number that names the process-view files of all stations.</summary>
    public const uint ALLE_STATIONEN = ushort.MaxValue;

    private static string ProjektOrdner()
    {
      string str = IXRIRIO.E33_Utils.GrafPro.Globals.ProjektPfad;
      return string.IsNullOrEmpty(str) ? AnlagenPfad() : str.TrimEnd('\\', '/');
    }

    /// <summary>The folder of the process-view files of the station (ALLE_STATIONEN: of all stations).</summary>
    public static string WebProzessView(uint uiStation)
    {
      return Path.Combine(Path.Combine(ProjektOrdner(), "WEB"), uiStation == ALLE_STATIONEN ? "GRAFIK" : uiStation.ToString("D2"));
    }
  }
}
