using System.Collections.Generic;
using System.IO;
using System.Xml;
using IXRIRIO.E33_Utils;

namespace IXRIRIO.GrafPro.WmBibliothek
{
  /// <summary>Names of device and channel properties the hardware side reads.</summary>
  public static partial class ELEM_NAME
  {
    public const string Io_Adr = "Io_Adr";
    public const string IOBaud = "IOBaud";
    public const string SlaveAdr = "SlaveAdr";
    public const string Symtab = "Symtab";
  }

  /// <summary>The Modbus role of a controller's serial interface (its property ModbusState).</summary>
  public enum MODBUS_STATES_RS485 : uint
  {
    OFF = 0,
    MASTER_MODE = 1,
    SLAVE_MODE = 2,
    TCP_CLIENT_MODE = 3,
    /// <summary>The roles are set in the controller's Modbus extension.</summary>
    EXTENSION = 256
  }

  /// <summary>The channel types of the 6620 whose process values can be routed.</summary>
  public static class EA_6620_Kanaltypen
  {
    public const uint AI_6620 = 0x00000201;
    public const uint AO_6620 = 0x80000201;
  }

  public partial class XML_Geraet
  {
    private List<SaProzesswert> m_listProzesswerte = null;
    private bool m_bProzesswerteGelesen = false;

    /// <summary>
    /// The process values the device offers for routed channels (library section Prozesswerte:
    /// <c>&lt;PW Name="4-20mA" Min="0" Max="100" Dim="%"/&gt;</c>); null when it has none.
    /// </summary>
    public List<SaProzesswert> Prozesswerte
    {
      get
      {
        if (!m_bProzesswerteGelesen)
        {
          m_bProzesswerteGelesen = true;
          string strFile = FullXMLFilename;
          if (strFile.Length > 0 && File.Exists(strFile))
          {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(strFile);
            XmlElement sect = doc.DocumentElement["Prozesswerte"];
            if (sect != null)
            {
              m_listProzesswerte = new List<SaProzesswert>();
              foreach (XmlNode n in sect.ChildNodes)
              {
                XmlElement e = n as XmlElement;
                if (e == null) continue;
                SaProzesswert pw = new SaProzesswert();
                pw.Checked = e.GetAttribute("Name");
                pw.Update(e.GetAttribute("Min"), e.GetAttribute("Max"), e.GetAttribute("Dim"));
                m_listProzesswerte.Add(pw);
              }
            }
          }
        }
        return m_listProzesswerte;
      }
    }

    /// <summary>The process value of that name; null when none.</summary>
    public SaProzesswert GetFromProzesswerte(string strName)
    {
      List<SaProzesswert> list = Prozesswerte;
      return list == null ? null : list.Find(p => p.Checked == strName);
    }

    /// <summary>A controller of the kind its device type names (6610, 6620, else the plain one).</summary>
    private static XML_Zentralgeraet CreateZentralgeraet(XmlElement el)
    {
      XML_Zentralgeraet zg = new XML_Zentralgeraet(el);
      switch (zg.Geraetetyp)
      {
        case "6610": return new XML_6610(el);
        case "6620": return new XML_6620(el);
      }
      return zg;
    }
  }

  public partial class XML_Zentralgeraet
  {
    /// <summary>The time a ping of the controller may take (ms; 0 = it is not pinged).</summary>
    public int PingTimeout { get { return GpConvert.ToInt(GetProp("PingTimeout")); } }

    /// <summary>The serial interface of the controller's Modbus (property DevPort).</summary>
    public string DevPort
    {
      get
      {
        string str = GetProp("DevPort");
        return str.Length > 0 ? str : "/dev/ttyS1";
      }
    }

    /// <summary>The controller reads its project texts as UTF-8 JSON.</summary>
    public bool SupportCpuUtf8_JsonFormat { get { return GpConvert.ToBool(GetProp("SupportCpuUtf8_JsonFormat")); } }

    /// <summary>The controller takes the Modbus assignment file (modassignment.json).</summary>
    public bool SupportCpuModbusZuordnung { get { return GpConvert.ToBool(GetProp("SupportCpuModbusZuordnung")); } }

    /// <summary>The controller's Modbus is set by its Modbus extension (not by the old properties).</summary>
    public bool SupportNewModbusPropertyFormat { get { return GpConvert.ToBool(GetProp("SupportNewModbusPropertyFormat")); } }
  }

