using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;

namespace IXRIRIO.GrafPro.WmBibliothek
{
  public partial class XML_ModbusGeraet
  {
    /// <summary>The register blocks the device reads and writes (analog/binary), one property each
    /// with the items BlockAnfang, BlockEnde, Klasse: library sections AnaBlockTab, AnaWBlockTab,
    /// BinBlockTab, BinWBlockTab.</summary>
    public SaPropertyList m_AnaR_Blocks = new SaPropertyList();
    public SaPropertyList m_AnaW_Blocks = new SaPropertyList();
    public SaPropertyList m_BinR_Blocks = new SaPropertyList();
    public SaPropertyList m_BinW_Blocks = new SaPropertyList();

    /// <summary>Section name -> its attributes (library sections of the device).</summary>
    private Dictionary<string, Dictionary<string, string>> m_tabSections = new Dictionary<string, Dictionary<string, string>>();

    /// <summary>
    /// The device as a Modbus device (e.g. the Modbus side of a controller): its properties and
    /// channels copied.
    /// </summary>
    public XML_ModbusGeraet(XML_Geraet g)
      : base(g)
    {
      XML_ModbusGeraet mg = g as XML_ModbusGeraet;
      if (mg != null)
      {
        Register = CopyList(mg.Register);
        CopyBlocks(mg);
      }
    }

    private void InitBlocks(XmlElement el)
    {
      foreach (XmlNode node in el.ChildNodes)
      {
        XmlElement sect = node as XmlElement;
        if (sect == null) continue;
        Dictionary<string, string> atts = new Dictionary<string, string>();
        foreach (XmlAttribute att in sect.Attributes)
          atts[att.Name] = att.Value;
        m_tabSections[sect.Name] = atts;
        switch (sect.Name)
        {
          case "AnaBlockTab": m_AnaR_Blocks.Init(sect); break;
          case "AnaWBlockTab": m_AnaW_Blocks.Init(sect); break;
          case "BinBlockTab": m_BinR_Blocks.Init(sect); break;
          case "BinWBlockTab": m_BinW_Blocks.Init(sect); break;
          case "ListenParameter": m_ListenParameter = new SaPropertyList(); m_ListenParameter.Init(sect); break;
        }
      }
    }

    private void CopyBlocks(XML_ModbusGeraet g)
    {
      m_AnaR_Blocks = CopyList(g.m_AnaR_Blocks);
      m_AnaW_Blocks = CopyList(g.m_AnaW_Blocks);
      m_BinR_Blocks = CopyList(g.m_BinR_Blocks);
      m_BinW_Blocks = CopyList(g.m_BinW_Blocks);
      m_ListenParameter = g.m_ListenParameter == null ? null : CopyList(g.m_ListenParameter);
      foreach (KeyValuePair<string, Dictionary<string, string>> kvp in g.m_tabSections)
        m_tabSections[kvp.Key] = new Dictionary<string, string>(kvp.Value);
    }

    /// <summary>
    /// An attribute of a library section of the device (e.g. ("BinWBlockTab", "Zwingend")), else
    /// the item of the device property of that name; "" when neither has it.
    /// </summary>
    public string Eigenschaftswert(string strName, string strItem)
    {
      Dictionary<string, string> atts;
      string str;
      if (m_tabSections.TryGetValue(strName, out atts) && atts.TryGetValue(strItem, out str))
        return str;
      SaProperty prop = m_PropListStd.Find(strName);
      return prop != null ? prop.GetItemString(strItem) : "";
    }

    /// <summary>
    /// The item of a register template that holds the analog field (section AnaFelder of the
    /// library maps field names to item names; by default the field name itself).
    /// </summary>
    public string GetAnaFldName(string strFeld)
    {
      string str = Eigenschaftswert("AnaFelder", strFeld);
      return str.Length > 0 ? str : strFeld;
    }

    /// <summary>
    /// The item of a register template that holds the binary field (section BinFelder).
    /// </summary>
    public string GetBinFldName(string strFeld)
    {
      string str = Eigenschaftswert("BinFelder", strFeld);
      return str.Length > 0 ? str : strFeld;
    }

    /// <summary>True when the communication with the device is switched off (property KommSperre).</summary>
    public bool KommSperre
    {
      get { return GpConvert.ToBool(GetProp("KommSperre")); }
      set { SetProp("KommSperre", value ? "1" : "0"); }
    }

    /// <summary>The binary data points of the device that are linked (register -> coil).</summary>
    public ModbusCoilList GetLinkedCoils()
    {
      ModbusCoilList list = new ModbusCoilList();
      foreach (ModbusDpkt dp in SaHwTabUtils.ModbusListe())
        if (dp.IDGeraet == IdGeraet && dp.IDLink != 0 && !dp.IsAnalog)
          list[dp.Register] = new ModbusCoil(dp);
      return list;
    }

    /// <summary>The analog data points of the device that are linked (register -> holding).</summary>
    public ModbusHoldingList GetLinkedHoldings()
    {
      ModbusHoldingList list = new ModbusHoldingList();
      foreach (ModbusDpkt dp in SaHwTabUtils.ModbusListe())
        if (dp.IDGeraet == IdGeraet && dp.IDLink != 0 && dp.IsAnalog)
          list[dp.Register] = new ModbusHolding(dp);
      return list;
    }
  }

