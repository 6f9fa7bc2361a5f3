using System.IO;

namespace IXRIRIO.E33_Utils
{
  /// <summary>
  /// The process-view files of the plant in work uploaded to its stations: WEB\&lt;station&gt;; the
  /// files for all stations in WEB\GRAFIK.
  /// </summary>
  public static partial class DriveUtil
  {
    /// <summary>The station number that names the process-view files of all stations.</summary>
    public const uint ALLE_STATIONEN = ushort.MaxValue;

    /// <summary>The folder of the process-view files of the station (ALLE_STATIONEN: of all stations).</summary>
    public static string WebProzessView(uint uiStation)
    {
      return Path.Combine(Path.Combine(ProjektPfad(), "WEB"), uiStation == ALLE_STATIONEN ? "GRAFIK" : uiStation.ToString());
    }
  }
}
