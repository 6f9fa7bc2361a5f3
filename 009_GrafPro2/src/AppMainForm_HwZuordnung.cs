/*
 * Part of the main form that brings the current project up to date when hardware assignments are
 * deleted or a Modbus station changes, plus menu helpers for undo/redo state, language text and
 * the top menu. HwObjDeleted works through the deleted-assignment tables in fixed phases: BACnet
 * ids, schedule references, FB names with their auto-created data points, then admin objects. It
 * counts every change it makes, stores the project only when that count is above zero, and then
 * raises sync notifications for Modbus and BACnet. Both hardware routines collect their messages
 * in a StringBuilder and show them together in one modal dialog at the end. Menu items are
 * identified by a tag implementing I_TALString, whose IdTalStr() is the translation key; the
 * search, language and check-mark helpers all depend on that tag.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.Collections;
using System.Collections.Generic;

using SaPluginInterface;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.Datentypen;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.DbUtils;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.GrafPro.SymTab;
using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.GrafPro.XmlObjFactory;
using IXRIRIO.GrafPro.SharedDlg;

using E33Utils = IXRIRIO.E33_Utils.GrafPro;
using DataBase = IXRIRIO.GrafPro.DataBase;
using BACnet = IXRIRIO.GrafPro.BACnet;
using TabellenData = System.Collections.Hashtable;

namespace GrafPro2
{
  #region AppMainForm Class
  public partial class AppMainForm : Form, 
                                     IXRIRIO.E33_Utils.EventLog.IEventLogNotiy,
                                     E33Utils.IMessengerNotify, 
                                     IProjektDaten, 
                                     ISaPluginHost, 
                                     IAppForm, 
                                     E33Utils.Interface.IAppForm_Base, 
                                     IAppFormFunc,
                                     ISplashWindow,
                                     IXRIRIO.E33_Utils.EventLog.SaErrorMessageBox.IFrmGpErrorText
  {
    #region Hwoperation objekts are deleted

    /// <summary>
    /// Removes every reference to the deleted hardware assignments listed in HwObj; a null or empty
    /// HwObj does nothing. The progress bar moves through 0, 10, 20, 25, 40, 60 and 80, then climbs
    /// to 100 during the admin-object phase. An exception stops the remaining phases and skips both
    /// the store call and the sync notifications. Its message is added to the dialog text, and the
    /// progress bar is still reset.
    /// </summary>
    private void HwObjDeleted (HelperDeleteHwZuordnung HwObj)
    {
      if (HwObj != null && HwObj.Count > 0)
      {
        StringBuilder strBldName = new StringBuilder ();
        // Times the whole routine for the debug trace written at the end.
        IXRIRIO.E33_Utils.Timer.Stopwatch stw = new IXRIRIO.E33_Utils.Timer.Stopwatch ();
        stw.Start ();

        try
        {
          //check for changes in the data set 'Project'
          ////-------------------------------

          int iCntChgsPrjData = 0;

          ((IAppFormFunc) E33Utils.Globals.AppForm).SetProgressBar (0);

          // Every edit below changes the in-memory objects of this project; they are persisted
          // only by the store call near the end.
          DataBase.Anlage pPA = IXRIRIO.GrafPro.Daten.CurrentProjekt;

          //refresh all FBs
          ////-------------------------------
          HwInfo hwInfo = new HwInfo ();
          // The FBs and admin objects linked to the deleted I/O and Modbus entries are gathered
          // here, before phase 1 changes anything, and are handled in phases 3 and 4.
          Hashtable htFB = pPA.FbCfg.FB.GetAllFBsInTabIds (HwObj.TabEaAndModbus);
          ((IAppFormFunc) E33Utils.Globals.AppForm).SetProgressBar (10);

          //refresh all AdminObjects
          ////-------------------------------
          Hashtable htAO = pPA.FbCfg.AdminObj.GetAllAdminObjekteInTabIds (HwObj.TabEaAndModbus);
          ((IAppFormFunc) E33Utils.Globals.AppForm).SetProgressBar (20);


          //refresh EA objects
          ////-------------------------------
          Hashtable htLinkedEa = HwInfo.GetLinkedEa ();
          ((IAppFormFunc) E33Utils.Globals.AppForm).SetProgressBar (25);


          //
          // [1]
          // refresh BACnetObjects
          //
          // PA_EA ist das Master objekt und bleibt unverändert; bei einem EA wird die BACnetID 
          // der verknüpften Hardwarezuordnung auf 0 gesetzt.
          ////-------------------------------
          foreach (System.Collections.DictionaryEntry de in HwObj.TabBACnet)
          {
            // The kind of each key is read from the id itself. PA_EA keys are left unchanged, EA
            // keys clear the BACnet id on their linked EaInfo, and any other key is treated as a
            // data point whose BACnet id is cleared.
            IDKenner kennerHw = IdMgr.GetKennerFromID ((uint) de.Key);
            if (kennerHw == IDKenner.PA_EA)
            {
              // BACnet wird zum Master und bleibt unverändert
            }
            else if (kennerHw == IDKenner.EA)
            {
              // gehört zu einem PA-EA
              EaInfo eaInfo = htLinkedEa[(uint) de.Key] as EaInfo;
              // An EA with no entry in the linked-EA table is skipped and not counted.
              if (eaInfo != null)
              {
                eaInfo.BACnetID = 0;
                iCntChgsPrjData++;
              }
            }
            else
            {
              // Ids that don't resolve to a BACnet object give null through the as-cast and are
              // skipped.
              BACnet.IBACnet_Object ibacnetObj = pPA.FbCfg.DP ((uint) de.Key) as BACnet.IBACnet_Object;
              if (ibacnetObj != null)
              {
                ibacnetObj.IdBACnet = 0;
                iCntChgsPrjData++;
              }
            }
          }
          
          // BACnet objects belonging to Modbus are handled in one call, and its integer result is
          // added to the change counter.
          if (HwObj.TabBACnetMBS.Count > 0)
          {
            iCntChgsPrjData += pPA.BACnet.DeleteBACnetObj (HwObj.TabBACnetMBS);
          }
          ((IAppFormFunc) E33Utils.Globals.AppForm).SetProgressBar (40);



          //
          // [2]
          // refresh SCHEDULE object list associated by PA_CONT
          //
          //  HINWEIS:   Im derzeitigen Datenmodell liegen nur Zeitsteuerungskanäle unterhalb eines CONT!
          //             Daher wird hier die Zeitsteuerungsliste aktualisiert.
          //
          ////-------------------------------
          IDictionaryEnumerator iZpgmEntries = HwObj.TabZpgm.GetEnumerator ();
          // Each TabZpgm key is either a schedule itself, whose whole reference list is reset, or
          // a referencing object whose value is the schedule id; for the latter, only that
          // object's entry is removed from the schedule's list.
          while (iZpgmEntries.MoveNext ())
          {
            IDKenner kennerZpgm = IdMgr.GetKennerFromID ((uint) iZpgmEntries.Key);
            if (kennerZpgm == IDKenner.xtso_schedule)
            {
              // The schedule lookup is not checked for null, so an unknown id makes the next line
              // throw and the routine goes to the catch block.
              CSaGPItemSchedule schedule = pPA.FbCfg.Schedule[(uint) iZpgmEntries.Key];
              schedule.ListOfObjectPropertyReferences = "()||W";
              schedule.Station = 0;
              iCntChgsPrjData++;
            }
            else
            {
              uint kennerUse = (uint) iZpgmEntries.Key;
              uint idZpgm = (uint) iZpgmEntries.Value;

              CSaGPItemSchedule schedule = pPA.FbCfg.Schedule[idZpgm];
              // References are looked up by the lower 24 bits of the key; for example, key
              // 0x12345678 is searched as 0x00345678. If parsing returns null, the schedule is
              // left unchanged.
              Hashtable htSchedRefs = IXRIRIO.TimeprogrammEditor.ItemScheduleRef.ParseScheduleRefString (schedule.ListOfObjectPropertyReferences);
              if (htSchedRefs != null)
              {
                if (htSchedRefs.ContainsKey (kennerUse & 0x00FFFFFFu))
                {
                  htSchedRefs.Remove (kennerUse & 0x00FFFFFFu);
                  // The string is rebuilt and counted only when an entry was actually removed, so
                  // schedules without a matching reference count as unchanged.
                  schedule.ListOfObjectPropertyReferences = IXRIRIO.TimeprogrammEditor.ItemScheduleRef.CreateScheduleRefString (htSchedRefs);
                  iCntChgsPrjData++;
                }
              }
            }
          }
          ((IAppFormFunc) E33Utils.Globals.AppForm).SetProgressBar (60);


          //
          // [3]
          // refresh default names for the FB
          //
          ////-------------------------------
          if (htFB != null && htFB.Count > 0)
          {
            // For each affected FB, this unlinks it from its EA output, resets its name to the
            // generated default, and then renames its auto-created data points where their names
            // still look generated.
            IDictionaryEnumerator ienum = htFB.GetEnumerator ();
            while (ienum.MoveNext ())
            {
              CSaGPItemFunktionsbaustein fb = ienum.Value as CSaGPItemFunktionsbaustein;
              if (fb != null)
              {
                // 1. release the link of the FB to the physical output
                EaInfo anlEA = hwInfo.FindEAByFbID (fb.ID);
                if (anlEA != null)
                {
                  // Setting FbID to 0 releases the EA from the FB.
                  anlEA.FbID = 0;
                }

                // 2. Name of FB has default name if it isn't individual
                string fbDefaultName = SymbTabValue.CreateIoFBDefaultName (fb.ID, fb.IDBibFb);
                // Comparing first keeps FBs that already carry the default name out of the change
                // count.
                if (fb.Name != fbDefaultName)
                {
                  fb.Name = fbDefaultName;
                  iCntChgsPrjData++;
                }

                // 3. refresh automatically created DP - objects
                List<IoAutoCfgObj> listFbNew = SaIOCircuit.CreateListAutoCfgObj (pPA, fb, null);
                // A negative result drops the whole list, so none of this FB's data points are
                // renamed, and message Text2 is reported. A positive result reports Text3, but the
                // renaming still goes ahead.
                int rslt = pPA.FbCfg.FindUniqueNameWithTab (listFbNew);
                if (rslt < 0)
                {
                  listFbNew = null;
                  strBldName.AppendLine (LangUtils.Translate ("GrafPro.Meldung.Text2"));
                }
                else if (rslt > 0)
                {
                  strBldName.AppendLine (LangUtils.Translate ("GrafPro.Meldung.Text3"));
                }

                if (listFbNew != null && listFbNew.Count > 0)
                {
                  foreach (IoAutoCfgObj iao in listFbNew)
                  {
                    BACnet.IBACnet_Object ibacnetObj = pPA.FbCfg.DP ((uint) iao.IdDP) as BACnet.IBACnet_Object;
                    if (ibacnetObj != null)
                    {
                      if (iao.CanChgPortName)
                      {
                        // A data point name is replaced only when it still looks generated,
                        // meaning it ends with the port label or equals the default name built
                        // from its identifier; any other name the user set is kept.
                        if (ibacnetObj.Object_Name != iao.PortName)
                        {
                          if (ibacnetObj.Object_Name.EndsWith (iao.PortBezeichnung) ||
                              ibacnetObj.Object_Name == SymbTabValue.CreateDpDefaultName (ibacnetObj.Object_Identifier))
                          {
                            ibacnetObj.Object_Name = iao.PortName;
                            iCntChgsPrjData++;
                          }
                        }
                      }
                    }
                  }
                }
              }
            }
          }
          ((IAppFormFunc) E33Utils.Globals.AppForm).SetProgressBar (80);



          //
          // [4]
          // refresh all AdminObjects
          //
          ////-------------------------------
          if (htAO != null && htAO.Count > 0)
          {
            // This phase fills the bar from 80 to 100. With 8 objects, fdStep is 2.5, so after the
            // third object the value is 80 + Convert.ToInt32(7.5 + 0.5) = 88. After the eighth it
            // is 80 + Convert.ToInt32(20.5) = 100, because Convert rounds halves to even.
            double fdStep = 20.0 / htAO.Count;
            int iUnitsSv = 0;
            int iCntObjects = 0;

            IDictionaryEnumerator ienum = htAO.GetEnumerator ();
            while (ienum.MoveNext ())
            {
              CSaGPItemAdminObjekt aminObj = ienum.Value as CSaGPItemAdminObjekt;
              if (aminObj != null)
              {
                // A positive Modbus data point id means the admin object is still linked to
                // Modbus, so the link is cleared and the name is checked. Otherwise, only a
                // generated "AS…M" name is reset to the default.
                IXRIRIO.E33_Utils.uiUnion dpkID = HwInfo.Modbus_GetDpktID (aminObj.Object_Identifier);
                if (dpkID > 0)
                {
                  // The list of used data point objects is read before the link is cleared and is
                  // then passed to the name check below.
                  DataBase.AnlageFbCfg.EnumAllUsedDpObjects tal = pPA.FbCfg.GetAllUsedDpObjects (aminObj.IdDP, true);
                  // Clears the link without saving the Modbus configuration; a single save after
                  // the loop writes all the cleared links, so that save must stay after the loop.
                  HwInfo.Modbus_SetLink_Without_SaveModbus (dpkID, 0, 0);
                  iCntChgsPrjData++;

                  BACnet.IBACnet_Object ibacnetObj = pPA.FbCfg.DP (aminObj.IdDP) as BACnet.IBACnet_Object;
                  if (ibacnetObj != null)
                  {
                    string strNameVerb = null;
                    // When the current name is not accepted, the replacement returned in
                    // strNameVerb is assigned. This rename is not counted separately because the
                    // unlink just above was already counted.
                    bool rslt = pPA.FbCfg.IsNameVerbDpOK (out strNameVerb, aminObj.IdDP, tal);
                    if (rslt == false)
                    {
                      ibacnetObj.Object_Name = strNameVerb;
                    }
                  }
                }
                else
                {
                  BACnet.IBACnet_Object ibacnetObj = pPA.FbCfg.DP (aminObj.IdDP) as BACnet.IBACnet_Object;
                  if (ibacnetObj != null)
                  {
                    // convert name AS_XX_Mbb_........ to AS_XX_Mcc...............
                    // convert name AS_XX_McbbAZR_..... to AS_XX_Mcc...............
                    // omit other names here
                    string curObjName = ibacnetObj.Object_Name;
                    // Only object names starting with "AS" are reset, and only when they have "_M"
                    // at offset 4 or "M" at offset 3. Other names keep what the user set.
                    // A name too short for the checked offsets is left as it is.
                    if ((curObjName.Length >= 6) && (curObjName.Substring (0, 2) == "AS") && (curObjName.Substring (4, 2) == "_M") || // AS_XX_Mbb_........
                        (curObjName.Length >= 4) && (curObjName.Substring (0, 2) == "AS") && (curObjName.Substring (3, 1) == "M"))    // AS_XX_McbbAZR_.....
                    {
                      // Because && binds tighter than ||, either pattern matches. "AS01_Mxx"
                      // matches the first ("_M" at offset 4), "AS1MAB" matches the second ("M" at
                      // offset 3), and "ASxyz" matches neither and keeps its name.
                      ibacnetObj.Object_Name = SymbTabValue.CreateDpDefaultName (ibacnetObj.Object_Identifier);
                      iCntChgsPrjData++;
                    }
                  }
                }
              }

              // The counter advances for every entry, including ones that aren't admin objects, so
              // the bar reaches 100 after the last entry.
              iCntObjects++;
              int iUnitsNw = 80 + Convert.ToInt32 (iCntObjects * fdStep + 0.5);
              // The progress bar is updated only when the rounded value changes, which avoids
              // redundant UI calls when there are many objects.
              if (iUnitsSv != iUnitsNw)
              {
                ((IAppFormFunc) E33Utils.Globals.AppForm).SetProgressBar (iUnitsNw);
                iUnitsSv = iUnitsNw;
              }
            }
            // Writes the Modbus configuration once for all links cleared in the loop; this happens
            // only when there were admin objects.
            HwInfo.HwCfgSaveModbus ();
          }
          ((IAppFormFunc) E33Utils.Globals.AppForm).SetProgressBar (100);


          // Storing only when something was counted avoids saving an unchanged project.
          if (iCntChgsPrjData > 0)
          {
            pPA.store ("HwAssocDeleted");
          }
          
          // Modbus views are notified first, then BACnet views; both notifications are skipped
          // when an exception occurred.
          E33Utils.Globals.GrafProMessenger.RaiseSyncNotify(this, new E33Utils.SaPlugInEventArgs(E33Utils.EventHint.EVENT_REFRESH_MODBUS, null));
          E33Utils.Globals.GrafProMessenger.RaiseSyncNotify(this, new E33Utils.SaPlugInEventArgs(E33Utils.EventHint.EVENT_REFRESH_BACNET, null));
        }
        catch (Exception ex)
        {
          // The exception message is added to the same report as the naming messages rather than
          // being shown on its own.
          strBldName.AppendLine (ex.Message);
        }

        ((IAppFormFunc) E33Utils.Globals.AppForm).ResetProgressBar ();

        string sTimeMs = stw.GetSplitTimeInMilliseconds ().ToString ("f3");
        IXRIRIO.E33_Utils.Trace.GProTraceMsg.Debug.Send ("HwObjDeleted [" + sTimeMs + " ms]");

        // The report dialog appears only when at least one message was collected, and it blocks
        // until it is closed.
        if (strBldName.Length > 0)
        {
          FormShowRTF fsrtf = new FormShowRTF (
                    LangUtils.Translate ("GrafPro.AenderungEigenname"),
                    LangUtils.Translate ("GrafPro.AenderungEigennameHeader"),
                    strBldName.ToString ());
          fsrtf.ShowDialog ();
        }
      }
    }
    #endregion

    #region Name of MODBUS-Stations changed
    /// <summary>
    /// set names of used DP_objects
    /// </summary>
    /// <param name="geraetModbus"></param>
    private void ModbusStationsNrChanged (XML_ModbusGeraet geraetModbus)
    {
      // Renames the BACnet data points of the admin objects belonging to geraetModbus, using names
      // taken from a table built for that device. Each point that can't be renamed adds a line to
      // the report. This routine neither counts changes nor stores the project.
      StringBuilder strBldName = new StringBuilder ();
      IXRIRIO.E33_Utils.Timer.Stopwatch stw = new IXRIRIO.E33_Utils.Timer.Stopwatch ();
      stw.Start ();

      try
      {
        // 1. hole die Werte für M-Objekte zum <geraetModbus>
        TabellenData tabRegAdmin = HwInfo.GetTabAdminWithModbusRegisterName (geraetModbus);
        // tabRegAdmin maps a data point id to a table of register value and name; an empty table
        // skips all the renaming.
        if (tabRegAdmin.Count > 0)
        {
          DataBase.Anlage aktPrj = IXRIRIO.GrafPro.Daten.CurrentProjekt;
          // 2. hole die Administratorobjekte für <geraetModbus>
          Hashtable htAminObj = aktPrj.FbCfg.AdminObj.GetAllAdminObjekteInTabIds (tabRegAdmin);

          // 3. gehe über alle Administratorobjekte
          IDictionaryEnumerator ienum = htAminObj.GetEnumerator ();
          while (ienum.MoveNext ())
          {
            uint idDpkt = (uint) ienum.Key;
            // modInf is read only for object types that need a register, and it is not checked for
            // null.
            ModInfo modInf = HwInfo.Modbus_GetDpkt (idDpkt);

            // hole das Administatorobjekt
            CSaGPItemAdminObjekt aminObj = ienum.Value as CSaGPItemAdminObjekt;
            // hole das BACnetObjekt zum M-Datenpunkt
            BACnet.IBACnet_Object ibacnetObj = aktPrj.FbCfg.DP (aminObj.IdDP) as BACnet.IBACnet_Object;
            if (ibacnetObj != null)
            {
              // tabRegAdmin enthält alle M-Kanäle im ienum (BACnetID, Name)
              // holen des Registerwertes
              uint regValue;
              // Für diese Objekttypen wird der Name ohne Modbus-Register gesucht.
              if (  ibacnetObj.Object_Type == BACnet_Object_Type.DIGITAL_VALUE 
                 || ibacnetObj.Object_Type == BACnet_Object_Type.BINARY_VALUE
                 || ibacnetObj.Object_Type == BACnet_Object_Type.MULTISTATE_VALUE
                 || ibacnetObj.Object_Type == BACnet_Object_Type.ANALOG_VALUE
                 )
              {
                // For these four value types, the name comes from the entry stored under key
                // 0xFFFFFFFF instead of under a register value.
                regValue = 0xFFFFFFFF;
              }
              else
              {
                regValue = modInf.Register;
              }
              // im tabRegAdmin Hash den Namen nach BACnetID/Regwert holen und zuweisen
              string aminObjName = "";
              // Example: point 7 with register 40 takes its name from tabRegAdmin[7][40u]. The key
              // is a boxed uint, so it matches only keys that were stored as uint.
              if (tabRegAdmin.ContainsKey (idDpkt))
              {
                Hashtable tabNameAndRg = tabRegAdmin[idDpkt] as Hashtable;
                if (tabNameAndRg != null)
                {
                  if (tabNameAndRg.ContainsKey (regValue))
                  {
                    aminObjName = (string) tabNameAndRg[regValue];
                    if (aminObjName.Length > 0)
                    {
                      // A nonzero id is treated as the name already being used by another data
                      // point, so the rename is refused and reported instead.
                      uint idDP = aktPrj.FbCfg.FindUniqueName (aminObjName);
                      if (idDP != 0)
                      {
                        strBldName.AppendLine ("<" + ibacnetObj.Object_Name + "> ==> <" + aminObjName + "> Name nicht eindeutig");
                      }
                      else
                      {
                        ibacnetObj.Object_Name = aminObjName;
                      }
                    }
                    else
                    {
                      strBldName.AppendLine ("<" + ibacnetObj.Object_Name + "> ==> <" + aminObjName + "> Name ungültig");
                    }
                  }
                  else
                  {
                    strBldName.AppendLine ("<" + ibacnetObj.Object_Name + "> ==> <" + aminObjName + "> Name nicht gefunden");
                  }
                }
                else
                {
                  strBldName.AppendLine ("<" + ibacnetObj.Object_Name + "> ==> <" + aminObjName + "> Name nicht gefunden");
                }
              }
              else
              {
                strBldName.AppendLine ("<" + ibacnetObj.Object_Name + "> ==> <" + aminObjName + "> Name nicht gefunden");
              }
            }
            else
            {
              strBldName.AppendLine ("Datenpunkt nicht gefunden");
            }
          }
        }
      }
      catch (Exception ex)
      {
        strBldName.AppendLine (ex.Message);
      }

      string sTimeMs = stw.GetSplitTimeInMilliseconds ().ToString ("f3");
      IXRIRIO.E33_Utils.Trace.GProTraceMsg.Debug.Send ("ModbusStationsNrChanged [" + sTimeMs + " ms]");

      if (strBldName.Length > 0)
      {
        FormShowRTF fsrtf = new FormShowRTF (
                    LangUtils.Translate ("GrafPro.AenderungEigenname"),
                    LangUtils.Translate ("GrafPro.AenderungEigennameHeader"),
                    strBldName.ToString ());
        fsrtf.ShowDialog ();
      }
    }

    #endregion

    #region update undo/nedo controls
    /// <summary>
    /// Keeps the toolbar buttons and the menu's Undo/Redo entries enabled only while there are
    /// states to undo or redo, and shows the counts and memory use in the status bar.
    /// </summary>
    private void OnUndoRedoStatesChanged (string strProjektName, int iNumUndoStates, int iNumRedoStates, int iMemInUse)
    {
      toolSplitBtnUndo.Enabled = (iNumUndoStates > 0);
      toolSplitBtnRedo.Enabled = (iNumRedoStates > 0);

      // The keys are translation ids, and FindTopMenus fills in the matching items. A key with no
      // matching item stays null, and that menu entry is skipped.
      Hashtable tabMC = new Hashtable ();
      tabMC.Add ("GrafPro.MenuUndo", null);
      tabMC.Add ("GrafPro.MenuRedo", null);

      FindTopMenus (tabMC, menuStripTop.Items);
      ToolStripItem tsiUndo = tabMC["GrafPro.MenuUndo"] as ToolStripItem;
      if (tsiUndo != null)
      {
        tsiUndo.Enabled = iNumUndoStates > 0;
      }
      ToolStripItem tsiRedo = tabMC["GrafPro.MenuRedo"] as ToolStripItem;
      if (tsiRedo != null)
      {
        tsiRedo.Enabled = iNumRedoStates > 0;
      }

      // update id command line 0
      int iInUse = (int) (iMemInUse / 1000.0); // from byte to kb
      // For example, with 3 undo and 1 redo state this shows "(3|1) = 2 KB".
      toolStripStatusUndoManager.Text = "(" + iNumUndoStates.ToString () + "|" + iNumRedoStates.ToString () + ") = " + iInUse.ToString () + " KB";
      // Forces the status strip to repaint right away.
      statusStrip.Update ();

    }


    #endregion

    #region Find menus to speciel toollstrip menue
    /// <summary>
    /// find recursive a tag menu
    /// </summary>
    /// <param name="tabMC"></param>
    /// <param name="mcColl"></param>
    private void FindTopMenus (Hashtable tabMC, ToolStripItemCollection mcColl)
    {
      // Searches the whole menu tree depth first. An item whose tag id is already a key becomes
      // that key's value, and a later match for the same id replaces an earlier one. Ids that
      // aren't already keys are ignored.
      if (mcColl != null)
      {
        foreach (ToolStripItem mc in mcColl)
        {
          E33Utils.I_TALString iTalStr = mc.Tag as E33Utils.I_TALString;

          if (iTalStr != null)
          {
            if (tabMC.ContainsKey (iTalStr.IdTalStr ()))
            {
              tabMC[iTalStr.IdTalStr ()] = mc;
            }
          }

          if (mc is ToolStripMenuItem)
          {
            FindTopMenus (tabMC, ((ToolStripMenuItem) mc).DropDownItems);
          }
        }
      }
    }

    /// <summary>
    /// Wraps the table search for a single id and returns null when no item carries it.
    /// </summary>
    private ToolStripItem FindTopMenus (string strTALtagKenner, ToolStripItemCollection mcColl)
    {
      Hashtable tabMC = new Hashtable ();
      tabMC.Add (strTALtagKenner, null);
      FindTopMenus (tabMC, mcColl);
      return tabMC[strTALtagKenner] as ToolStripItem;
    }

    /// <summary>
    /// find all menus in the specified menu
    /// </summary>
    /// <param name="tabMC"></param>
    /// <param name="mc"></param>
    private void EnumMoreMenus (Hashtable tabMC, ToolStripMenuItem mc)
    {
      // Unlike FindTopMenus, this adds every tagged item, keeps the first item found for a
      // duplicate id, and descends only into tagged items that have children, so submenus without
      // a tag are not searched.
      ToolStripItemCollection mcColl = mc.DropDownItems;
      if (mcColl != null)
      {
        foreach (ToolStripItem mct in mcColl)
        {
          E33Utils.I_TALString iTalStr = mct.Tag as E33Utils.I_TALString;
          if (iTalStr != null)
          {
            if (!tabMC.ContainsKey (iTalStr.IdTalStr ()))
            {
              tabMC.Add (iTalStr.IdTalStr (), mct);
            }

            if (mct is ToolStripMenuItem && ((ToolStripMenuItem) mct).DropDownItems.Count > 0)
            {
              EnumMoreMenus (tabMC, (ToolStripMenuItem) mct);
            }
          }
        }
      }
    }
    /// <summary>
    /// find recursive a tag menu in a recursive submenu
    /// </summary>
    /// <param name="tabMC"></param>
    /// <param name="mcColl"></param>
    private void EnumMenusUnderTopMenue (Hashtable tabMC, string strIdTalStr, ToolStripItemCollection mcColl)
    {
      // Only the direct children of mcColl are compared with strIdTalStr, and each one that
      // matches has its whole subtree collected into tabMC.
      if (mcColl != null)
      {
        foreach (ToolStripItem mc in mcColl)
        {
          if (mc != null && mc is ToolStripMenuItem)
          {
            E33Utils.I_TALString iTalStr = mc.Tag as E33Utils.I_TALString;

            if (iTalStr != null)
            {
              if (iTalStr.IdTalStr () == strIdTalStr)
              {
                EnumMoreMenus (tabMC, (ToolStripMenuItem) mc);
              }
            }
          }
        }
      }
    }
    #endregion

    #region Update language direct in menus
    /// <summary>
    /// Sets each tagged item's text from the language manager. Untagged items keep their text, but
    /// their submenus are still visited.
    /// </summary>
    private void UpdateLangInSubMenu (ToolStripItemCollection mcCol)
    {
      foreach (ToolStripItem tsi in mcCol)
      {
        E33Utils.I_TALString iTalStr = tsi.Tag as E33Utils.I_TALString;
        if (iTalStr != null)
        {
          tsi.Text = LangUtils.Manager[iTalStr.IdTalStr ()];
        }

        if (tsi is ToolStripMenuItem)
        {
          UpdateLangInSubMenu (((ToolStripMenuItem) tsi).DropDownItems);
        }
      }
    }

    /// <summary>
    /// After a language change, refreshes the window title, the text of every menu item, and the
    /// toolbar tooltips.
    /// </summary>
    private void UpdateLanguage ()
    {
      Text = LangUtils.Manager["GrafPro.FullTitle"];

      try
      {
        foreach (ToolStripItem tsi in menuStripTop.Items)
        {
          E33Utils.I_TALString iTalStr = tsi.Tag as E33Utils.I_TALString;
          if (iTalStr != null)
          {
            tsi.Text = LangUtils.Manager[iTalStr.IdTalStr ()];
          }

          if (tsi is ToolStripMenuItem)
          {
            UpdateLangInSubMenu (((ToolStripMenuItem) tsi).DropDownItems);
          }
        }

        // The toggle button's tooltip names the other model view; for any other configuration
        // state the tooltip is left as it is.
        if (IXRIRIO.GrafPro.Registry.Daten.GProProp.CurrentConfigState == "HW-Group")
        {
          toolBtnToggleModell.ToolTipText = LangUtils.Manager["GrafPro.MenuAnsichtProzessModell"];
        }
        else if (IXRIRIO.GrafPro.Registry.Daten.GProProp.CurrentConfigState == "PM-Group")
        {
          toolBtnToggleModell.ToolTipText = LangUtils.Manager["GrafPro.MenuAnsichtHardwareModell"];
        }

        // The tooltip offers the opposite of the current mode: going offline while online, and
        // going online while offline.
        if (E33Utils.Globals.OnlineBetrieb)
        {
          toolBtnToggleOnline.ToolTipText = LangUtils.Manager["SchaltOffline"];
        }
        else if (E33Utils.Globals.OnlineBetrieb == false)
        {
          toolBtnToggleOnline.ToolTipText = LangUtils.Manager["SchaltOnline"];
        }
        toolBtnZoom.ToolTipText = LangUtils.Manager["GrafPro.MenuAnsichtZoomSelect"];
        toolBtnZoomToOrg.ToolTipText = LangUtils.Manager["GrafPro.MenuAnsichtZoomNormal"];
        toolBtnZoomToFit.ToolTipText = LangUtils.Manager["GrafPro.MenuAnsichtZoomFit"];
        toolBtnZoomIn.ToolTipText = LangUtils.Manager["GrafPro.MenuAnsichtZoomIn"];
        toolBtnZoomOut.ToolTipText = LangUtils.Manager["GrafPro.MenuAnsichtZoomOut"];
        toolSplitBtnUndo.ToolTipText = LangUtils.Manager["GrafPro.MenuUndo"];
        toolSplitBtnRedo.ToolTipText = LangUtils.Manager["GrafPro.MenuRedo"];
        toolBtnSaveProject.ToolTipText = LangUtils.Manager["GrafPro.MenuSpeichern"];
        toolBtnSysStart.ToolTipText = LangUtils.Manager["Systemstart"];
        toolStripSplitButtonNavigate.ToolTipText = LangUtils.Manager["GrafPro.Navi"];
        toolBtnRefresh.ToolTipText = LangUtils.Manager["GrafPro.MenuAnsichtRefresh"];
        toolBtnConsistencyCheck.ToolTipText = LangUtils.Manager["GrafPro.Konsistenzprüfung"];
        toolBtnDatenpunkte.ToolTipText = LangUtils.Manager["GrafPro.MenuDatenpunkte"];
      }
      finally
      {
      }
    }

    #endregion

    #region tags for toolstrip menus

    /// <summary>
    /// When the item already has a TALtag, the new payload is wrapped together with the existing
    /// translation id so that searches by id still find the item. Returns false only for a null
    /// item.
    /// </summary>
    public bool SetTagMenuCmd (ToolStripItem menuCommand, object objTag)
    {
      if (menuCommand != null)
      {
        if (menuCommand.Tag is TALtag)
        {
          TALtag tag = (TALtag) menuCommand.Tag;
          menuCommand.Tag = new TALtag (objTag, tag.IdTalStr ());
        }
        else
        {
          menuCommand.Tag = objTag;
        }
        return true;
      }
      else
      {
        return false;
      }
    }

    #endregion

    #region toolstrip tags

    /// <summary>
    /// Sets the check marks on the direct children of a submenu from the stored settings: link
    /// label and automatic link distances, the current language, and items tagged with a
    /// ToolStripMenuItem, which are compared by text against ApplicationLW. Items with other tags
    /// are left untouched.
    /// </summary>
    private void UpdateCheckMenueItem (ToolStripMenuItem menuItem)
    {
      if (menuItem != null && menuItem.DropDownItems.Count > 0)
      {
        foreach (ToolStripItem toolS in menuItem.DropDownItems)
        {
          ToolStripMenuItem tsMenu = toolS as ToolStripMenuItem;
          if (tsMenu != null)
          {
            if (tsMenu.Tag != null && tsMenu.Tag is TALtag)
            {
              string kennerTag = ((TALtag) tsMenu.Tag).IdTalStr ();
              if (kennerTag == "GrafPro.LL_GT_50_Pixel")
              {
                tsMenu.Checked = (IXRIRIO.GrafPro.Registry.Daten.LinkLabelVisibleDist == 50);
              }
              else if (kennerTag == "GrafPro.LL_GT_100_Pixel")
              {
                tsMenu.Checked = (IXRIRIO.GrafPro.Registry.Daten.LinkLabelVisibleDist == 100);
              }
              else if (kennerTag == "GrafPro.LL_GT_200_Pixel")
              {
                tsMenu.Checked = (IXRIRIO.GrafPro.Registry.Daten.LinkLabelVisibleDist == 200);
              }
              else if (kennerTag == "GrafPro.AL_LT_50_Pixel")
              {
                tsMenu.Checked = (IXRIRIO.GrafPro.Registry.Daten.LinkAutomaticDist == 50);
              }
              else if (kennerTag == "GrafPro.AL_LT_100_Pixel")
              {
                tsMenu.Checked = (IXRIRIO.GrafPro.Registry.Daten.LinkAutomaticDist == 100);
              }
              else if (kennerTag == "GrafPro.AL_LT_200_Pixel")
              {
                tsMenu.Checked = (IXRIRIO.GrafPro.Registry.Daten.LinkAutomaticDist == 200);
              }
              else if (kennerTag.Contains ("GrafPro.Lang."))
              {
                // The language id is derived from the tag id and compared with the current
                // language, ignoring case.
                string strLangId = this.GetLangFromLangID (kennerTag);
                tsMenu.Checked = LangUtils.Language.Equals (strLangId, StringComparison.OrdinalIgnoreCase);
              }

            }
            else if (tsMenu.Tag != null && tsMenu.Tag is ToolStripMenuItem)
            {
              tsMenu.Checked = (tsMenu.Text == IXRIRIO.GrafPro.Registry.Daten.ApplicationLW);
            }
          }
        }
      }
    }

    #endregion

    #region setup menus

    /// <summary>
    /// prepare menus
    /// </summary>
    protected void SetupMenus ()
    {

      // Each top menu gets a TALtag holding its translation id, so UpdateLanguage and FindTopMenus
      // can find it later.
      ToolStripMenuItem menuDatei = new ToolStripMenuItem (LangUtils.Manager["GrafPro.TopMenuAnlage"]);
      menuDatei.Tag = new TALtag ("GrafPro.TopMenuAnlage");
      ToolStripMenuItem menuBearbeiten = new ToolStripMenuItem (LangUtils.Manager["GrafPro.TopMenuBearbeiten"]);
      menuBearbeiten.Tag = new TALtag ("GrafPro.TopMenuBearbeiten");
      ToolStripMenuItem menuAnsicht = new ToolStripMenuItem (LangUtils.Manager["GrafPro.TopMenuAnsicht"]);
      menuAnsicht.Tag = new TALtag ("GrafPro.TopMenuAnsicht");
      ToolStripMenuItem menuFunktionen = new ToolStripMenuItem (LangUtils.Manager["GrafPro.TopMenuInbetriebnahme"]);
      menuFunktionen.Tag = new TALtag ("GrafPro.TopMenuInbetriebnahme");
      ToolStripMenuItem menuExtras = new ToolStripMenuItem (LangUtils.Manager["GrafPro.TopMenuExtras"]);
      menuExtras.Tag = new TALtag ("GrafPro.TopMenuExtras");
      ToolStripMenuItem menuDoku = new ToolStripMenuItem (LangUtils.Manager["GrafPro.TopMenuDokumentation"]);
      menuDoku.Tag = new TALtag ("GrafPro.TopMenuDokumentation");
      ToolStripMenuItem menuHilfe = new ToolStripMenuItem (LangUtils.Manager["GrafPro.TopMenuHilfe"]);
      menuHilfe.Tag = new TALtag ("GrafPro.TopMenuHilfe");

      // 
      // Events abonnieren für das Start eines Splitmenüs - die Untermenüs müssen gerade gesetzt werden
      // 
      menuDatei.DropDownOpening += OnStartPopupMenu;
      // The handler runs just before a submenu opens, so the state of its entries can be set at
      // that moment.
      menuBearbeiten.DropDownOpening += OnStartPopupMenu;
      menuAnsicht.DropDownOpening += OnStartPopupMenu;
      menuFunktionen.DropDownOpening += OnStartPopupMenu;
      menuExtras.DropDownOpening += OnStartPopupMenu;
      menuDoku.DropDownOpening += OnStartPopupMenu;
      menuHilfe.DropDownOpening += OnStartPopupMenu;

      // Menüeinträge setzen
      CreateDateiMenu (menuDatei);
      CreateBearbeitenMenu (menuBearbeiten);
      CreateAnsichtMenu (menuAnsicht);
      CreateInbetriebnahmeMenu (menuFunktionen);
      CreateExtraMenu (menuExtras);
      createDokumentationMenu (menuDoku);
      CreateHilfeMenu (menuHilfe);

      // Menüs setzen
      menuStripTop.Items.AddRange (new ToolStripItem[] { menuDatei, 
        menuBearbeiten, 
        menuAnsicht, 
        menuFunktionen, 
        menuExtras, 
        menuDoku, 
        menuHilfe 
      }
      );
      // Docking to the top keeps the menu strip above the rest of the form's content.
      menuStripTop.Dock = DockStyle.Top;
    }


    #endregion

  }
  #endregion
}