  /// <summary>A controller of type 6610.</summary>
  public class XML_6610 : XML_Zentralgeraet
  {
    public XML_6610(XmlElement el) : base(el) { }
    public XML_6610(XML_6610 g) : base(g) { }
    public override XML_Geraet Clone() { return new XML_6610(this); }
  }

  /// <summary>A controller of type 6620 (its analog channels can be routed to process values).</summary>
  public class XML_6620 : XML_Zentralgeraet
  {
    public XML_6620(XmlElement el) : base(el) { }
    public XML_6620(XML_6620 g) : base(g) { }
    public override XML_Geraet Clone() { return new XML_6620(this); }
  }

  public partial class XML_ModbusGeraet
  {
    /// <summary>The list parameters the device offers (library section ListenParameter: Reg, Len); null when none.</summary>
    public SaPropertyList m_ListenParameter = null;

    /// <summary>The device's properties.</summary>
    public SaPropertyList Kennwerte { get { return m_PropListStd; } }

    /// <summary>The data point of the plant that tells whether the device answers (property CheckDpID).</summary>
    public uint CheckDpID { get { return GpConvert.ToUInt(GetProp("CheckDpID")); } }
  }

  public partial class ModbusDpkt
  {
    /// <summary>A register the controller only writes (template item Zugriff = "W").</summary>
    public bool IsWriteOnly { get { return Xml_Prop != null && Xml_Prop.GetItemString("Zugriff").ToUpperInvariant() == "W"; } }
  }

  public partial class ModbusHolding
  {
    public static explicit operator ModbusDpkt(ModbusHolding h) { return h == null ? null : h.ModbusDpkt; }
  }

  public partial class ModbusCoil
  {
    public static explicit operator ModbusDpkt(ModbusCoil c) { return c == null ? null : c.ModbusDpkt; }
  }

  /// <summary>The data points of devices by their ID.</summary>
  public class ModbusDpktIDList : SortedList<uint, ModbusDpkt>
  {
    public void Merge(ModbusHoldingList list)
    {
      foreach (ModbusHolding h in list.Values)
        if (!ContainsKey(h.ModbusDpkt.ID)) Add(h.ModbusDpkt.ID, h.ModbusDpkt);
    }

    public void Merge(ModbusCoilList list)
    {
      foreach (ModbusCoil c in list.Values)
        if (!ContainsKey(c.ModbusDpkt.ID)) Add(c.ModbusDpkt.ID, c.ModbusDpkt);
    }
  }

  public partial class ModbusExtension
  {
    /// <summary>A copy of the extension (an empty one for null).</summary>
    public ModbusExtension(ModbusExtension other)
    {
      if (other == null) return;
      ModbusExtension copy = other.Clone();
      Version = copy.Version;
      Options = copy.Options;
      StationModbusSlave = copy.StationModbusSlave;
      Using = copy.Using;
      Configurations = copy.Configurations;
    }

    private bool Uses(string strRole)
    {
      string str;
      return Using != null && Using.TryGetValue(strRole, out str) && str != "0" && str.ToLowerInvariant() != "false";
    }

    /// <summary>The controller is a Modbus slave (RTU slave or TCP server).</summary>
    [Newtonsoft.Json.JsonIgnore]
    public bool IsModbusSlave { get { return Uses("Modbus_RTU_Slave") || Uses("Modbus_TCP_Server"); } }

    [Newtonsoft.Json.JsonIgnore]
    public bool IsModbusTcpClient { get { return Uses("Modbus_TCP_Client"); } }
  }

  public static partial class SaHwTabUtils
  {
    /// <summary>Drops the channel tables (the assignments changed); they are built again when asked for.</summary>
    public static void ClearLinkedEaTable()
    {
      ClearEaTable();
    }
  }

  public partial class XML_EA
  {
    /// <summary>The factor of the channel's resolution (property ResolutionFactor; "" = none).</summary>
    public string ResolutionFactor { get { return GetPropWert("ResolutionFactor"); } }

    /// <summary>The description of the channel (property Beschreibung, else its fixed name).</summary>
    public string Beschreibung
    {
      get
      {
        string str = GetPropWert("Beschreibung");
        return str.Length > 0 ? str : FixName;
      }
    }

    public bool IsBinary { get { return !IsAnalog && !IsCounter; } }
  }
}
