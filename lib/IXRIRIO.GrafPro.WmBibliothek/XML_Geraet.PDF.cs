using System.Collections;
using System.Collections.Generic;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;

namespace IXRIRIO.GrafPro.WmBibliothek
{
  /// <summary>
  /// What the PDF lists ask of a device: its designation, comment, terminals, supply and what the
  /// statistics of the lists leave out. The features come from the device's properties
  /// (Kennwerte): Versorgung (the supply, e.g. "24 V AC") and StatistikIgnorieren (a mask of
  /// channel types the statistics of the lists do not count for the device).
  /// </summary>
  public partial class XML_Geraet : I_XML_GeraeteProperties
  {
    private ArrayList m_alKlemmen = null;

    /// <summary>The device's designation (its name).</summary>
    public string Bezeichnung { get { return Name; } }

    public string Kommentar
    {
      get { return GetProp("Kommentar"); }
      set { SetProp("Kommentar", value); }
    }

    /// <summary>The device's properties.</summary>
    public SaPropertyList Kennwerte { get { return m_PropListStd; } }

    /// <summary>The terminals of the device (XML_Klemme) as its library file lists them.</summary>
    public ArrayList m_Klemmen
    {
      get
      {
        if (m_alKlemmen == null)
          m_alKlemmen = XML_Klemme.ReadKlemmen(IdBibl);
        return m_alKlemmen;
      }
    }

    /// <summary>The channel on the terminal; null when none.</summary>
    public XML_EA FindEA(XML_Klemme klemme)
    {
      return (klemme == null || !klemme.IsEA) ? null : EaListe[klemme.m_strEA];
    }

    /// <summary>The supply of the device as the lists print it after "supply" (" 24 V AC"; "" when unknown).</summary>
    public string PowerSupply()
    {
      string str = GetProp("Versorgung");
      return str.Length > 0 ? " " + str : "";
    }

    /// <summary>
    /// Counts the device under its kind and type ("IO__6620", "BED_6615", ...) in the table
    /// (key -> count in [0]).
    /// </summary>
    public void CountDevice(ref Dictionary<string, int[]> tabCount)
    {
      string strKey = (IsBedienGeraet ? "BED_" : "IO__") + Geraetetyp;
      if (!tabCount.ContainsKey(strKey)) tabCount.Add(strKey, new int[1]);
      tabCount[strKey][0]++;
    }

    #region I_XML_GeraeteProperties
    public bool Use_AO_FAILSAFE { get { return GpConvert.ToBool(GetProp("Use_AO_FAILSAFE")); } }

    /// <summary>True when the system bus and supply terminals follow the terminal of that index.</summary>
    public bool CheckKlemmeBeforeAddInfo(int iIndex)
    {
      return iIndex >= 0 && iIndex < m_Klemmen.Count && ((XML_Klemme)m_Klemmen[iIndex]).m_bSystembus;
    }

    /// <summary>True when the statistics leave the device out for channels of these types.</summary>
    public bool IgnoreDeviceForFilterCondition(uint uiMaske)
    {
      return (GpConvert.ToUInt(GetProp("StatistikIgnorieren")) & uiMaske) != 0;
    }
    #endregion
  }

  public partial class XML_EA
  {
    /// <summary>The channel's signal name: the name given in the plant, else its fixed name.</summary>
    public string Name
    {
      get
      {
        string str = Eigenname;
        return str.Length > 0 ? str : FixName;
      }
    }

    /// <summary>The remark on the channel for the check of the wiring (property Check).</summary>
    public string Check
    {
      get { return GetPropWert("Check"); }
      set { SetPropWert("Check", value ?? ""); }
    }
  }

  public partial class ModbusExtension
  {
    [Newtonsoft.Json.JsonIgnore]
    public bool IsModbusRTU_Master { get { return Uses("Modbus_RTU_Master"); } }

    [Newtonsoft.Json.JsonIgnore]
    public bool IsModbusRTU_Slave { get { return Uses("Modbus_RTU_Slave"); } }

    /// <summary>The controller is a Modbus master (RTU master or TCP client).</summary>
    [Newtonsoft.Json.JsonIgnore]
    public bool IsModbusMaster { get { return Uses("Modbus_RTU_Master") || Uses("Modbus_TCP_Client"); } }
  }
}
