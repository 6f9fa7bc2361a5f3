using System.Collections.Generic;
using System.Xml;
using IXRIRIO.E33_Utils;

namespace IXRIRIO.GrafPro.WmBibliothek
{
  /// <summary>
  /// A device of the hardware library and, as a copy, of a plant. XML form (one file
  /// Hardware/HW*.xml per library device):
  /// <code>
  /// &lt;Geraet ID="1" Name="ZG_6610" Typ="Zentralgeraet" Version="1.0"&gt;
  ///   &lt;Kennwerte&gt; properties (Station, IpAdr, Io_Adr, BACnetDevice, BACnetID, ...) &lt;/Kennwerte&gt;
  ///   &lt;Kanaele&gt; &lt;EA Nr="1" Kanaltyp="AE" FixName="AE1"/&gt; ... &lt;/Kanaele&gt;
  ///   &lt;Typen/&gt; &lt;Modbus/&gt; &lt;Register/&gt; (Modbus devices)
  /// &lt;/Geraet&gt;
  /// </code>
  /// Typ is Zentralgeraet (controller), IoGeraet, Bediengeraet, ModbusGeraet or Modem.
  /// </summary>
  public partial class XML_Geraet
  {
    public const string TYP_ZENTRALGERAET = "Zentralgeraet";
    public const string TYP_IOGERAET = "IoGeraet";
    public const string TYP_BEDIENGERAET = "Bediengeraet";
    public const string TYP_MODBUSGERAET = "ModbusGeraet";
    public const string TYP_MODEM = "Modem";

    /// <summary>Library name -> device type, filled by the library.</summary>
    internal static Dictionary<string, string> m_tabBiblTyp = new Dictionary<string, string>();

    public string IdBibl = "";
    public string NameBibl = "";
    public string Typ = "";
    public string Version = "";
    public uint IdGeraet = 0;
    public uint IdAS = 0;
    public uint CpuID = 0;
    public SaPropertyList m_PropListStd = new SaPropertyList();
    public SaPropertyList m_Typen = null;
    public SaPropertyList m_PListModbus = new SaPropertyList();
    public ModbusExtension m_oModbusExt = null;
    public XML_EAList EaListe = new XML_EAList();

    public XML_Geraet()
    {
    }

    /// <summary>
    /// A copy of the device (its channels copied and owned by the copy).
    /// </summary>
    public XML_Geraet(XML_Geraet g)
    {
      IdBibl = g.IdBibl;
      NameBibl = g.NameBibl;
      Typ = g.Typ;
      Version = g.Version;
      IdGeraet = g.IdGeraet;
      IdAS = g.IdAS;
      CpuID = g.CpuID;
      m_PropListStd = CopyList(g.m_PropListStd);
      m_Typen = g.m_Typen == null ? null : CopyList(g.m_Typen);
      m_PListModbus = CopyList(g.m_PListModbus);
      if (g.m_oModbusExt != null)
        m_oModbusExt = g.m_oModbusExt.Clone();
      foreach (XML_EA ea in g.EaListe)
      {
        XML_EA copy = new XML_EA(ea);
        copy.Parent = this;
        EaListe.Add(copy);
      }
    }

    public XML_Geraet(XmlElement el)
    {
      IdBibl = el.GetAttribute("ID");
      NameBibl = el.GetAttribute("Name");
      Typ = el.GetAttribute("Typ");
      Version = el.GetAttribute("Version");
      foreach (XmlNode node in el.ChildNodes)
      {
        XmlElement child = node as XmlElement;
        if (child == null) continue;
        switch (child.Name)
        {
          case "Kennwerte": m_PropListStd.Init(child); break;
          case "Typen": m_Typen = new SaPropertyList(); m_Typen.Init(child); break;
          case "Modbus": m_PListModbus.Init(child); break;
          case "Kanaele":
            foreach (XmlNode n in child.ChildNodes)
            {
              XmlElement e = n as XmlElement;
              if (e == null) continue;
              XML_EA ea = new XML_EA(e);
              ea.Parent = this;
              EaListe.Add(ea);
            }
            break;
        }
      }
    }

    protected static SaPropertyList CopyList(SaPropertyList list)
    {
      SaPropertyList copy = new SaPropertyList();
      if (list != null)
        foreach (SaProperty prop in list)
          copy.Add(new SaProperty(prop));
      return copy;
    }

    public static bool NameIsZentralgeraet(string strNameBibl)
    {
      return TypOfName(strNameBibl) == TYP_ZENTRALGERAET;
    }

    public static bool NameIsIoGeraet(string strNameBibl)
    {
      return TypOfName(strNameBibl) == TYP_IOGERAET;
    }

    private static string TypOfName(string strNameBibl)
    {
      string strTyp;
      if (strNameBibl != null && m_tabBiblTyp.TryGetValue(strNameBibl.Trim(), out strTyp))
        return strTyp;
      return "";
    }

    /// <summary>The device's properties (Kennwerte).</summary>
    public SaPropertyList Eigenschaften { get { return m_PropListStd; } }

    protected string GetProp(string strName)
    {
      SaProperty prop = m_PropListStd.Find(strName);
      return prop == null ? "" : prop.Wert;
    }

    protected void SetProp(string strName, string strWert)
    {
      SaProperty prop = m_PropListStd.Find(strName);
      if (prop == null)
      {
        prop = new SaProperty(strName);
        prop.SetItemString(SaProperty.ATT_WERT, strWert ?? "");
        m_PropListStd.Add(prop);
      }
      else
        prop.Wert = strWert ?? "";
    }

