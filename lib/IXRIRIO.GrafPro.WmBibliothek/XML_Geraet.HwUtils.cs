using System.Collections.Generic;
using IXRIRIO.E33_Utils;

namespace IXRIRIO.GrafPro.WmBibliothek
{
  public partial class CSaHwBibliothek
  {
    /// <summary>Library ID -> the file the device was read from.</summary>
    private static Dictionary<string, string> m_tabFiles = new Dictionary<string, string>();

    private static XML_Geraet NoteFile(XML_Geraet g, string strFile)
    {
      lock (m_tabFiles)
        m_tabFiles[g.IdBibl] = strFile;
      return g;
    }

    /// <summary>The library file of the device with that library ID; "" when unknown.</summary>
    public static string FileOf(string strIdBibl)
    {
      string strFile;
      lock (m_tabFiles)
        return m_tabFiles.TryGetValue(strIdBibl ?? "", out strFile) ? strFile : "";
    }
  }

  public partial class XML_Geraet
  {
    /// <summary>The device type (property Geraetetyp, e.g. "6620"; the library name when it has none).</summary>
    public string Geraetetyp
    {
      get
      {
        string str = GetProp("Geraetetyp");
        return str.Length > 0 ? str : NameBibl;
      }
    }

    /// <summary>True for the devices of the 66xx family (controllers and I/O modules).</summary>
    public bool Is66xx { get { return Geraetetyp.StartsWith("66"); } }

    /// <summary>The library file the device comes from.</summary>
    public string FullXMLFilename { get { return CSaHwBibliothek.FileOf(IdBibl); } }

    /// <summary>The hardware (I/O) address of the module at its controller (property Io_Adr).</summary>
    public string io_addr
    {
      get { return GetProp("Io_Adr"); }
      set { SetProp("Io_Adr", value); }
    }

    public uint io_addr_UI { get { return GpConvert.ToUInt(GetProp("Io_Adr")); } }

    public static bool NameIsBedienGeraet(string strNameBibl)
    {
      return TypOfName(strNameBibl) == TYP_BEDIENGERAET;
    }

    /// <summary>The text key of the kind of device (to translate).</summary>
    public string TextToTranslate()
    {
      switch (Typ)
      {
        case TYP_ZENTRALGERAET: return "$Zentralgeraet";
        case TYP_IOGERAET: return "$IoGeraet";
        case TYP_BEDIENGERAET: return "$Bediengeraet";
        case TYP_MODBUSGERAET: return "Modbus.Geraet";
        case TYP_MODEM: return "Modem.Geraet";
      }
      return NameBibl;
    }
  }

  public partial class XML_Zentralgeraet
  {
    /// <summary>True when the communication with the controller is switched off (property KommSperre).</summary>
    public bool KommSperre
    {
      get { return GpConvert.ToBool(GetProp("KommSperre")); }
      set { SetProp("KommSperre", value ? "1" : "0"); }
    }

    /// <summary>The number of the controller's own channels (0: it has no I/O of its own).</summary>
    public string Kanaele { get { return EaListe.Count.ToString(); } }
  }

  public partial class XML_Modem
  {
    /// <summary>The modem's name.</summary>
    public string Bezeichnung { get { return Name; } }
  }
}
