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

    /// <summary>The settings of the WebCtrl export (XML/ExportWebCtrl.xml); null when the export is not available.</summary>
    public static SaPropertyList WebCtrlProperties
    {
      get { return s_WebCtrlProperties ?? (s_WebCtrlProperties = ExportDefinition.LoadListe("ExportWebCtrl.xml")); }
      set { s_WebCtrlProperties = value; }
    }

    /// <summary>The definition table of the InTouch export (a Hashtable, XML/ExportInTouch.xml); the export is offered only with it.</summary>
    public static object ExportInTouchDef
    {
      get { return s_ExportInTouchDef ?? (s_ExportInTouchDef = ExportDefinition.LoadTabelle("ExportInTouch.xml")); }
      set { s_ExportInTouchDef = value; }
    }
    /// <summary>The DA server definitions of the InTouch export for 6610 stations (a Hashtable, XML/ExportDAS6610.xml).</summary>
    public static object ExportDAS6610
    {
      get { return s_ExportDAS6610 ?? (s_ExportDAS6610 = ExportDefinition.LoadTabelle("ExportDAS6610.xml")); }
      set { s_ExportDAS6610 = value; }
    }
    /// <summary>The DA server definitions of the InTouch export for BACnet (a SaPropertyList, XML/ExportDASBACnet.xml).</summary>
    public static object ExportDASBACnet
    {
      get { return s_ExportDASBACnet ?? (s_ExportDASBACnet = ExportDefinition.LoadListe("ExportDASBACnet.xml")); }
      set { s_ExportDASBACnet = value; }
    }
    private static SaPropertyList s_WebCtrlProperties;
    private static object s_ExportInTouchDef, s_ExportDAS6610, s_ExportDASBACnet;

    /// <summary>The hardware list of a 65xx project being imported.</summary>
    public static object HwList65xx;
  }
}
