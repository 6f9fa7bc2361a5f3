using System.Collections;
using System.Collections.Generic;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.CopyDaten;
using IXRIRIO.GrafPro.Datentypen;

namespace IXRIRIO.GrafPro.DataBase
{
  public partial class AnlageFbCfg
  {
    /// <summary>
    /// The copy of the objects of the plan selected in its view: tabSelected holds the IDs (uint) of
    /// the blocks, admin and info objects selected, and per signal the connection numbers (uint) of
    /// its links selected, per parameter the sequences (string) of its connections selected.
    /// </summary>
    public DataInPlan CopyPlanDataToSaClipboard(int iIdPlan, Hashtable tabSelected)
    {
      DataInPlan ret = CopyPlanDataToSaClipboard(iIdPlan);
      if (ret == null || tabSelected == null) return ret;
      ret.listFB.RemoveAll(fb => !tabSelected.ContainsKey((uint)fb.ID));
      ret.tabFB = DataInPlan.ConvertListToHashtable(ret.listFB);
      ret.listAdmin.RemoveAll(a => !tabSelected.ContainsKey((uint)a.ID));
      ret.tabAdmin = DataInPlan.ConvertListToHashtable(ret.listAdmin);
      ret.listInfoObj.RemoveAll(i => !tabSelected.ContainsKey((uint)i.ID));
      ret.tabInfoObj = DataInPlan.ConvertListToHashtable(ret.listInfoObj);
      ret.listConnectionPARA.RemoveAll(c => !(tabSelected[c.ID] is Hashtable) || !((Hashtable)tabSelected[c.ID]).ContainsKey(c.Sequence.ToString()));
      foreach (uint uiIdSig in new ArrayList(ret.tabConnectionSIG.Keys))
      {
        Hashtable tabNr = tabSelected[uiIdSig] as Hashtable;
        List<CSaGPItemVerbindung> list = (List<CSaGPItemVerbindung>)ret.tabConnectionSIG[uiIdSig];
        list.RemoveAll(v => tabNr == null || !tabNr.ContainsKey((uint)v.Nr));
        if (list.Count == 0) ret.tabConnectionSIG.Remove(uiIdSig);
      }
      Hashtable tabUsed = new Hashtable();
      foreach (CSaGPItemParameterConnection c in ret.listConnectionPARA) tabUsed[c.ID] = null;
      foreach (uint uiIdSig in ret.tabConnectionSIG.Keys) tabUsed[uiIdSig] = null;
      foreach (CSaGPItemAdminObjekt a in ret.listAdmin) tabUsed[a.IdDP] = null;
      foreach (uint uiId in new ArrayList(ret.tabDP.Keys))
        if (!tabUsed.ContainsKey(uiId)) ret.tabDP.Remove(uiId);
      return ret;
    }
  }
}
