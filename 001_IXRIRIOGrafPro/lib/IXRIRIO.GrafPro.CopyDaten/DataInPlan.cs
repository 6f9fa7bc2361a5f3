using System.Collections;
using System.Collections.Generic;
using IXRIRIO.E33_Utils;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.Datentypen;
using SA_GProManageDpLib.Interface;

namespace IXRIRIO.GrafPro.CopyDaten
{
  /// <summary>
  /// What is copied (a plan or a level of the process model) and where from.
  /// </summary>
  [System.Serializable]
  public class DataInItem
  {
    [System.NonSerialized]
    protected IAnlageFbCfg_Basis m_oFbCfg;

    public string AnlagenName = "";
    public uint PlanIDFromCopy;
    public string ImagePath = "";
    /// <summary>The project info of the plant copied from (its versions).</summary>
    [System.NonSerialized]
    public SaPropertyList ProjektInfo;

    public DataInItem(object oFbCfg, string strAnlagenName, uint uiPlanId, string strImagePath)
    {
      m_oFbCfg = oFbCfg as IAnlageFbCfg_Basis;
      AnlagenName = strAnlagenName ?? "";
      PlanIDFromCopy = uiPlanId;
      ImagePath = strImagePath ?? "";
    }

    public override string ToString()
    {
      string strPfad = "";
      try { strPfad = m_oFbCfg != null ? m_oFbCfg.FullPathFromPlanID((int)PlanIDFromCopy) : ""; }
      catch (System.Exception) { }
      return strPfad.Length > 0 ? strPfad : AnlagenName + " [0x" + PlanIDFromCopy.ToString("X8") + "]";
    }
  }

  /// <summary>A data point the copied plan uses, with a copy of the data point (Item).</summary>
  [System.Serializable]
  public class ItemDP
  {
    public CSaGPItemDP Item;
  }

  /// <summary>A data point the copied plan links to a Modbus register.</summary>
  [System.Serializable]
  public class ItemDpToModbus
  {
    public uint IdDP;
    public uint Register;
    public uint NumRegister = 1;
    public uint IdCpu;
    /// <summary>The type of the Modbus device (its library name).</summary>
    public string GeraeteTyp = "";
  }

  /// <summary>Data point ID -> ItemDpToModbus of a copied plan.</summary>
  [System.Serializable]
  public class TabDpToModbus : Hashtable
  {
    public TabDpToModbus() { }

    protected TabDpToModbus(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
      : base(info, context)
    {
    }

    /// <summary>The (controller, device type) pairs the data points are linked to.</summary>
    public List<KeyValuePair<uint, string>> ListLogAdr()
    {
      List<KeyValuePair<uint, string>> list = new List<KeyValuePair<uint, string>>();
      foreach (ItemDpToModbus item in Values)
      {
        KeyValuePair<uint, string> kvp = new KeyValuePair<uint, string>(item.IdCpu, item.GeraeteTyp);
        if (!list.Contains(kvp)) list.Add(kvp);
      }
      return list;
    }

    /// <summary>Controller -> register -> null of the registers used.</summary>
    public Dictionary<uint, Dictionary<uint, object>> UsedRegister()
    {
      Dictionary<uint, Dictionary<uint, object>> tab = new Dictionary<uint, Dictionary<uint, object>>();
      foreach (ItemDpToModbus item in Values)
      {
        if (!tab.ContainsKey(item.IdCpu)) tab.Add(item.IdCpu, new Dictionary<uint, object>());
        for (uint i = 0; i < item.NumRegister; i++)
          tab[item.IdCpu][item.Register + i] = null;
      }
      return tab;
    }
  }

  /// <summary>
  /// The copy of a plan: its blocks, admin and info objects, the connections of its signals and
  /// parameters and copies of the data points they use.
  /// </summary>
  [System.Serializable]
  public partial class DataInPlan : DataInItem
  {
    public enum enumTypCopy { CopyItems = 0 }

    public enumTypCopy TypCopy;
    public List<CSaGPItemInfoObjekt> listInfoObj = new List<CSaGPItemInfoObjekt>();
    public Hashtable tabInfoObj = new Hashtable();
    public List<CSaGPItemAdminObjekt> listAdmin = new List<CSaGPItemAdminObjekt>();
    public Hashtable tabAdmin = new Hashtable();
    public List<CSaGPItemFunktionsbaustein> listFB = new List<CSaGPItemFunktionsbaustein>();
    public Hashtable tabFB = new Hashtable();
    public List<CSaGPItemParameterConnection> listConnectionPARA = new List<CSaGPItemParameterConnection>();
    /// <summary>Signal ID -> List&lt;CSaGPItemVerbindung&gt; of its connections in the plan.</summary>
    public Hashtable tabConnectionSIG = new Hashtable();
    /// <summary>Data point ID -> ItemDP.</summary>
    public Hashtable tabDP = new Hashtable();
    public TabDpToModbus tabDpToModbus = new TabDpToModbus();
    /// <summary>Admin objects not connected (admin ID -> null).</summary>
    public Hashtable tabNCAdmin = new Hashtable();

    public DataInPlan(object oFbCfg, enumTypCopy typ, string strAnlagenName, uint uiPlanId, string strImagePath)
      : base(oFbCfg, strAnlagenName, uiPlanId, strImagePath)
    {
      TypCopy = typ;
    }

