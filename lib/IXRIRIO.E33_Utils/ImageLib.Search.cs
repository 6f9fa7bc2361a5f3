using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace IXRIRIO.E33_Utils
{
  public static partial class ImageLib
  {
    private static List<string> m_listSearchPath = new List<string>();

    /// <summary>
    /// Further folders to look for images in (after the IMG folder), e.g. the images of the
    /// function blocks and the hardware.
    /// </summary>
    public static void AddToSearchPath(IEnumerable<string> listPfad)
    {
      if (listPfad == null) return;
      lock (m_tabImages)
        foreach (string strPfad in listPfad)
          if (!string.IsNullOrEmpty(strPfad) && !m_listSearchPath.Contains(strPfad))
            m_listSearchPath.Add(strPfad);
    }

    /// <summary>How many images are loaded.</summary>
    public static int ImageInCache()
    {
      lock (m_tabImages)
        return m_tabImages.Count;
    }

    /// <summary>A cursor from the cursor file of that name in the image folders; the arrow when there is none.</summary>
    public static Cursor GProCursor(string strFile)
    {
      string strPath = FindImageFile(strFile ?? "");
      try
      {
        if (File.Exists(strPath))
          return new Cursor(strPath);
      }
      catch (System.Exception)
      {
      }
      return Cursors.Default;
    }

    /// <summary>The file in the IMG folder, else in the first search folder that has it.</summary>
    private static string FindImageFile(string strFile)
    {
      string strPath = Path.Combine(DriveUtil.IMGPfad(), strFile);
      if (strFile.Length == 0 || File.Exists(strPath)) return strPath;
      foreach (string strDir in m_listSearchPath)
      {
        string strOther = Path.Combine(strDir, strFile);
        if (File.Exists(strOther)) return strOther;
      }
      return strPath;
    }
  }
}
