using System.Collections;
using System.Collections.Generic;
using System.Xml;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;

namespace IXRIRIO.GrafPro.WmBibliothek
{
  /// <summary>
  /// A channel type of the hardware library (analog input, binary output, ...): its key (Wert, e.g.
  /// "AE"), bit pattern and text. XML form (Hardware/Kanaltypen.xml): one element per type,
  /// <c>&lt;AE Bezeichnung="Analogeingang" Wert="AE" Bitmuster="0x00000001" StrTyp="AE"/&gt;</c>.
  /// </summary>
  public class XML_Kanaltyp
  {
    public string Wert = "";
    public uint uiBitmuster = 0;
    public string StrTyp = "";
    public string Bezeichnung = "";

    public XML_Kanaltyp()
    {
    }

    public XML_Kanaltyp(SaProperty prop)
    {
      Wert = prop.Wert.Length > 0 ? prop.Wert : prop.Name;
      uiBitmuster = GpConvert.ToUInt(prop.GetItemString("Bitmuster"));
      StrTyp = prop.GetItemString("StrTyp");
      Bezeichnung = prop.Bezeichnung;
    }

    /// <summary>The text of the type (StrTyp, a "$" key); translated when bTranslate.</summary>
    public string GetStrTyp(bool bTranslate)
    {
      string str = StrTyp.Length > 0 ? StrTyp : Wert;
      return bTranslate ? LangUtils.TranslateCond(str) : str;
    }
  }

  /// <summary>
  /// The channel types of the hardware library, found by key (Wert) or by text (StrTyp).
  /// </summary>
  public class XML_KanaltypListe : SaPropertyList
  {
    public new SaProperty this[string strWert]
    {
      get
      {
        if (strWert == null) return null;
        foreach (SaProperty prop in this)
          if (prop.Wert == strWert)
            return prop;
        return null;
      }
    }

    /// <summary>
    /// The key of the type with that text; null when none.
    /// </summary>
    public string FindWert(string strTyp)
    {
      foreach (SaProperty prop in this)
        if (prop.GetItemString("StrTyp") == strTyp || prop.Bezeichnung == strTyp)
          return prop.Wert;
      return null;
    }
  }

  /// <summary>
  /// A channel (input or output) of a device: number on the device (Kanalnummer), channel type,
  /// measuring range (Messbereich), process value range (Prozesswert), its process ID (PIO, the
  /// ID of the channel in the plant), the function block it is assigned to (FB, 0 = none) and
  /// further properties (m_PropList: Eigenname, Kommentar, BACnetID, Text0, Text1, ...).
  /// </summary>
  public partial class XML_EA : IfEaInfo
  {
    /// <summary>The channel types of the library (read by CSaHwBibliothek.Load).</summary>
    public static XML_KanaltypListe Kanaltypen = new XML_KanaltypListe();

    /// <summary>The channels of the plant by PIO (rebuilt by AnlageHwCfg.RebuildEaListe).</summary>
    public static Hashtable eaTab = new Hashtable();

    public string Kanalnummer = "";
    public string FixName = "";
    public XML_Kanaltyp Kanaltyp = new XML_Kanaltyp();
    public SaMessbereich Messbereich = new SaMessbereich();
    public SaProzesswert Prozesswert = new SaProzesswert();
    public SaPropertyList m_PropList = new SaPropertyList();
    private uint m_uiPIO = 0;
    private uint m_uiFB = 0;
    private XML_Geraet m_Parent = null;

    public XML_EA()
    {
    }

    /// <summary>
    /// A copy of the channel (without device).
    /// </summary>
    public XML_EA(XML_EA ea)
    {
      Kanalnummer = ea.Kanalnummer;
      FixName = ea.FixName;
      Kanaltyp = ea.Kanaltyp;
      Messbereich = (SaMessbereich)ea.Messbereich.Clone();
      Prozesswert = (SaProzesswert)ea.Prozesswert.Clone();
      foreach (SaProperty prop in ea.m_PropList)
        m_PropList.Add(new SaProperty(prop));
      m_uiPIO = ea.m_uiPIO;
      m_uiFB = ea.m_uiFB;
    }

    /// <summary>
    /// Reads a channel of the library: <c>&lt;EA Nr="1" Kanaltyp="AE" FixName="AE1" MbMin="0" MbMax="100" Dim="$dim_grad-C"&gt;</c>
    /// with its properties as child elements (Eigenname and Kommentar, when missing, are added empty).
    /// </summary>
    public XML_EA(XmlElement el)
    {
      Kanalnummer = el.GetAttribute("Nr");
      FixName = el.GetAttribute("FixName");
      InitKanal(el.GetAttribute("Kanaltyp"));
      Messbereich.Update(el.GetAttribute("MbMin"), el.GetAttribute("MbMax"), el.GetAttribute("Dim"));
      Prozesswert.Update(el.GetAttribute("PwMin"), el.GetAttribute("PwMax"));
      m_PropList.Init(el);
      // every channel can be named and commented in the plant
      if (FindProp("Eigenname") == null) Eigenname = "";
      if (FindProp("Kommentar") == null) Kommentar = "";
    }

