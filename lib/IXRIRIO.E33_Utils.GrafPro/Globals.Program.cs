namespace IXRIRIO.E33_Utils.GrafPro
{
  /// <summary>
  /// What the main program shares at run time: the licence state, the online state, the
  /// definition tables of the exports and clipboards.
  /// </summary>
  public static partial class Globals
  {
    /// <summary>The licence state shown in the title ("$DemoMode", "$LicenceWithLimit1", ...).</summary>
    public static string LicText = "";
    /// <summary>The licence's user.</summary>
    public static string LicUser = "";
    /// <summary>The licence level ("0" = demo mode).</summary>
    public static string LicWert = "0";
    /// <summary>How many central devices a plant may have ("1" in demo mode).</summary>
    public static string LicZG = "1";

    /// <summary>Going online was asked for and is not done yet.</summary>
    public static bool OnlineRequest = false;
    /// <summary>The online state the toolbar and the status polling show.</summary>
    public static bool OnlineStatus = false;
    /// <summary>Whether the online label is shown in the plans.</summary>
    public static bool ShowOnlineLabel = false;
    /// <summary>A system start runs.</summary>
    public static bool SystemstartAktiv = false;

    /// <summary>The I/O copied last (a SaEaClipboard).</summary>
    public static object EaClipboard;

    /// <summary>The settings of the WebCtrl export; null when the export is not available.</summary>
    public static SaPropertyList WebCtrlProperties;

    /// <summary>The definition table of the InTouch export (a Hashtable); the export is offered only with it.</summary>
    public static object ExportInTouchDef;
    /// <summary>The DA server definitions of the InTouch export for 6610 stations (a Hashtable).</summary>
    public static object ExportDAS6610;
    /// <summary>The DA server definitions of the InTouch export for BACnet (a SaPropertyList).</summary>
    public static object ExportDASBACnet;

    /// <summary>The hardware list of a 65xx project being imported.</summary>
    public static object HwList65xx;
  }
}
