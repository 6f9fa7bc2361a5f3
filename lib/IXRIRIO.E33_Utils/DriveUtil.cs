using System;
using System.IO;

namespace IXRIRIO.E33_Utils
{
  /// <summary>
  /// The program's folders. The program's own data lies beside the executable (XML, libraries,
  /// visualisation elements); the user's libraries lie where the settings name them.
  /// </summary>
  public static partial class DriveUtil
  {
    private static string m_strUserBibPfad = "";

    /// <summary>
    /// The sub-folder of a plant's folder (and of an application's folder in a library) that holds
    /// its plant data: setting GrafPro/ApplicationPathPart2, "GrafPro" when not set.
    /// </summary>
    public static string AnlagenPfadPart2 = "GrafPro";

    public static void SetAnlagenPfadPart2(string strPart)
    {
      if (!string.IsNullOrEmpty(strPart))
        AnlagenPfadPart2 = strPart;
    }

    /// <summary>
    /// The folder of the executable, without a trailing separator.
    /// </summary>
    public static string ProgrammPfad()
    {
      return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/');
    }

    /// <summary>
    /// The program's configuration XML (function-block configuration, object tree, list settings).
    /// </summary>
    public static string XMLPfad()
    {
      return Path.Combine(ProgrammPfad(), "XML");
    }

    /// <summary>
    /// The application library shipped with the program.
    /// </summary>
    public static string AppLibPfad()
    {
      return Path.Combine(ProgrammPfad(), "$AppLib");
    }

    /// <summary>
    /// The visualisation elements (process-view library) shipped with the program.
    /// </summary>
    public static string VisuElementePfad()
    {
      return Path.Combine(ProgrammPfad(), "VisuElemente");
    }

    /// <summary>
    /// The program's images (e.g. the logos of the PDF lists), without a trailing separator.
    /// </summary>
    public static string IMGPfad()
    {
      return Path.Combine(ProgrammPfad(), "IMG");
    }

    /// <summary>
    /// The user's own application library; "" when none is set.
    /// </summary>
    public static string UserBibPfad()
    {
      return m_strUserBibPfad;
    }

    public static void SetUserBibPfad(string strPfad)
    {
      m_strUserBibPfad = strPfad ?? "";
    }
  }
}
