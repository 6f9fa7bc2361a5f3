using System;
using System.Collections;
using System.Collections.Generic;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.E33_Utils.GrafPro.Text;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.DbUtils;

namespace IXRIRIO.GrafPro.Datentypen
{
  /// <summary>
  /// A data object of the plant with BACnet properties (signal, parameter, schedule, calendar):
  /// columns id, name, Kommentar, Text (multilingual texts as JSON), Einheit, Eigenschaften (the
  /// BACnet properties in Ixririo form, e.g. &lt;ANALOG_VALUE Units=".." /&gt;), Wert and idBACnet.
  /// </summary>
  [Serializable]
  public abstract partial class CSaGPItemDP : CSaGPItemTab, IBACnet_Object
  {
    [NonSerialized]
    private object m_oBACnetObj;

    protected CSaGPItemDP(CSaGProTabelle owner, Dictionary<string, string> werte)
      : base(owner, werte)
    {
    }

    public uint Id { get { return GetUInt("id"); } }

    public string Name
    {
      get { return Get("name"); }
      set { Set("name", value); }
    }

    public string Kommentar
    {
      get { return Get("Kommentar"); }
      set { Set("Kommentar", value); }
    }

    /// <summary>The multilingual texts (JSON, see SaTextExt).</summary>
    public string Text
    {
      get { return Get("Text"); }
      set { Set("Text", value); }
    }

    public string Einheit
    {
      get { return Get("Einheit"); }
      set { Set("Einheit", value); }
    }

    /// <summary>The BACnet properties (Ixririo form).</summary>
    public string Eigenschaften
    {
      get { return Get("Eigenschaften"); }
      set { Set("Eigenschaften", value); }
    }

    public string Wert
    {
      get { return Get("Wert"); }
      set { Set("Wert", value); }
    }

    #region IBACnet_Object
    public uint Object_Identifier { get { return Id; } }

    public string Object_Name
    {
      get { return Name; }
      set { Name = value; }
    }

    public BACnet_Object_Type Object_Type
    {
      get { return Eigenschaften.Trim().Length > 0 ? new Ixririo_BACnetXmlAtt(Eigenschaften).GetBACnetTyp() : BACnet_Object_Type.NONE; }
    }

    public string Object_Description
    {
      get { return Kommentar; }
      set { Kommentar = value; }
    }

    public object Get_ObjectText(string strTyp)
    {
      return SaTextExt.GetFromJsonStringEx(Text, strTyp, "", LangUtils.LanguageWithoutUpdate);
    }

    public bool Set_ObjectText(string strTyp, string strLang, string strText)
    {
      Text = SaTextExt.SetInsideJsonStringEx(Text, strTyp, strText, strLang);
      return true;
    }

    /// <summary>
    /// Takes a text item "typ" -> text (a KeyValuePair of strings) in the current language.
    /// </summary>
    public bool Set_ObjectText(object oTextItem)
    {
      if (!(oTextItem is KeyValuePair<string, string>)) return false;
      KeyValuePair<string, string> kvp = (KeyValuePair<string, string>)oTextItem;
      return Set_ObjectText(kvp.Key, LangUtils.LanguageWithoutUpdate, kvp.Value);
    }

    /// <summary>
    /// The value: a double for an analog object, an int (the state) for a binary or multi-state
    /// one, else the text.
    /// </summary>
    public object Present_Value
    {
      get
      {
        switch (Object_Type)
        {
          case BACnet_Object_Type.ANALOG_VALUE:
          case BACnet_Object_Type.ANALOG_INPUT:
          case BACnet_Object_Type.ANALOG_OUTPUT:
          case BACnet_Object_Type.IXRIRIO_ANALOG_T:
            return GpConvert.ToDouble(Wert);
          case BACnet_Object_Type.BINARY_VALUE:
          case BACnet_Object_Type.BINARY_INPUT:
          case BACnet_Object_Type.BINARY_OUTPUT:
          case BACnet_Object_Type.IXRIRIO_BINARY_T:
          case BACnet_Object_Type.MULTISTATE_VALUE:
          case BACnet_Object_Type.MULTISTATE_INPUT:
          case BACnet_Object_Type.MULTISTATE_OUTPUT:
            return GpConvert.ToInt(Wert);
        }
        return Wert;
      }
      set { Wert = value == null ? "" : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture); }
    }

    /// <summary>When the value was last changed: the object's <see cref="WertGeaendert"/>.</summary>
    public string Present_Value_Changed
    {
      get { return WertGeaendert; }
      set { WertGeaendert = value; }
    }

    public string Properties
    {
      get { return Eigenschaften; }
      set { Eigenschaften = value; }
    }

