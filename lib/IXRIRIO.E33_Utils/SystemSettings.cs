using System;
using System.Drawing;

namespace IXRIRIO.E33_Utils
{
  /// <summary>
  /// Settings of the desktop the program runs on.
  /// </summary>
  public static class SystemSettings
  {
    /// <summary>
    /// The screen's resolution in dots per inch (96 is the normal size; dialogs lay out larger
    /// buttons above it); false when it cannot be read.
    /// </summary>
    public static bool GetSystemDPIScaling(out int iDpiX, out int iDpiY)
    {
      iDpiX = iDpiY = 96;
      try
      {
        using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
        {
          iDpiX = (int)Math.Round(g.DpiX);
          iDpiY = (int)Math.Round(g.DpiY);
        }
        return true;
      }
      catch (System.Exception)
      {
        return false;
      }
    }
  }
}
