using System;
using System.Collections;
using System.Collections.Generic;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.DbUtils;
using SaPluginInterface;

namespace IXRIRIO.GrafPro.Datentypen
{
  public abstract partial class CSaGPItemDP
  {
    [NonSerialized]
    private bool m_bLastUpdateBACnetDataChanged;

    /// <summary>The comment of earlier versions, to be taken into the texts (Text).</summary>
    public string ConvertKommentarToText { get { return Kommentar; } }

    /// <summary>True when the last UpdateWithWorkingCopy changed what the object shows as BACnet object (name, description, properties).</summary>
    public bool LastUpdateBACnetDataChanged { get { return m_bLastUpdateBACnetDataChanged; } }
  }

  /// <summary>An analog signal (BACnet type ANALOG_VALUE).</summary>
  [Serializable]
  public class CSaGPItemAnaSigDP : CSaGPItemDatenpunkt
  {
    internal CSaGPItemAnaSigDP(CSaGProTabelle owner, Dictionary<string, string> werte)
      : base(owner, werte)
    {
    }
  }

  /// <summary>A binary or multistate signal (BACnet type BINARY_VALUE, MULTISTATE_VALUE).</summary>
  [Serializable]
  public class CSaGPItemBinSigDP : CSaGPItemDatenpunkt
  {
    internal CSaGPItemBinSigDP(CSaGProTabelle owner, Dictionary<string, string> werte)
      : base(owner, werte)
    {
    }
  }

  public partial class CSaGPItemParameter
  {
    /// <summary>Writes all values of the parameter into its row of the plant.</summary>
    public void UpdateWithDBase()
    {
      if (m_owner != null) m_owner.WriteRow(m_werte);
    }
  }

  public partial class CSaGPItemParameterConnection
  {
    /// <summary>The connection's number among those of the parameter.</summary>
    public uint Sequence_Nr { get { return (uint)Sequence; } }
  }

  public partial class TabParaFieldItem
  {
    /// <summary>The comment of earlier versions, to be taken into the entry's text.</summary>
    public string ConvertKommentarToText { get { return Get("Kommentar"); } }
  }

  public partial class CSaGProItemKennlinie
  {
    /// <summary>The multilingual texts of the curve (JSON, see SaTextExt).</summary>
    public string Text
    {
      get { return Get("Text"); }
      set { Set("Text", value); }
    }

    /// <summary>The comment of earlier versions, to be taken into the texts.</summary>
    public string ConvertKommentarToText { get { return Kommentar; } }

