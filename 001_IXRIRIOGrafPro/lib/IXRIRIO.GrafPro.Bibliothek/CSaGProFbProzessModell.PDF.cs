using System.Collections;
using System.Collections.Generic;

namespace IXRIRIO.GrafPro.Bibliothek
{
  public partial class CSaGProItemFbProzessModell
  {
    /// <summary>The comment of the node (its text).</summary>
    public string Kommentar { get { return Text; } }

    /// <summary>The node's extra data ("AutoStat" marks the node of an automation station).</summary>
    public string extDaten { get { return Get("extDaten"); } set { Set("extDaten", value); } }
  }

  public partial class CSaGProFbProzessModell
  {
    /// <summary>
    /// The plans of the table (plan ID -> station number) that run on the station (0 = all);
    /// strOption "ConvertToInt" gives the plan IDs as int keys, else as uint.
    /// </summary>
    public Hashtable FilterTabPlanIDs(uint uiStation, Hashtable tabPlanIdToStation, string strOption)
    {
      Hashtable tab = new Hashtable();
      if (tabPlanIdToStation == null) return tab;
      bool bInt = strOption == "ConvertToInt";
      foreach (DictionaryEntry de in tabPlanIdToStation)
      {
        uint uiStationPlan = System.Convert.ToUInt32(de.Value);
        if (uiStation != 0 && uiStationPlan != uiStation) continue;
        uint uiPlan = System.Convert.ToUInt32(de.Key);
        if (bInt) tab[(int)uiPlan] = uiStationPlan;
        else tab[uiPlan] = uiStationPlan;
      }
      return tab;
    }
  }

  public partial class CSaGProFunktionsbausteine
  {
    /// <summary>The number of blocks in the plans of the table (null = all) whose definition is of that type.</summary>
    public int CountAllFBsInPlanListe(Hashtable tabPlan, System.Type typDef)
    {
      int n = 0;
      foreach (CSaGPItemFunktionsbaustein fb in GetAllFb())
        if (InPlanTable(tabPlan, (uint)fb.ID_Quelle) && fb.FbDef != null && typDef.IsInstanceOfType(fb.FbDef))
          n++;
      return n;
    }

    /// <summary>Block ID (int) -> block of the I/O blocks (definition XML_IO) in the plans of the table (null = all).</summary>
    public Hashtable GetAllIOsInPlanTable(Hashtable tabPlan)
    {
      Hashtable tab = new Hashtable();
      foreach (CSaGPItemFunktionsbaustein fb in GetAllFb())
        if (InPlanTable(tabPlan, (uint)fb.ID_Quelle) && fb.FbDef is XmlFB.XML_IO)
          tab[fb.ID] = fb;
      return tab;
    }
  }

  public partial class CSaGProAdminObjekte
  {
    /// <summary>
    /// Counts the Modbus references (admin objects RefModbus) in the plans of the table (null =
    /// all) and those of them linked to a data point; bOnlyLinked counts only linked ones.
    /// </summary>
    public void CountAllModbusReferenceInPlanListe(ref int iAll, ref int iUsed, Hashtable tabPlan, bool bOnlyLinked)
    {
      iAll = iUsed = 0;
      foreach (CSaGPItemAdminObjekt a in GetAll(tabPlan, "RefModbus"))
      {
        if (a.IdDP != 0) iUsed++;
        if (!bOnlyLinked || a.IdDP != 0) iAll++;
      }
    }
  }
}
