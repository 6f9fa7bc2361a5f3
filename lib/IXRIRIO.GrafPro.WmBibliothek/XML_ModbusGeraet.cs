using System.Collections.Generic;
using System.Xml;
using IXRIRIO.E33_Utils;

namespace IXRIRIO.GrafPro.WmBibliothek
{
  /// <summary>
  /// A Modbus device at a controller: its slave number (StationsNr), its connection (property
  /// Zuordnung: 0 = RTU, 1 = TCP), the register of its check data point (CheckDpReg) and the
  /// registers its library entry offers (Register: one property per register, item "Register" =
  /// number). Its data points (ModbusDpkt) are kept by SaHwTabUtils.
  /// </summary>
  public partial class XML_ModbusGeraet : XML_Geraet
  {
    public SaPropertyList Register = new SaPropertyList();

    public XML_ModbusGeraet(XmlElement el)
      : base(el)
    {
      XmlElement reg = el["Register"];
      if (reg != null)
        Register.Init(reg);
      InitBlocks(el);
    }

    public XML_ModbusGeraet(XML_ModbusGeraet g)
      : base(g)
    {
      Register = CopyList(g.Register);
      CopyBlocks(g);
    }

    public override XML_Geraet Clone()
    {
      return new XML_ModbusGeraet(this);
    }

    public string StationsNr
    {
      get { return GetProp("StationsNr"); }
      set { SetProp("StationsNr", value); }
    }

    public uint StationsNrUInt { get { return GpConvert.ToUInt(GetProp("StationsNr")); } }

    /// <summary>The register whose data point tells whether the device answers.</summary>
    public uint CheckDpReg { get { return GpConvert.ToUInt(GetProp("CheckDpReg")); } }

    /// <summary>True for a Romutec device (its registers come in blocks, see SaRomutecDpkt).</summary>
    public bool IsRomutec { get { return GpConvert.ToBool(GetProp("Romutec")); } }

    /// <summary>
    /// The template property of a register of the device (null when the library entry has none).
    /// </summary>
    public SaProperty FindRegister(uint uiRegister)
    {
      foreach (SaProperty prop in Register)
        if (GpConvert.ToUInt(prop.GetItemString("Register")) == uiRegister)
          return prop;
      return null;
    }

    /// <summary>
    /// Starts the device's data points afresh (they are read again from the plant).
    /// </summary>
    public void CopyListen()
    {
      SaHwTabUtils.RemoveModbusReg(IdGeraet);
    }

    /// <summary>
    /// The check data point (property CheckDpID) must be one of the device's data points; a link
    /// to another one is reset to 0.
    /// </summary>
    public void TestCheckDpLink()
    {
      uint uiCheck = GpConvert.ToUInt(GetProp("CheckDpID"));
      if (uiCheck == 0) return;
      foreach (ModbusDpkt dp in SaHwTabUtils.ModbusListe())
        if (dp.IDGeraet == IdGeraet && dp.ID == uiCheck)
          return;
      SetProp("CheckDpID", GpConvert.ToHex(0));
    }
  }

  /// <summary>
  /// The Modbus devices of a controller.
  /// </summary>
  public class ModbusGeraete : List<XML_ModbusGeraet>
  {
  }

  /// <summary>
  /// A data point of a Modbus device: its register, the plant data point it is linked to (IDLink)
  /// and its options. Xml_Prop is the register's entry of the device's library template.
  /// </summary>
  public partial class ModbusDpkt
  {
    public uint ID;
    public uint IDGeraet;
    public uint Register;
    public uint IDLink;
    public SaProperty Options;
    public SaProperty Xml_Prop;
    public XML_ModbusGeraet m_Modbus;

    public ModbusDpkt(XML_ModbusGeraet geraet, uint uiIdGeraet, uint uiId, uint uiRegister, uint uiIdLink, string strOptions)
    {
      m_Modbus = geraet;
      IDGeraet = uiIdGeraet;
      ID = uiId;
      Register = uiRegister;
      IDLink = uiIdLink;
      if (!string.IsNullOrEmpty(strOptions))
        Options = new SaProperty(strOptions);
      Xml_Prop = geraet != null ? geraet.FindRegister(uiRegister) : null;
    }

    public string RegisterString { get { return Register.ToString(); } }
  }

  /// <summary>
  /// Romutec devices: their registers form blocks of 16 (one block per module).
  /// </summary>
  public static class SaRomutecDpkt
  {
    public const uint BLOCK_SIZE = 16;

    /// <summary>
    /// Notes in the device's types (m_Typen, property "Bloecke") the blocks its data points use.
    /// </summary>
    public static void MakeBlockList(XML_ModbusGeraet geraet)
    {
      SortedSet<uint> blocks = new SortedSet<uint>();
      foreach (ModbusDpkt dp in SaHwTabUtils.ModbusListe())
        if (dp.IDGeraet == geraet.IdGeraet)
          blocks.Add(dp.Register / BLOCK_SIZE);
      if (geraet.m_Typen == null)
        geraet.m_Typen = new SaPropertyList();
      geraet.m_Typen.SetValue("Bloecke", string.Join(",", blocks));
    }
  }
}
