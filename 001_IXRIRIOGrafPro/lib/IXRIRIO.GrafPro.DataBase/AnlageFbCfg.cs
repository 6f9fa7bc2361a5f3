using System;
using System.Collections;
using System.Collections.Generic;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.Exception;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.CopyDaten;
using IXRIRIO.GrafPro.Datentypen;
using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.GrafPro.XmlFB;

namespace IXRIRIO.GrafPro.DataBase
{
  /// <summary>
  /// Copying a plan to the clipboard, the automatic names of a data point and the links of the
  /// Modbus objects (the half of the class the first commit lacks).
  /// </summary>
  public partial class AnlageFbCfg
  {
    /// <summary>
    /// The copy of a plan: its info, admin objects and blocks, the connections of its parameters
    /// and signals, copies of the data points they use and the Modbus registers these are linked to.
    /// </summary>
    public DataInPlan CopyPlanDataToSaClipboard(int iIdPlan)
    {
      DataInPlan ret = new DataInPlan(this, DataInPlan.enumTypCopy.CopyItems, m_oAnlage.Name, (uint)iIdPlan, m_oAnlage.ImagePfad);
      try
      {
        ret.listInfoObj.AddRange(INFO.GetAllInfoObjekteInPlan(iIdPlan));
        ret.tabInfoObj = DataInPlan.ConvertListToHashtable(ret.listInfoObj);
        ret.listAdmin.AddRange(AdminObj.GetAllAdminObjekteInPlan(iIdPlan));
        ret.tabAdmin = DataInPlan.ConvertListToHashtable(ret.listAdmin);
        ret.listFB.AddRange(FB.GetAllFBsInPlan(iIdPlan));
        ret.tabFB = DataInPlan.ConvertListToHashtable(ret.listFB);
        ret.listConnectionPARA = PARA.GetAllParaConnectionInPlan((uint)iIdPlan, false);

        Hashtable tabAdminConnected = new Hashtable();
        foreach (CSaGPItemVerbindung v in SIG.GetAllVerbindungenInPlan(iIdPlan))
        {
          if (!ret.tabConnectionSIG.ContainsKey((uint)v.ID))
            ret.tabConnectionSIG.Add((uint)v.ID, new List<CSaGPItemVerbindung>());
          ((List<CSaGPItemVerbindung>)ret.tabConnectionSIG[(uint)v.ID]).Add(v);
          tabAdminConnected[(uint)v.IdQuelleFB] = null;
          tabAdminConnected[(uint)v.IdZielFB] = null;
        }

        foreach (CSaGPItemParameterConnection c in ret.listConnectionPARA)
          if (!ret.tabDP.ContainsKey(c.ID))
            ret.tabDP.Add(c.ID, new ItemDP());
        foreach (uint uiIdSig in ret.tabConnectionSIG.Keys)
          if (!ret.tabDP.ContainsKey(uiIdSig))
            ret.tabDP.Add(uiIdSig, new ItemDP());
        foreach (CSaGPItemAdminObjekt a in ret.listAdmin)
        {
          if (a.IdDP > 0 && !ret.tabDP.ContainsKey(a.IdDP))
            ret.tabDP.Add(a.IdDP, new ItemDP());
          if (!tabAdminConnected.ContainsKey((uint)a.ID))
            ret.tabNCAdmin[(uint)a.ID] = null;
        }
        SIG.CompleteCopyData(ret);
        PARA.CompleteCopyData(ret);

        foreach (ModbusDpkt mb in SaHwTabUtils.ModbusListe())
        {
          if (mb.IDLink == 0 || !ret.tabDP.ContainsKey(mb.IDLink) || ret.tabDpToModbus.ContainsKey(mb.IDLink)) continue;
          ret.tabDpToModbus.Add(mb.IDLink, new ItemDpToModbus
          {
            IdDP = mb.IDLink,
            Register = mb.Register,
            IdCpu = mb.m_Modbus != null ? mb.m_Modbus.CpuID : 0,
            GeraeteTyp = mb.m_Modbus != null ? mb.m_Modbus.NameBibl : ""
          });
        }
      }
      catch (Exception ex)
      {
        throw GPException.CastException(ex);
      }
      return ret;
    }

    /// <summary>
    /// The names the program gives the data point by itself: its default name and, for each pin
    /// of a block it is connected to, "&lt;block&gt;_&lt;pin&gt;".
    /// </summary>
    public List<string> BuildListAutoNamen(EnumAllUsedDpObjects used)
    {
      List<string> list = new List<string>();
      if (used == null || used.DP == null) return list;
      list.Add(SymTab.SymbTabValue.CreateDpDefaultName(used.DP.Object_Identifier));
      if (used.TAB == null) return list;
      foreach (DictionaryEntry de in used.TAB)
      {
        ItemBausteinHT ht = de.Value as ItemBausteinHT;
        CSaGPItemFunktionsbaustein fb = ht == null ? null : ht.Baustein as CSaGPItemFunktionsbaustein;
        if (fb == null) continue;
        foreach (string strPin in ht.PinNr.Keys)
        {
          int iNr = GpConvert.ToInt(strPin.Substring(1));
          string strBez = strPin[0] == 'I'
                          ? (fb.Input(iNr) != null ? fb.Input(iNr).Bezeichnung : null)
                          : (fb.Output(iNr) != null ? fb.Output(iNr).Bezeichnung : null);
          if (strBez != null)
          {
            string strName = fb.Name + "_" + strBez;
            if (!list.Contains(strName)) list.Add(strName);
          }
        }
      }
      return list;
    }

    /// <summary>
    /// The Modbus objects (admin ID -> object of the table) a register of a Modbus device is linked to.
    /// </summary>
    public ModLinkInfo BuildModLinkInfo(Hashtable tabModbus)
    {
      ModLinkInfo info = new ModLinkInfo();
      Hashtable tabLinked = new Hashtable();
      foreach (ModbusDpkt mb in SaHwTabUtils.ModbusListe())
        if (mb.IDLink != 0)
          tabLinked[mb.IDLink] = null;
      foreach (DictionaryEntry de in tabModbus)
        if (tabLinked.ContainsKey(de.Key))
          info.LinkedModbus[de.Key] = de.Value;
      return info;
    }
  }
}
