using System.IO;

namespace IXRIRIO.E33_Utils
{
  public static partial class DriveUtil
  {
    /// <summary>
    /// The address profile of the plant in work (IP and I/O addresses of its stations and
    /// modules), written and read by the address profile export and import.
    /// </summary>
    public static string AdrConfigDatei()
    {
      return Path.Combine(ProjektPfad(), "Adressprofil.txt");
    }
  }
}