    /// <summary>The user role that may change the curve (property "Benutzerrolle"; name, number).</summary>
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
        return new KeyValuePair<string, int>("Benutzerrolle", str.Length > 0 ? GpConvert.ToInt(str) : GrafProSecurityRoles.GetSecRoleDefault.Value);
      }
    }
  }

  public partial class CSaGProSchedule
  {
    /// <summary>The time programs whose IDs are keys of the table: ID (uint) -> time program.</summary>
    public Hashtable GetListAllScheduleFromTab(Hashtable tabIds)
    {
      Hashtable tab = new Hashtable();
      foreach (object key in tabIds.Keys)
      {
        CSaGPItemSchedule item = this[Convert.ToUInt32(key)];
        if (item != null) tab[item.ID] = item;
      }
      return tab;
    }
  }

  public partial class CSaGProCalendar
  {
    /// <summary>The calendars whose IDs are keys of the table: ID (uint) -> calendar.</summary>
    public Hashtable GetListAllCalenderFromTab(Hashtable tabIds)
    {
      Hashtable tab = new Hashtable();
      foreach (object key in tabIds.Keys)
      {
        CSaGPItemCalendar item = this[Convert.ToUInt32(key)];
        if (item != null) tab[item.ID] = item;
      }
      return tab;
    }
  }

  public partial class CSaGProBACnet
  {
    /// <summary>Deletes the BACnet objects whose IDs are keys of the table; the number deleted.</summary>
    public int DeleteBACnetObj(Hashtable tabIdBACnet)
    {
      int n = 0;
      foreach (object key in tabIdBACnet.Keys)
        n += DeleteRow(Convert.ToUInt32(key));
      return n;
    }
  }

  public partial class CSaGProParameter
  {
    /// <summary>The connections of the parameter (of the list parameter of an entry's ID too).</summary>
    public List<CSaGPItemParameterConnection> GetAllConnectionFromParameter(uint uiId)
    {
      List<CSaGPItemParameterConnection> list = GetConnections(uiId);
      if (list.Count == 0)
      {
        uint uiListe = GetLpIdFromElementId(uiId);
        if (uiListe != 0) list = GetConnections(uiListe);
      }
      return list;
    }

    /// <summary>Writes the entries of a list parameter (number -> entry) into the plant.</summary>
    public void SetParameterWerteFeld(TabParaField tabWerteFeld)
    {
      foreach (TabParaFieldItem item in tabWerteFeld.Values)
        m_Feld.WriteRow(item.Werte);
    }

    /// <summary>
    /// The stations a parameter (advised for its value) is read from: for the entries of the table
    /// that advise parameters, the stations of the plans of their connections (plan ID -> station).
    /// </summary>
    public void PrepareAdviseList(Hashtable tabAdvise, Hashtable tabPlanIDtoLogAdr)
    {
      foreach (object value in tabAdvise.Values)
      {
        IItemAdvisedDP item = value as IItemAdvisedDP;
        if (item == null || item.TypDP != IXRIRIO.GrafPro.Socket.TypItemAdvised.Parameter) continue;
        foreach (CSaGPItemParameterConnection c in GetAllConnectionFromParameter(item.ID))
        {
          object oStation = tabPlanIDtoLogAdr[c.IdPM];
          if (oStation != null && !item.TabLogAdr.ContainsKey(oStation))
            item.TabLogAdr.Add(oStation, item.CreateEmptyResultForAvisedDP());
        }
      }
    }

    /// <summary>
    /// The parameters used on more than one station: parameter ID -> AnalyseItem whose TabZiele are
    /// the stations of the plans of its connections (analyseInfo.TabPlanToStation); true when the
    /// plant has parameters.
    /// </summary>
    public bool CreateMultiUseInfo(AnalyseInfo analyseInfo, bool bAll)
    {
      List<CSaGPItemParameter> list = GetListAllPara();
      foreach (CSaGPItemParameter para in list)
      {
        AnalyseInfo.AnalyseItem item = new AnalyseInfo.AnalyseItem();
        foreach (CSaGPItemParameterConnection c in para.EnumConnection())
        {
          object oStation = analyseInfo.TabPlanToStation == null ? null : analyseInfo.TabPlanToStation[c.IdPM];
          if (oStation == null) continue;
          if (item.TabZiele.Count == 0) item.Quelle = (uint)oStation;
          item.TabZiele[(uint)oStation] = para.ID;
        }
        if (bAll || item.TabZiele.Count > 1)
          analyseInfo.TabQvDp[para.ID] = item;
      }
      return list.Count > 0;
    }

    internal static void Count(BACnet_Object_Type typ, ref int iCs, ref int iMs, ref int iSs, ref int iOs)
    {
      switch (typ)
      {
        case BACnet_Object_Type.ANALOG_VALUE:
        case BACnet_Object_Type.ANALOG_LIST: iCs++; break;
        case BACnet_Object_Type.MULTISTATE_VALUE:
        case BACnet_Object_Type.MULTISTATE_LIST: iMs++; break;
        case BACnet_Object_Type.BINARY_VALUE:
        case BACnet_Object_Type.BINARY_LIST: iSs++; break;
        default: iOs++; break;
      }
    }
  }

  public partial class CSaGProDatenpunkte
  {
    /// <summary>
    /// The stations a signal (advised for its value) is read from: for the entries of the table that
    /// advise signals, the station of the plan of its source block (plan ID -> station).
    /// </summary>
    public void PrepareAdviseList(Hashtable tabAdvise, Hashtable tabPlanIDtoLogAdr)
    {
      foreach (object value in tabAdvise.Values)
      {
        IItemAdvisedDP item = value as IItemAdvisedDP;
        if (item == null || item.TypDP != IXRIRIO.GrafPro.Socket.TypItemAdvised.Signal) continue;
        CSaGPItemDatenpunkt dp = this[(int)item.ID];
        if (dp == null) continue;
        object oStation = tabPlanIDtoLogAdr[SourcePlan(dp)];
        if (oStation != null && !item.TabLogAdr.ContainsKey(oStation))
          item.TabLogAdr.Add(oStation, item.CreateEmptyResultForAvisedDP());
      }
    }

    /// <summary>The plan of the block that sets the signal (connection 1), else its own plan.</summary>
    private static uint SourcePlan(CSaGPItemDatenpunkt dp)
    {
      foreach (CSaGPItemVerbindung v in dp.EnumVerbindungen())
        if (v != null && v.Nr == 1 && v.IdQuellePlan != 0)
          return (uint)v.IdQuellePlan;
      return dp.IdPM;
    }

    /// <summary>
    /// The signals used on other stations than the one that sets them: signal ID -> AnalyseItem
    /// (Quelle: the station of its source plan, TabZiele: the stations of the plans it goes to);
    /// true when the plant has signals.
    /// </summary>
    public bool CreateQvInfo(AnalyseInfo analyseInfo, bool bAll)
    {
      List<CSaGPItemDatenpunkt> list = GetListAllSig();
      foreach (CSaGPItemDatenpunkt dp in list)
      {
        object oQuelle = analyseInfo.TabPlanToStation == null ? null : analyseInfo.TabPlanToStation[SourcePlan(dp)];
        if (oQuelle == null) continue;
        AnalyseInfo.AnalyseItem item = new AnalyseInfo.AnalyseItem();
        item.Quelle = (uint)oQuelle;
        foreach (CSaGPItemVerbindung v in dp.EnumVerbindungen())
        {
          object oZiel = v == null ? null : analyseInfo.TabPlanToStation[(uint)v.IdZielPlan];
          if (oZiel != null) item.TabZiele[(uint)oZiel] = (uint)dp.ID;
        }
        if (bAll || item.TabZiele.Count > 0)
          analyseInfo.TabQvDp[(uint)dp.ID] = item;
      }
      return list.Count > 0;
    }
  }
}