    /// <summary>The device's name: the name given in the plant (Eigenname), else the library name.</summary>
    public string Name
    {
      get
      {
        string str = GetProp("Eigenname");
        return str.Length > 0 ? str : NameBibl;
      }
    }

    /// <summary>The station number (controllers; the station of the controller for other devices).</summary>
    public string Station
    {
      get { return GetProp("Station"); }
      set { SetProp("Station", value); }
    }

    public uint StationUInt
    {
      get { return GpConvert.ToUInt(GetProp("Station")); }
      set { SetProp("Station", value.ToString()); }
    }

    /// <summary>The logical address (module number) of the device at its controller (property LogAdr).</summary>
    public string LogAdr
    {
      get { return GetProp("LogAdr"); }
      set { SetProp("LogAdr", value); }
    }

    public uint LogAdrUInt
    {
      get { return GpConvert.ToUInt(GetProp("LogAdr")); }
      set { SetProp("LogAdr", value.ToString()); }
    }

    /// <summary>The IP address (controllers; property IpAdr).</summary>
    public string IpAdr
    {
      get { return GetProp("IpAdr"); }
      set { SetProp("IpAdr", value); }
    }

    public bool IsZentralgeraet { get { return Typ == TYP_ZENTRALGERAET; } }
    public bool IsIoGeraet { get { return Typ == TYP_IOGERAET; } }
    public bool IsBedienGeraet { get { return Typ == TYP_BEDIENGERAET; } }
    public bool IsModbus { get { return Typ == TYP_MODBUSGERAET; } }
    public bool IsModem { get { return Typ == TYP_MODEM; } }

    /// <summary>
    /// A copy of the device of its own kind.
    /// </summary>
    public virtual XML_Geraet Clone()
    {
      return new XML_Geraet(this);
    }

    /// <summary>
    /// A device of the kind its type names, read from the library.
    /// </summary>
    public static XML_Geraet Create(XmlElement el)
    {
      switch (el.GetAttribute("Typ"))
      {
        case TYP_ZENTRALGERAET: return CreateZentralgeraet(el);
        case TYP_IOGERAET: return new XML_IoGeraet(el);
        case TYP_BEDIENGERAET: return new XML_Bediengeraet(el);
        case TYP_MODBUSGERAET: return new XML_ModbusGeraet(el);
        case TYP_MODEM: return new XML_Modem(el);
      }
      return new XML_Geraet(el);
    }
  }

  /// <summary>
  /// A controller (central device) with its IP address, station number and BACnet device.
  /// </summary>
  public partial class XML_Zentralgeraet : XML_Geraet
  {
    public XML_Zentralgeraet(XmlElement el) : base(el) { }

    public XML_Zentralgeraet(XML_Zentralgeraet g) : base(g) { }

    public override XML_Geraet Clone()
    {
      return new XML_Zentralgeraet(this);
    }

    /// <summary>True when the controller is a BACnet device.</summary>
    public bool BACnetDevice
    {
      get { return GpConvert.ToBool(GetProp("BACnetDevice")); }
      set { SetProp("BACnetDevice", value ? "1" : "0"); }
    }

    /// <summary>The ID of the controller's BACnet device object (0 = none).</summary>
    public uint BACnetID
    {
      get { return GpConvert.ToUInt(GetProp("BACnetID")); }
      set { SetProp("BACnetID", GpConvert.ToHex(value)); }
    }
  }

  /// <summary>
  /// An I/O device at a controller.
  /// </summary>
  public partial class XML_IoGeraet : XML_Geraet
  {
    public XML_IoGeraet(XmlElement el) : base(el) { }

    public XML_IoGeraet(XML_Geraet g) : base(g) { Typ = TYP_IOGERAET; }

    public override XML_Geraet Clone()
    {
      return new XML_IoGeraet(this);
    }

    public static XML_IoGeraet CreateFrom_XML_Geraet(XML_Geraet g)
    {
      return new XML_IoGeraet(g);
    }
  }

  /// <summary>
  /// An operating unit at a controller.
  /// </summary>
  public partial class XML_Bediengeraet : XML_Geraet
  {
    public XML_Bediengeraet(XmlElement el) : base(el) { }

    public XML_Bediengeraet(XML_Geraet g) : base(g) { Typ = TYP_BEDIENGERAET; }

    public override XML_Geraet Clone()
    {
      return new XML_Bediengeraet(this);
    }

    public static XML_Bediengeraet CreateFrom_XML_Geraet(XML_Bediengeraet g)
    {
      return new XML_Bediengeraet(g);
    }
  }

  /// <summary>
  /// A modem: its phone numbers and connections (lists of property lists).
  /// </summary>
  public partial class XML_Modem : XML_Geraet
  {
    public SaPropertyListList Rufnummern = new SaPropertyListList("Rufnummern");
    public SaPropertyListList Verbindungen = new SaPropertyListList("Verbindungen");

    public XML_Modem(XmlElement el) : base(el) { }

    public XML_Modem(XML_Modem g)
      : base(g)
    {
      foreach (SaPropertyList list in g.Rufnummern) Rufnummern.Add(CopyList(list));
      foreach (SaPropertyList list in g.Verbindungen) Verbindungen.Add(CopyList(list));
    }

    public override XML_Geraet Clone()
    {
      return new XML_Modem(this);
    }
  }
}