    /// <summary>True when the object can be written (parameters).</summary>
    public abstract bool RW { get; }

    /// <summary>'S' signal, 'P' parameter (its value is written to the controller), 'M' other values kept in the controller (the editing sheets and the Modbus slave registers tell signals by 'S').</summary>
    public abstract char MyTyp { get; }

    public uint IdBACnet
    {
      get { return GetUInt("idBACnet"); }
      set { SetId("idBACnet", value); }
    }

    public object BACnetObj
    {
      get { return m_oBACnetObj; }
      set { m_oBACnetObj = value; }
    }

    public virtual IBACnet_Object CreateWorkingCopy()
    {
      CSaGPItemDP copy = (CSaGPItemDP)MemberwiseClone();
      copy.m_werte = Werte;
      copy.m_owner = null;
      return copy;
    }

    /// <summary>
    /// Takes the values of the edited copy into the object (and so into its row of the plant); the
    /// number of values that changed.
    /// </summary>
    public virtual int UpdateWithWorkingCopy(CSaGPItemDP copy)
    {
      m_bLastUpdateBACnetDataChanged = false;
      if (copy == null) return 0;
      int n = 0;
      foreach (KeyValuePair<string, string> kvp in copy.Werte)
      {
        if (Get(kvp.Key) == kvp.Value) continue;
        Set(kvp.Key, kvp.Value);
        n++;
        if (kvp.Key == "name" || kvp.Key == "Kommentar" || kvp.Key == "Eigenschaften")
          m_bLastUpdateBACnetDataChanged = true;
      }
      return n;
    }

    public virtual int CountVerbindungen()
    {
      return 0;
    }

    /// <summary>
    /// Adds the properties of the BACnet type (defaults) that the object lacks; true when it changed.
    /// </summary>
    public bool MergeProperties(BacNetObjProperty prop, BitArray setMoreProp = null)
    {
      if (prop == null) return false;
      Ixririo_BACnetXmlAtt att = new Ixririo_BACnetXmlAtt(Eigenschaften.Trim().Length > 0 ? Eigenschaften : "<" + prop.Typ.ToString() + " />");
      bool bChanged = false;
      foreach (SaPropertyItem item in new Ixririo_BACnetXmlAtt(prop.ToString()).EnumBACnetProp())
      {
        if (!att.IsBACnetPropAvailable(item.Bezeichnung))
        {
          att.SetBACnetProp(item.Wert, item.Bezeichnung);
          bChanged = true;
        }
      }
      if (bChanged)
        Eigenschaften = att.BuildPropertyString();
      return bChanged;
    }

    /// <summary>True when the object is a BACnet object (it has a BACnet ID).</summary>
    public bool IsBACnet
    {
      get
      {
        if (IdBACnet != 0) return true;
        if (Eigenschaften.Trim().Length == 0) return false;
        Ixririo_BACnetXmlAtt att = new Ixririo_BACnetXmlAtt(Eigenschaften);
        return att.IsBACnetPropAvailable("BAC_ID") && GpConvert.ToUInt(att.GetBACnetProp("BAC_ID")) != 0;
      }
    }

    /// <summary>True when the controller offers the object as a Modbus slave register.</summary>
    public bool IsModbusSlave
    {
      get
      {
        if (Eigenschaften.Trim().Length == 0) return false;
        Ixririo_BACnetXmlAtt att = new Ixririo_BACnetXmlAtt(Eigenschaften);
        return att.IsBACnetPropAvailable("ModbusSlave") && GpConvert.ToBool(att.GetBACnetProp("ModbusSlave"));
      }
    }

    /// <summary>The user role that may change the object (property "Benutzerrolle"; name, number).</summary>
    public KeyValuePair<string, int> SecurityRole
    {
      get
      {
        string str = "";
        if (Eigenschaften.Trim().Length > 0)
        {
          Ixririo_BACnetXmlAtt att = new Ixririo_BACnetXmlAtt(Eigenschaften);
          if (att.IsBACnetPropAvailable("Benutzerrolle"))
            str = att.GetBACnetProp("Benutzerrolle");
        }
        return GrafProSecurityRoles.GetSecRoleUser(str.Length > 0 ? GpConvert.ToInt(str) : GrafProSecurityRoles.GetSecRoleDefault.Value);
      }
      set
      {
        Ixririo_BACnetXmlAtt att = new Ixririo_BACnetXmlAtt(Eigenschaften);
        att.SetBACnetProp(value.Value.ToString(), "Benutzerrolle");
        Eigenschaften = att.BuildPropertyString();
      }
    }
    #endregion

    public override string ToString()
    {
      return Name;
    }
  }
}
