using System.Drawing;
using System.IO;

namespace IXRIRIO.E33_Utils
{
  public static partial class ImageLib
  {
    private static System.Collections.Generic.Dictionary<string, Icon> m_tabIcons = new System.Collections.Generic.Dictionary<string, Icon>();

    /// <summary>
    /// The icon of that name (name.ico in the image folders, else made from the image name.png);
    /// each icon is made once.
    /// </summary>
    public static Icon GProIcon(string strName)
    {
      strName = strName ?? "";
      lock (m_tabIcons)
      {
        Icon icon;
        if (m_tabIcons.TryGetValue(strName, out icon)) return icon;
        string strPath = FindImageFile(strName + ".ico");
        try
        {
          if (strName.Length > 0 && File.Exists(strPath))
            icon = new Icon(strPath);
        }
        catch (System.Exception)
        {
          icon = null;
        }
        if (icon == null)
          icon = Icon.FromHandle(((Bitmap)GetInstanceImage(strName + ".png")).GetHicon());
        m_tabIcons[strName] = icon;
        return icon;
      }
    }
  }
}
