using System.Collections;
using System.Collections.Generic;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.E33_Utils.GrafPro.Text;

namespace IXRIRIO.GrafPro.Datentypen
{
  /// <summary>
  /// The entries of a list parameter: number in the list (uint, 1..n) -> TabParaFieldItem.
  /// </summary>
  [System.Serializable]
  public class TabParaField : Hashtable
  {
    private uint? m_uiNumItem;

    public TabParaField() { }

    protected TabParaField(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

    /// <summary>
    /// The number of entries the list has (1..NumItem); entries above it are kept until the list
    /// is taken over, so that a list made shorter and longer again gets its values back.
    /// </summary>
    public uint NumItem { get { return m_uiNumItem ?? (uint)Count; } }

    /// <summary>The fewest and most entries the list may have (properties min_item, max_item of the list).</summary>
    public uint MinItem = 2;
    public uint MaxItem = 32;

    public void UpdateNumItem(uint uiNumItem)
    {
      m_uiNumItem = uiNumItem;
    }
  }

  public partial class TabParaFieldItem
  {
    /// <summary>
    /// A new entry (not yet in the plant): its number in the list, its own ID (0 = one is given when
    /// the list is taken over), text, value, time of the value (unix time), properties and comment.
    /// </summary>
    public TabParaFieldItem(uint uiNr, uint uiItemId, string strText, string strWert, string strWertGeaendert, string strEigenschaften, string strKommentar)
      : base(null, null)
    {
      Set("Nr", uiNr.ToString());
      SetId("idItem", uiItemId);
      Text = strText;
      Wert = strWert;
      WertGeaendert = strWertGeaendert;
      Eigenschaften = strEigenschaften;
      if (!string.IsNullOrEmpty(strKommentar))
        Text = SaTextExt.SetInsideJsonStringEx(Text, "DefaultKommentar", strKommentar, LangUtils.LanguageWithoutUpdate);
    }

    /// <summary>The time the value was last changed (unix time).</summary>
    public string WertGeaendert
    {
      get { return Get("WertGeaendert"); }
      set { Set("WertGeaendert", value); }
    }

    /// <summary>A copy for an editor (changes stay in the copy).</summary>
    internal TabParaFieldItem CreateWorkingCopy()
    {
      return new TabParaFieldItem(null, Werte);
    }

    /// <summary>Takes the values of the edited copy (but not its list and number); the number of values changed.</summary>
    internal int UpdateWith(TabParaFieldItem copy)
    {
      int n = 0;
      foreach (KeyValuePair<string, string> kvp in copy.Werte)
      {
        if (kvp.Key == "id" || kvp.Key == "Nr" || Get(kvp.Key) == kvp.Value) continue;
        Set(kvp.Key, kvp.Value);
        n++;
      }
      return n;
    }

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
