using System;
using System.Collections.Generic;
using System.IO;

namespace IXRIRIO.E33_Utils
{
  /// <summary>
  /// The fonts the web pages of a controller use (the *.ttf files of the program's web font
  /// folder). The controller keeps the names of the fonts it has in Fonts.info (one per line).
  /// </summary>
  public class SaWebFontHelper
  {
    private List<string> m_listFonts = new List<string>();

    public static SaWebFontHelper CreateWebFontProperties(string strFontPath)
    {
      SaWebFontHelper helper = new SaWebFontHelper();
      if (!string.IsNullOrEmpty(strFontPath) && Directory.Exists(strFontPath))
      {
        string[] files = Directory.GetFiles(strFontPath, "*.ttf");
        Array.Sort(files, StringComparer.OrdinalIgnoreCase);
        helper.m_listFonts.AddRange(files);
      }
      return helper;
    }

    /// <summary>
    /// The font files (with path) that are missing in the controller's list.
    /// </summary>
    public List<string> BuildUploadFontList(string strCurrentFontList)
    {
      HashSet<string> current = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
      foreach (string str in (strCurrentFontList ?? "").Split('\n'))
        if (str.Trim().Length > 0) current.Add(str.Trim());
      return m_listFonts.FindAll(f => !current.Contains(Path.GetFileName(f)));
    }

    /// <summary>
    /// The content of Fonts.info after the upload: the names of all fonts.
    /// </summary>
    public string GetUploadFontList()
    {
      List<string> names = m_listFonts.ConvertAll(f => Path.GetFileName(f));
      return string.Join("\n", names) + (names.Count > 0 ? "\n" : "");
    }
  }
}
