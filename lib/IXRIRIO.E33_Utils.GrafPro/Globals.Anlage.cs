using System.IO;
using System.Windows.Forms;
using System.Xml;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.WmBibliothek;

namespace IXRIRIO.E33_Utils.GrafPro
{
  /// <summary>
  /// What the plant in work shares with the rest of the program, and the library's presets
  /// (data/XML/Vorgaben.xml: units, replacement texts, project-info template, archive folders,
  /// character sets), read the first time they are asked for.
  /// </summary>
  public static partial class Globals
  {
    public enum GPThemes { Normal = 0, XP = 1 }

    public static GPThemes GrafProTheme = GPThemes.Normal;

    /// <summary>
    /// The program's messenger (messages between the program's parts).
    /// </summary>
    public static GpMessenger GrafProMessenger = new GpMessenger();

    public static string AnlageName = "";
    public static string ProjektPfad = "";
    public static bool BACnetProject = false;
    public static bool OnlineBetrieb = false;
    public static bool ShowOnlineWarning = true;
    public static DialogResult BackupDlgResult = DialogResult.None;

    /// <summary>The project information of the plant (a SaProjektInfo).</summary>
    public static object ProjektInfo;
    /// <summary>The units of the plant (a SaDimensionListe).</summary>
    public static object DimensionList;
    /// <summary>The automation stations of the plant (Automationsstationen).</summary>
    public static object AS_Liste = new Automationsstationen();
    /// <summary>The devices of the plant (HwGeraete).</summary>
    public static object Geraete_Liste;
    /// <summary>The IDs of the data points shown in the display list (IdListe).</summary>
    public static object Dpkt_ID_Liste;
    /// <summary>The hardware library (CSaHwBibliothek).</summary>
    public static object HwLib;
    /// <summary>The root of the hardware tree (HwNode).</summary>
    public static object HwRoot;

    #region Vorgaben der Bibliothek
    private static bool m_bVorgabenGelesen = false;
    private static SaDimensionListe m_XML_DimensionList;
    private static Ersatztexte[] m_XML_Ersatztexte = new Ersatztexte[3];
    private static SaProjektInfo m_XML_ProjektInfo;
    private static SaPropertyList m_XML_Backup;
    private static SaZeichensatzListe m_Zeichensaetze;

    private static void ReadVorgaben()
    {
      if (m_bVorgabenGelesen) return;
      m_bVorgabenGelesen = true;
      m_XML_DimensionList = new SaDimensionListe();
      for (int i = 0; i < m_XML_Ersatztexte.Length; i++)
        m_XML_Ersatztexte[i] = new ErsatztexteExt();
      m_XML_ProjektInfo = new SaProjektInfo();
      m_XML_Backup = new SaPropertyList();
      m_Zeichensaetze = new SaZeichensatzListe();

      string strFile = Path.Combine(DriveUtil.XMLPfad(), "Vorgaben.xml");
      if (!File.Exists(strFile)) return;
      XmlDocument doc = new XmlDocument();
      doc.XmlResolver = null;
      doc.Load(strFile);
      foreach (XmlNode node in doc.DocumentElement.ChildNodes)
      {
        XmlElement el = node as XmlElement;
        if (el == null) continue;
        SaPropertyList list = new SaPropertyList();
        switch (el.Name)
        {
          case "Dimensionen":
            foreach (XmlNode n in el.ChildNodes)
            {
              XmlElement d = n as XmlElement;
              if (d == null) continue;
              SaDimension dim = new SaDimension(d.GetAttribute("Name"));
              dim.Text = d.HasAttribute("Text") ? d.GetAttribute("Text") : dim.Name;
              dim.BACnetID = GpConvert.ToInt(d.GetAttribute("BACnetID"));
              dim.Specification = d.GetAttribute("Specification");
              dim.ID = ((uint)IDKenner.IDK_DIMENSION << 24) | (uint)(dim.BACnetID & 0xFFFFFF);
              m_XML_DimensionList.Add(dim);
            }
            break;
          case "Ersatztexte":
            int iNr = GpConvert.ToInt(el.GetAttribute("Nr"));
            if (iNr >= 0 && iNr < m_XML_Ersatztexte.Length)
              m_XML_Ersatztexte[iNr].ReadXml(el);
            break;
          case "ProjektInfo":
            list.Init(el);
            m_XML_ProjektInfo = new SaProjektInfo(list);
            break;
          case "Backup":
            list.Init(el);
            m_XML_Backup = list;
            break;
          case "Zeichensaetze":
            list.Init(el);
            m_Zeichensaetze = new SaZeichensatzListe(list);
            break;
        }
      }
    }

    /// <summary>The units of the library (SaDimensionListe).</summary>
    public static object XML_DimensionList { get { ReadVorgaben(); return m_XML_DimensionList; } }

    /// <summary>The replacement texts of the library, 0..2 (Ersatztexte); null for another number.</summary>
    public static object XML_Ersatztexte(int iIndex)
    {
      ReadVorgaben();
      return (iIndex >= 0 && iIndex < m_XML_Ersatztexte.Length) ? m_XML_Ersatztexte[iIndex] : null;
    }

    /// <summary>The project-info template (SaProjektInfo).</summary>
    public static object XML_ProjektInfo { get { ReadVorgaben(); return m_XML_ProjektInfo; } }

    /// <summary>What a plant archive holds besides the plant file (SaPropertyList; "Verzeichnisse").</summary>
    public static object XML_Backup { get { ReadVorgaben(); return m_XML_Backup; } }

    /// <summary>The character sets (ZS_NAME_PROJ, ZS_ERSATZTEXT, ...).</summary>
    public static SaZeichensatzListe Zeichensaetze { get { ReadVorgaben(); return m_Zeichensaetze; } }
    #endregion
  }
}