    public XML_Geraet Parent
    {
      get { return m_Parent; }
      set { m_Parent = value; }
    }

    /// <summary>The channel's process ID in the plant.</summary>
    public uint PIO { get { return m_uiPIO; } }

    /// <summary>The channel's ID (its PIO).</summary>
    public uint Id { get { return m_uiPIO; } }

    public void SetPIO(uint uiPIO)
    {
      m_uiPIO = uiPIO;
    }

    /// <summary>The function block (I/O block) the channel is assigned to; 0 = none.</summary>
    public uint FB
    {
      get { return m_uiFB; }
      set { m_uiFB = value; }
    }

    /// <summary>
    /// Enters the channel under its PIO into the channel tables of the plant.
    /// </summary>
    public void UpdatePIO()
    {
      if (m_uiPIO == 0) return;
      eaTab[m_uiPIO] = this;
      SaHwTabUtils.UpdateEa(this);
    }

    /// <summary>
    /// Sets the channel type by its key; an unknown key leaves the type as it is.
    /// </summary>
    public void InitKanal(string strWert)
    {
      SaProperty prop = Kanaltypen[strWert];
      if (prop != null)
        Kanaltyp = new XML_Kanaltyp(prop);
      else if (!string.IsNullOrEmpty(strWert) && Kanaltyp.Wert.Length == 0)
        Kanaltyp = new XML_Kanaltyp { Wert = strWert, StrTyp = strWert };
    }

    /// <summary>
    /// Drops the properties that are not for the channel's type (a property's item "Typen" lists
    /// the channel types it is for, separated by ','; a property without it is for all).
    /// </summary>
    public void RemoveUnused()
    {
      m_PropList.RemoveAll(p =>
      {
        string strTypen = p.GetItemString("Typen");
        if (strTypen.Length == 0) return false;
        return System.Array.IndexOf(strTypen.Split(','), Kanaltyp.Wert) < 0;
      });
    }

    public SaProperty FindProp(string strName)
    {
      return m_PropList.Find(strName);
    }

    public void AddProp(SaProperty prop)
    {
      m_PropList.Add(prop);
    }

    private string GetPropWert(string strName)
    {
      SaProperty prop = m_PropList.Find(strName);
      return prop == null ? "" : prop.Wert;
    }

    private void SetPropWert(string strName, string strWert)
    {
      SaProperty prop = m_PropList.Find(strName);
      if (prop == null)
      {
        prop = new SaProperty(strName);
        prop.SetItemString(SaProperty.ATT_WERT, strWert);
        m_PropList.Add(prop);
      }
      else
        prop.Wert = strWert;
    }

    /// <summary>The name the user gave the channel ("" = none).</summary>
    public string Eigenname
    {
      get { return GetPropWert("Eigenname"); }
      set { SetPropWert("Eigenname", value ?? ""); }
    }

    public string Kommentar
    {
      get { return GetPropWert("Kommentar"); }
      set { SetPropWert("Kommentar", value ?? ""); }
    }

    /// <summary>The ID of the channel's BACnet object (0 = none).</summary>
    public uint BACnetID
    {
      get { return GpConvert.ToUInt(GetPropWert("BACnetID")); }
      set { SetPropWert("BACnetID", GpConvert.ToHex(value)); }
    }

    #region IfEaInfo
    public uint FbID { get { return m_uiFB; } }

    public object DeviceTyp()
    {
      return new SaInterface.BAC_DEVICE_TYPE(m_Parent != null ? m_Parent.NameBibl : "", Kanaltyp.Wert);
    }

    /// <summary>The factor of the channel's resolution (property "ResolutionFactor"; default 1000).</summary>
    double IfEaInfo.ResolutionFactor
    {
      get
      {
        string str = ResolutionFactor;
        return str.Length > 0 ? GpConvert.ToDouble(str) : 1000;
      }
    }

    public float Min() { return GpConvert.ToFloat(Messbereich.sMin); }

    public float Max() { return GpConvert.ToFloat(Messbereich.sMax); }

    public string UnitText() { return LangUtils.TranslateCond(Messbereich.sDim); }

    public string Text0 { get { return GetPropWert("Text0"); } }

    public string Text1 { get { return GetPropWert("Text1"); } }
    #endregion
  }

  /// <summary>
  /// The channels of a device, also found by their number as text.
  /// </summary>
  public partial class XML_EAList : List<XML_EA>
  {
    public XML_EA this[string strKanalnummer]
    {
      get
      {
        foreach (XML_EA ea in this)
          if (ea.Kanalnummer == strKanalnummer)
            return ea;
        return null;
      }
    }
  }
}
