using System.Diagnostics;
using System.IO;
using IXRIRIO.E33_Utils;
using IXRIRIO.GrafPro.WmBibliothek;

namespace IXRIRIO.GrafPro
{
  /// <summary>
  /// The connection of the object's controller and the help document (the half of the class the
  /// first commit lacks).
  /// </summary>
  public partial class SaBACnetGrafProContainer
  {
    /// <summary>
    /// How the controller of the object's device is connected: MS/TP when its property
    /// "BACnetVerbindung" says so, else Ethernet.
    /// </summary>
    public SaInterface.ModemTyp ConnectionTyp
    {
      get
      {
        XML_Geraet cpu = m_oBACnet == null ? null : SaHwTabUtils.FindXmlGeraet(m_oBACnet.IdDevice);
        SaProperty prop = cpu == null ? null : cpu.Eigenschaften.Find("BACnetVerbindung");
        if (prop != null && prop.Wert.Trim().ToUpper() == "MSTP")
          return SaInterface.ModemTyp.MSTP;
        return SaInterface.ModemTyp.ETHERNET;
      }
    }

    /// <summary>
    /// Opens the help document (a PDF in the program's documents) with the program the system has for it.
    /// </summary>
    public void ShowHelp(string strFile)
    {
      ContainerBACnetObjectAssocWithFB.OpenHelpFile(strFile);
    }
  }

  public partial class ContainerBACnetObjectAssocWithFB
  {
    public void ShowHelp(string strFile)
    {
      OpenHelpFile(strFile);
    }

    internal static void OpenHelpFile(string strFile)
    {
      if (string.IsNullOrEmpty(strFile)) return;
      string strPath = File.Exists(strFile) ? strFile : Path.Combine(DriveUtil.ProgrammPfad(), "Doku", strFile);
      if (File.Exists(strPath))
        Process.Start(strPath);
    }
  }
}