    /// <summary>ID (uint) -> object of a list of blocks, admin or info objects.</summary>
    public static Hashtable ConvertListToHashtable<T>(List<T> list)
    {
      Hashtable tab = new Hashtable();
      foreach (T item in list)
      {
        uint uiId = 0;
        if (item is CSaGPItemFunktionsbaustein) uiId = (uint)(item as CSaGPItemFunktionsbaustein).ID;
        else if (item is CSaGPItemAdminObjekt) uiId = (uint)(item as CSaGPItemAdminObjekt).ID;
        else if (item is CSaGPItemInfoObjekt) uiId = (uint)(item as CSaGPItemInfoObjekt).ID;
        if (!tab.ContainsKey(uiId)) tab.Add(uiId, item);
      }
      return tab;
    }

    private bool SignalInOtherPlan(uint uiIdSig)
    {
      CSaGPItemDatenpunkt dp = m_oFbCfg == null ? null : m_oFbCfg.DP(uiIdSig) as CSaGPItemDatenpunkt;
      if (dp == null) return false;
      foreach (CSaGPItemVerbindung v in dp.EnumVerbindungen())
        if (v != null && (v.IdQuellePlan != (int)PlanIDFromCopy || v.IdZielPlan != (int)PlanIDFromCopy))
          return true;
      return false;
    }

    /// <summary>The signals of the plan that are also connected in another plan (ID -> null).</summary>
    public Hashtable GetTabSigInOtherPlan()
    {
      Hashtable tab = new Hashtable();
      foreach (uint uiIdSig in new ArrayList(tabConnectionSIG.Keys))
        if (SignalInOtherPlan(uiIdSig))
          tab[uiIdSig] = null;
      return tab;
    }

    /// <summary>The admin objects of the plan whose data point is connected in another plan (ID -> null).</summary>
    public Hashtable GetAdminAsscocInOtherPlan()
    {
      Hashtable tab = new Hashtable();
      foreach (CSaGPItemAdminObjekt a in listAdmin)
        if (a.IdDP != 0 && SignalInOtherPlan(a.IdDP))
          tab[(uint)a.ID] = null;
      return tab;
    }
  }

  /// <summary>IDs of the objects pasted ("X8" or "X8_Nr") -> null.</summary>
  public class PasteDataHashtable : Hashtable
  {
    public void AddPasteTable(PasteDataHashtable tab)
    {
      if (tab == null) return;
      foreach (DictionaryEntry de in tab)
        if (!ContainsKey(de.Key))
          Add(de.Key, de.Value);
    }
  }

  /// <summary>
  /// The copy of a level of the process model: the copies of the levels and plans below it.
  /// </summary>
  public class DataInAnlagenEbene : DataInItem
  {
    /// <summary>What pasting several plans shares: old -> new IDs and the signals of the plans.</summary>
    public class CopyHelper
    {
      public Hashtable tabOldIdToNewId = new Hashtable();
      public Hashtable tabSigInOtherPlan = new Hashtable();
      public Hashtable tabAdminInOtherPlan = new Hashtable();
      /// <summary>Signals that connect plans of the copy (ID -> null).</summary>
      public Hashtable tabSigInCopiedPlan = new Hashtable();
      /// <summary>Signals already made for such a signal (old ID -> new signal).</summary>
      public Hashtable tabCreateSigInCopiedPlan = new Hashtable();
    }

    public List<DataInItem> listData;

    public DataInAnlagenEbene(object oFbCfg, string strAnlagenName, uint uiIdKnoten, string strImagePath)
      : base(oFbCfg, strAnlagenName, uiIdKnoten, strImagePath)
    {
    }

    private void CollectPlans(DataInAnlagenEbene data, List<DataInPlan> list)
    {
      if (data.listData == null) return;
      foreach (DataInItem item in data.listData)
      {
        if (item is DataInPlan) list.Add((DataInPlan)item);
        else if (item is DataInAnlagenEbene) CollectPlans((DataInAnlagenEbene)item, list);
      }
    }

    /// <summary>
    /// The tables for pasting the plans of the level: signals used by more than one copied plan
    /// count as "in copied plan", signals and admin objects connected outside the copy as "in other plan".
    /// </summary>
    public CopyHelper CreateTabsObjectInOtherPlan(DataInAnlagenEbene data)
    {
      CopyHelper cph = new CopyHelper();
      List<DataInPlan> plans = new List<DataInPlan>();
      CollectPlans(data, plans);
      Hashtable tabPlansOfSig = new Hashtable();
      foreach (DataInPlan plan in plans)
      {
        foreach (uint uiSig in plan.tabConnectionSIG.Keys)
        {
          if (tabPlansOfSig.ContainsKey(uiSig)) cph.tabSigInCopiedPlan[uiSig] = null;
          else tabPlansOfSig[uiSig] = plan.PlanIDFromCopy;
        }
      }
      foreach (DataInPlan plan in plans)
      {
        foreach (DictionaryEntry de in plan.GetTabSigInOtherPlan())
          if (!cph.tabSigInCopiedPlan.ContainsKey(de.Key)) cph.tabSigInOtherPlan[de.Key] = null;
        foreach (DictionaryEntry de in plan.GetAdminAsscocInOtherPlan())
          cph.tabAdminInOtherPlan[de.Key] = null;
      }
      return cph;
    }
  }
}