  public partial class ModbusDpkt
  {
    /// <summary>The data point of the plant the linked admin object points to (worked out when
    /// the symbol table is built).</summary>
    public uint dpLink;
    /// <summary>The kind of the link (1 = parameter).</summary>
    public uint Kng;
    /// <summary>The plan path of the linked object (lists).</summary>
    public string LinkedPlan = "";

    /// <summary>The register's name in the device's library template.</summary>
    public string Bezeichnung { get { return Xml_Prop != null ? Xml_Prop.Bezeichnung : RegisterString; } }

    /// <summary>The comment of the data point (option Kommentar, else the template's).</summary>
    public string Kommentar
    {
      get
      {
        string str = Options != null ? Options.GetItemString("Kommentar") : "";
        if (str.Length == 0 && Xml_Prop != null) str = Xml_Prop.GetItemString("Kommentar");
        return str;
      }
    }

    /// <summary>The name of the device the data point belongs to.</summary>
    public string ModulName { get { return m_Modbus != null ? m_Modbus.Name : ""; } }

    /// <summary>
    /// True for an analog register (the template's Format is a number, not BIT/BOOL; without
    /// template: a register from 30001 up).
    /// </summary>
    public bool IsAnalog
    {
      get
      {
        if (Xml_Prop == null) return Register >= 30001;
        string strFormat = Xml_Prop.GetItemString("Format").ToUpperInvariant();
        return strFormat != "BIT" && strFormat != "BOOL";
      }
    }

    /// <summary>The decimals of the value (template item NkStelle).</summary>
    public string NkStelle { get { return Xml_Prop != null ? Xml_Prop.GetItemString("NkStelle") : ""; } }
    public uint NkStelleUI { get { return GpConvert.ToUInt(NkStelle); } }

    /// <summary>The library template of the data point's device.</summary>
    public XML_ModbusGeraet Vorlage
    {
      get
      {
        CSaHwBibliothek lib = Globals.HwLib as CSaHwBibliothek;
        if (lib == null || m_Modbus == null) return null;
        return lib.Find(m_Modbus.IdBibl) as XML_ModbusGeraet;
      }
    }

    /// <summary>The position in a group of linked registers (option LfdNr, 1 = first).</summary>
    public uint Option_LfdNr
    {
      get { return Options != null ? Options.GetItemUInt("LfdNr") : 0; }
      set { SetOrRemove("LfdNr", value); }
    }

    /// <summary>The number of registers of a group (option Len, on its first register).</summary>
    public uint Option_Len
    {
      get { return Options != null ? Options.GetItemUInt("Len") : 0; }
      set { SetOrRemove("Len", value); }
    }

    private void SetOrRemove(string strName, uint uiValue)
    {
      if (uiValue == 0) RemoveOption(strName);
      else SetOption(strName, uiValue.ToString());
    }

    public void SetOption(string strName, string strValue)
    {
      if (Options == null) Options = new SaProperty("Options");
      Options.SetItemString(strName, strValue);
    }

    public void RemoveOption(string strName)
    {
      if (Options != null) Options.RemoveItem(strName);
    }

    public string ToString(float fValue) { return ToString((double)fValue); }
    public string ToString(float fValue, string sDecimalSeparator) { return ToString((double)fValue, sDecimalSeparator); }
    public string ToString(double dValue) { return ToString(dValue, "."); }

    /// <summary>The value with the data point's decimals.</summary>
    public string ToString(double dValue, string sDecimalSeparator)
    {
      string str = dValue.ToString("F" + NkStelleUI, CultureInfo.InvariantCulture);
      return str.Replace(".", sDecimalSeparator ?? ".");
    }
  }

  /// <summary>An analog data point of a Modbus device as the symbol table lists it.</summary>
  public partial class ModbusHolding
  {
    public ModbusDpkt ModbusDpkt;

    public ModbusHolding(ModbusDpkt dp) { ModbusDpkt = dp; }

    public uint Register { get { return ModbusDpkt.Register; } }
    public uint IDLink { get { return ModbusDpkt.IDLink; } }
    public uint Option_LfdNr { get { return ModbusDpkt.Option_LfdNr; } }
    public uint dpLink { get { return ModbusDpkt.dpLink; } set { ModbusDpkt.dpLink = value; } }
    public uint Kng { get { return ModbusDpkt.Kng; } set { ModbusDpkt.Kng = value; } }
  }

  /// <summary>A binary data point of a Modbus device as the symbol table lists it.</summary>
  public partial class ModbusCoil
  {
    public ModbusDpkt ModbusDpkt;

    public ModbusCoil(ModbusDpkt dp) { ModbusDpkt = dp; }

    public uint Register { get { return ModbusDpkt.Register; } }
    public uint IDLink { get { return ModbusDpkt.IDLink; } }
    public uint Option_LfdNr { get { return ModbusDpkt.Option_LfdNr; } }
    public uint dpLink { get { return ModbusDpkt.dpLink; } set { ModbusDpkt.dpLink = value; } }
    public uint Kng { get { return ModbusDpkt.Kng; } set { ModbusDpkt.Kng = value; } }
  }

  /// <summary>Register -> analog data point.</summary>
  public class ModbusHoldingList : SortedList<uint, ModbusHolding> { }

  /// <summary>Register -> binary data point.</summary>
  public class ModbusCoilList : SortedList<uint, ModbusCoil> { }

  /// <summary>Register -> data point.</summary>
  public class ModbusDpktRegList : SortedList<uint, ModbusDpkt> { }
}
