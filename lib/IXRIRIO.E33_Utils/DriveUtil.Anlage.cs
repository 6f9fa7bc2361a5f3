using System;
using System.IO;

namespace IXRIRIO.E33_Utils
{
  /// <summary>
  /// The folders of the plants: all plants lie in <see cref="AnlagenPfad"/>, each in its own
  /// folder named after the plant, with the plant file &lt;name&gt;.xml and the plant's sub-folders
  /// in its sub-folder <see cref="AnlagenPfadPart2"/> (&lt;plants&gt;\&lt;name&gt;\GrafPro\&lt;name&gt;.xml). A new plant starts
  /// as a copy of the template <see cref="DbVorlageNameXML"/>.
  /// </summary>
  public static partial class DriveUtil
  {
    private static string m_strAnlagenPfad = null;

    /// <summary>
    /// The folder that holds the plant folders, without a trailing separator (default: the folder
    /// "Anlagen" beside the program).
    /// </summary>
    public static string AnlagenPfad()
    {
      if (string.IsNullOrEmpty(m_strAnlagenPfad))
        return Path.Combine(ProgrammPfad(), "Anlagen");
      return m_strAnlagenPfad;
    }

    public static void SetAnlagenPfad(string strPfad)
    {
      m_strAnlagenPfad = (strPfad ?? "").TrimEnd('\\', '/');
    }

    /// <summary>
    /// The folder of the named plant's file (the plants' folder when the name is empty).
    /// </summary>
    public static string ProjektDirectoryVorlage(string strName)
    {
      if (string.IsNullOrEmpty(strName))
        return AnlagenPfad();
      return AnlagenPfad() + "\\" + strName + "\\" + AnlagenPfadPart2;
    }

    /// <summary>
    /// The plant file a new plant is copied from (Vorlage\Vorlage.xml beside the program).
    /// </summary>
    public static string DbVorlageNameXML()
    {
      return Path.Combine(Path.Combine(ProgrammPfad(), "Vorlage"), "Vorlage.xml");
    }

    /// <summary>
    /// The folder the program loads plug-ins from.
    /// </summary>
    public static string PluginPfad()
    {
      return Path.Combine(ProgrammPfad(), "Plugins");
    }

    /// <summary>
    /// Creates the folder (and its parents) when missing; false when that fails.
    /// </summary>
    public static bool CreateDirectoryGP(string strPfad)
    {
      try
      {
        if (!Directory.Exists(strPfad))
          Directory.CreateDirectory(strPfad);
        return true;
      }
      catch (System.Exception)
      {
        return false;
      }
    }

    /// <summary>
    /// The current working folder.
    /// </summary>
    public static string GetCwd()
    {
      return Directory.GetCurrentDirectory();
    }

    /// <summary>
    /// The folder part of a file path ("" when it has none).
    /// </summary>
    public static string GetPath(string strFile)
    {
      if (string.IsNullOrEmpty(strFile)) return "";
      int i = Math.Max(strFile.LastIndexOf('\\'), strFile.LastIndexOf('/'));
      return i < 0 ? "" : strFile.Substring(0, i);
    }
  }
}
