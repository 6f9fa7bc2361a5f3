using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace IXRIRIO.E33_Utils
{
  /// <summary>
  /// The program's images by file name (from the IMG folder beside the program); an image that is
  /// not there is a blank 16 x 16 placeholder. Each image is loaded once.
  /// </summary>
  public static partial class ImageLib
  {
    private static Dictionary<string, Image> m_tabImages = new Dictionary<string, Image>();

    public static Image GetInstanceImage(string strFile)
    {
      strFile = strFile ?? "";
      lock (m_tabImages)
      {
        Image img;
        if (m_tabImages.TryGetValue(strFile, out img))
          return img;
        string strPath = FindImageFile(strFile);
        try
        {
          if (strFile.Length > 0 && File.Exists(strPath))
            using (Image loaded = Image.FromFile(strPath))
              img = new Bitmap(loaded);
        }
        catch (System.Exception)
        {
          img = null;
        }
        if (img == null)
          img = new Bitmap(16, 16);
        m_tabImages[strFile] = img;
        return img;
      }
    }
  }
}
