using System.Collections.Generic;
using System.IO;
using System.Xml;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;

namespace IXRIRIO.GrafPro.WmBibliothek
{
  /// <summary>
  /// The hardware library: the channel types (XML\Hardware\Kanaltypen.xml) and the devices (one
  /// file XML\Hardware\HW*.xml each, see <see cref="XML_Geraet"/>). A plant can bring Modbus
  /// devices of its own (folder Modbus of the plant, same file form), which LoadModbusPro adds.
  /// </summary>
  public partial class CSaHwBibliothek
  {
    private List<XML_Geraet> m_listGeraete = new List<XML_Geraet>();
    private List<XML_Geraet> m_listProjektGeraete = new List<XML_Geraet>();

    public static string BibliothekPfad()
    {
      return Path.Combine(DriveUtil.XMLPfad(), "Hardware");
    }

    /// <summary>
    /// Reads the library (channel types first: the channels of the devices name them).
    /// </summary>
    public static CSaHwBibliothek Load()
    {
      CSaHwBibliothek lib = new CSaHwBibliothek();
      string strPfad = BibliothekPfad();
      XML_EA.Kanaltypen = new XML_KanaltypListe();
      string strKanaltypen = Path.Combine(strPfad, "Kanaltypen.xml");
      if (File.Exists(strKanaltypen))
      {
        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.Load(strKanaltypen);
        XML_EA.Kanaltypen.Init(doc.DocumentElement);
      }
      if (Directory.Exists(strPfad))
      {
        string[] files = Directory.GetFiles(strPfad, "HW*.xml");
        System.Array.Sort(files, System.StringComparer.Ordinal);
        foreach (string strFile in files)
          lib.m_listGeraete.Add(ReadGeraet(strFile));
      }
      foreach (XML_Geraet g in lib.m_listGeraete)
        XML_Geraet.m_tabBiblTyp[g.NameBibl] = g.Typ;
      return lib;
    }

    private static XML_Geraet ReadGeraet(string strFile)
    {
      XmlDocument doc = new XmlDocument();
      doc.XmlResolver = null;
      doc.Load(strFile);
      return NoteFile(XML_Geraet.Create(doc.DocumentElement), strFile);
    }

    public List<XML_Geraet> Geraete
    {
      get
      {
        List<XML_Geraet> list = new List<XML_Geraet>(m_listGeraete);
        list.AddRange(m_listProjektGeraete);
        return list;
      }
    }

    /// <summary>
    /// The library device with that ID (or name); null when none.
    /// </summary>
    public XML_Geraet Find(string strIdBibl)
    {
      strIdBibl = (strIdBibl ?? "").Trim();
      foreach (XML_Geraet g in Geraete)
        if (g.IdBibl == strIdBibl)
          return g;
      foreach (XML_Geraet g in Geraete)
        if (g.NameBibl == strIdBibl)
          return g;
      return null;
    }

    /// <summary>
    /// Adds the Modbus devices of the plant in work (folder Modbus of the plant); true when it has some.
    /// </summary>
    public static bool LoadModbusPro(CSaHwBibliothek lib)
    {
      if (lib == null) return false;
      UnloadModbusPro(lib);
      string strDir = Path.Combine(Globals.ProjektPfad ?? "", "Modbus");
      if (string.IsNullOrEmpty(Globals.ProjektPfad) || !Directory.Exists(strDir)) return false;
      foreach (string strFile in Directory.GetFiles(strDir, "HW*.xml"))
      {
        XML_Geraet g = ReadGeraet(strFile);
        lib.m_listProjektGeraete.Add(g);
        XML_Geraet.m_tabBiblTyp[g.NameBibl] = g.Typ;
      }
      return lib.m_listProjektGeraete.Count > 0;
    }

    /// <summary>
    /// Removes the plant's own Modbus devices; true when there were some.
    /// </summary>
    public static bool UnloadModbusPro(CSaHwBibliothek lib)
    {
      if (lib == null || lib.m_listProjektGeraete.Count == 0) return false;
      lib.m_listProjektGeraete.Clear();
      return true;
    }
  }
}
