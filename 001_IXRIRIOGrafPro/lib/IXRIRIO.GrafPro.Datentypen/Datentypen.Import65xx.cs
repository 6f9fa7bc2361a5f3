using System;
using System.Collections.Generic;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.DbUtils;
using IXRIRIO.GrafPro.XmlFB;

namespace IXRIRIO.GrafPro.Datentypen
{
  public partial class CSaGProDatenpunkte
  {
    /// <summary>
    /// The property string of a BACnet type of the library ("&lt;ANALOG_VALUE Units=.. /&gt;"); a
    /// type without properties gives the bare element of its type.
    /// </summary>
    internal static string PropertyString(BacNetObjProperty prop)
    {
      if (prop == null) return "";
      if (!string.IsNullOrEmpty(prop.Eigenschaften)) return prop.Eigenschaften;
      return "<" + XML_BACnet.ObjectTypeToString(prop.Typ) + " />";
    }

    /// <summary>
    /// A new signal of the port's signal type (its first BACnet type and that type's properties),
    /// with its default name, entered in the plant.
    /// </summary>
    public CSaGPItemDatenpunkt CreateNewDP(XML_TypBacNet typ)
    {
      BacNetObjProperty prop = typ == null ? null : typ.GetBacNetObjProperties(0);
      uint uiId = doGetNextFreeID(KennerFromTyp(prop == null ? BACnet_Object_Type.NONE : prop.Typ));
      Dictionary<string, string> werte = new Dictionary<string, string>();
      werte["id"] = GpConvert.ToHex(uiId);
      werte["name"] = SymTab.SymbTabValue.CreateDpDefaultName(uiId);
      werte["idPM"] = GpConvert.ToHex(0);
      werte["Eigenschaften"] = PropertyString(prop);
      werte["idBACnet"] = GpConvert.ToHex(0);
      WriteRow(werte);
      return this[(int)uiId];
    }
  }

  public partial class CSaGProParameter
  {
    /// <summary>
    /// A new parameter of the BACnet type with its properties, with its default name, entered in the
    /// plant; a list type gets as many entries as its property "item" says.
    /// </summary>
    public CSaGPItemParameter CreateNewParameter(BacNetObjProperty prop)
    {
      IDKenner k = KennerFromTyp(prop.Typ);
      uint uiId = doGetNextFreeID(k);
      string strEigenschaften = CSaGProDatenpunkte.PropertyString(prop);
      Dictionary<string, string> werte = new Dictionary<string, string>();
      werte["id"] = GpConvert.ToHex(uiId);
      werte["name"] = SymTab.SymbTabValue.CreateDpDefaultName(uiId);
      werte["Eigenschaften"] = strEigenschaften;
      werte["idBACnet"] = GpConvert.ToHex(0);
      WriteRow(werte);
      if (IsListe(k))
      {
        Ixririo_BACnetXmlAtt att = new Ixririo_BACnetXmlAtt(strEigenschaften);
        int iItems = att.IsBACnetPropAvailable("item") ? GpConvert.ToInt(att.GetBACnetProp("item")) : 0;
        for (int i = 1; i <= iItems; i++)
        {
          Dictionary<string, string> w = new Dictionary<string, string>();
          w["id"] = GpConvert.ToHex(uiId);
          w["Nr"] = i.ToString();
          w["idItem"] = GpConvert.ToHex(doGetNextFreeID(IDKenner.ListenParameterItem));
          m_Feld.WriteRow(w);
        }
      }
      return this[uiId];
    }
  }

  public partial class CSaGPItemParameter
  {
    /// <summary>
    /// A new connection of the parameter (the next sequence number) in the plan, to the block
    /// (0 = none yet), entered in the plant; Set gives it its input and drawing data.
    /// </summary>
    public CSaGPItemParameterConnection CreateNewConnection(uint uiIdPM, uint uiIdFB)
    {
      int iSequence = 1;
      foreach (CSaGPItemParameterConnection c in EnumConnection())
        iSequence = Math.Max(iSequence, c.Sequence + 1);
      CSaGPItemParameterConnection con = new CSaGPItemParameterConnection(null, ID, iSequence, uiIdPM, uiIdFB, 0, "", "");
      if (Para != null)
        Para.SetConnection(con);
      return con;
    }
  }

  public partial class CSaGPItemParameterConnection
  {
    /// <summary>
    /// Sets the block and its input the parameter is connected to, and the drawing data of the
    /// parameter ("Parameter;x;y") and of the line.
    /// </summary>
    public void Set(uint uiIdFB, int iEA, string strBauPlan, string strBauPlanVerb)
    {
      SetId("idFB", uiIdFB);
      Set("EA", iEA.ToString());
      Set("obauPlan", strBauPlan);
      Set("obauPlanVerb", strBauPlanVerb);
    }
  }

  public partial class CSaGProSchedule
  {
    /// <summary>
    /// A new time program (no station, switching nothing) with its default name, entered in the plant.
    /// </summary>
    public CSaGPItemSchedule CreateNewSchedule()
    {
      uint uiId = doGetNextFreeID(IDKenner.Schedule);
      Dictionary<string, string> werte = new Dictionary<string, string>();
      werte["id"] = GpConvert.ToHex(uiId);
      werte["name"] = SymTab.SymbTabValue.CreateDpDefaultName(uiId);
      werte["Eigenschaften"] = "<" + XML_BACnet.ObjectTypeToString(BACnet_Object_Type.SCHEDULE) + " />";
      werte["Station"] = "0";
      werte["ListOfObjectPropertyReferences"] = "()";
      werte["idBACnet"] = GpConvert.ToHex(0);
      WriteRow(werte);
      return this[uiId];
    }
  }
}
