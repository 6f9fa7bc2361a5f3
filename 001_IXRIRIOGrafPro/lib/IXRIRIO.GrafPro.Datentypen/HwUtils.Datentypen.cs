using System.Collections;
using System.Collections.Generic;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.E33_Utils.GrafPro.Text;

namespace IXRIRIO.GrafPro.Datentypen
{
  /// <summary>
  /// The entries of a list parameter: number in the list (uint, 1..n) -> TabParaFieldItem.
  /// </summary>
  public class TabParaField : Hashtable
  {
    /// <summary>The number of entries.</summary>
    public uint NumItem { get { return (uint)Count; } }
  }

  public partial class TabParaFieldItem
  {
    /// <summary>The comment of the entry (its text DefaultKommentar in the current language).</summary>
    public string Kommentar
    {
      get { return SaTextExt.GetFromJsonStringEx(Text, "DefaultKommentar", "", LangUtils.LanguageWithoutUpdate); }
    }
  }

  public partial class CSaGProDatenpunkte
  {
    /// <summary>The data point of that ID; null when none.</summary>
    public CSaGPItemDatenpunkt GetDP(int iId)
    {
      return this[iId];
    }

    /// <summary>
    /// The data points used in the plans (keys of the table: plan IDs as uint): those of the
    /// plans and those connected to a block in one of them.
    /// </summary>
    public ArrayList GetAllDpInPlan(Hashtable tabPlanIds)
    {
      ArrayList list = new ArrayList();
      foreach (CSaGPItemDatenpunkt dp in GetListAllSig())
      {
        bool bIn = tabPlanIds.ContainsKey(dp.IdPM);
        if (!bIn)
          foreach (CSaGPItemVerbindung v in dp.EnumVerbindungen())
            if (v != null && (tabPlanIds.ContainsKey((uint)v.IdQuellePlan) || tabPlanIds.ContainsKey((uint)v.IdZielPlan)))
            {
              bIn = true;
              break;
            }
        if (bIn)
          list.Add(dp);
      }
      return list;
    }
  }

  public partial class CSaGProParameter
  {
    /// <summary>
    /// The parameters connected to a block in one of the plans (keys: plan IDs as uint):
    /// parameter ID -> its properties (bEigenschaften) or the parameter.
    /// </summary>
    public Hashtable GetTabAllParaInPlan(Hashtable tabPlanIds, bool bEigenschaften)
    {
      Hashtable tab = new Hashtable();
      foreach (CSaGPItemParameter para in GetListAllPara())
        foreach (CSaGPItemParameterConnection c in para.EnumConnection())
          if (tabPlanIds.ContainsKey(c.IdPM))
          {
            tab[para.ID] = bEigenschaften ? (object)para.Eigenschaften : para;
            break;
          }
      return tab;
    }
  }
}
