/*
 * Reads a controller station's dynamic symbol table over the hardware link, can send the stored
 * binary back, and merges the received values into the open project. A read sends ReadCommand
 * through hwKommUtil and keeps each station's transaction number in tnTab. It then polls
 * CheckReceiveData until the answer arrives or the time runs out, and converts each binary answer
 * into an SaPropertyList. WriteDynSymtab only sends data kept in tnTab by a multi-station read, so
 * that read must come first. The other methods sort property lists by ID kind, count changed
 * values, or write changed values into the project parameters, calendars, schedules and BACnet
 * objects, and log each change.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.Threading;

using SaInterface;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.EventLog;
using IXRIRIO.E33_Utils.Exception;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.Datentypen;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.TimeprogrammEditor;

namespace IXRIRIO.GrafPro.SymTab
{
    /// <summary>
    /// Fields and helpers used here but not declared here (m_tn, tnTab, stdTimeout, hwKommUtil,
    /// ReadCommand, WriteCommand, the one-argument GetPropList) come from the SymTabIO base class.
    /// Every send overwrites the shared m_tn, so overlapping calls on one instance do not each keep
    /// their own transaction number.
    /// </summary>
    public class SymTabDyn : SymTabIO
    {
        /// <summary>
        /// The registry value DynSymTab_Timeout is cast to int and handed to the SymTabIO
        /// constructor.
        /// </summary>
        public SymTabDyn() : base((int)Registry.Daten.DynSymTab_Timeout)
        {
            // ReadCommand and WriteCommand are the command codes that SendCommand sends.
            // CheckReceiveData matches answers against the same code, so every read and write
            // below depends on these two fields staying as set here.
            ReadCommand = 13;
            WriteCommand = 14;
        }
        /// <summary>
        /// Single-station read using the base class stdTimeout. It returns the number of converted
        /// properties, or 0.
        /// </summary>
        public int ReadDynSymtab(uint uiStation, out SaPropertyList pList)
        {
            return ReadDynSymtab(uiStation, stdTimeout, out pList);
        }

        /// <summary>
        /// Multi-station read using stdTimeout. Results are left in tnTab, not returned.
        /// </summary>
        public int ReadDynSymtab(List<uint> uiStationen)
        {
            return ReadDynSymtab(uiStationen, stdTimeout);
        }

        /// <summary>
        /// Sends one read request and polls for the answer with a fixed bound: 20 polls with 100 ms
        /// sleeps each, about 2 seconds. It returns the property count of the converted table. It
        /// returns 0 with pList null if the send gave no transaction number or no answer came in
        /// time.
        /// </summary>
        public int ReadDynSymtab(uint uiStation, int timeout, out SaPropertyList pList)
        {
            // Set first so that every early return of 0 leaves the caller with null, not an older
            // list.
            pList = null;

            // A transaction number of 0 means the request could not be sent. The method stops
            // there without polling.
            m_tn = hwKommUtil.SendCommand("", ReadCommand, uiStation);
            if (m_tn == 0)
                return 0;

            int iRet = 0;

            byte[] binary = null;
            // The sleep comes before each check, so the first check happens 100 ms after sending.
            // The loop ends at the first positive result.
            for (int i = 0; i < 20; i++)
            {
                System.Threading.Thread.Sleep(100);
                // A positive result means the answer for this transaction has arrived in binary.
                // Zero or less means keep waiting.
                iRet = hwKommUtil.CheckReceiveData(m_tn, out binary, ReadCommand);
                if (iRet > 0) break;
            }
            if (iRet > 0)
            {
                string sError = "";
                SaPropertyList PL = null;
                // If conversion fails, the user sees a translated message with the station number
                // and error text. The code does not stop there: it hands out whatever PL the
                // converter produced and returns its count.
                if (!CreateSymTab.ConvertDynamicSymTabToGP(out sError, out PL, binary))
                {
                    string sMessage = LangUtils.Translate("GrafPro.ConvertDynamicSymTabToGP_ErrTxt1", uiStation.ToString(), sError);
                    MessageBoxSa.Show(sMessage, LangUtils.Translate("GrafPro.FullTitle"));
                }
                pList = PL;
                return pList.Count;
            }
            return 0;
        }

        /// <summary>
        /// Sends a read request to every listed station first, then polls all pending entries
        /// together. This way the stations answer in parallel instead of one after another. It
        /// returns how many answers were received and converted during this call. The converted
        /// lists and raw bytes stay in each station's SymTabStatus inside tnTab.
        /// </summary>
        public int ReadDynSymtab(List<uint> uiStationen, int timeout)
        {
            foreach (uint uiStation in uiStationen)
            {
                m_tn = hwKommUtil.SendCommand("", ReadCommand, uiStation);
                // A station whose send fails keeps whatever entry it already had in tnTab, or gets
                // none.
                if (m_tn != 0)
                {
                    // m_status 0 marks the entry as waiting for an answer. The polling loop sets
                    // it to 1 once data has been received.
                    SymTabStatus sts = new SymTabStatus(uiStation);
                    sts.m_status = 0;
                    sts.m_tn = m_tn;

                    // A station already in tnTab gets the new status object, so the new
                    // transaction number is recorded for it.
                    if (!tnTab.ContainsKey(uiStation))
                        tnTab.Add(uiStation, sts);
                    else
                        tnTab[uiStation] = sts;
                }
            }
            // DateTime ticks are 100 ns, so dividing the difference by 10000 gives milliseconds,
            // and timeout is read as milliseconds. Example: after 2.5 s the difference is
            // 25,000,000 ticks, which is 2500 ms. With a timeout of 2000 the loop breaks.
            long tStart = DateTime.Now.Ticks;
            int iReady = 0;
            bool bNotFinish = false;

            // The body runs at least once. The loop ends when a pass finds no entry with status 0
            // or when the time check breaks out. A pass that completes the last entry still sets
            // bNotFinish, so one more sleep and pass follows before exit.
            do
            {
                if ((DateTime.Now.Ticks - tStart) / 10000 > timeout)
                {
                    break;
                }

                byte[] binary = null;
                // Waits 200 ms between passes so the link is not polled in a tight loop.
                System.Threading.Thread.Sleep(200);
                bNotFinish = false;
                // Goes over all tnTab values, not only the stations passed in. An entry still at
                // status 0 from an earlier call is polled here too and counted if its answer
                // arrives.
                foreach (SymTabStatus sts in tnTab.Values)
                {
                    if (sts.m_status != 0)
                        continue;

                    bNotFinish = true;
                    int iRet = hwKommUtil.CheckReceiveData(sts.m_tn, out binary, ReadCommand);
                    if (iRet > 0)
                    {
                        // The raw bytes are kept so WriteDynSymtab can send exactly this table
                        // back to the station later.
                        sts.bin_data = binary;

                        string sError = "";
                        SaPropertyList PL = null;
                        // Converts directly into the status object's list. On failure a message is
                        // shown, but the entry is still marked done and counted in iReady.
                        if (!CreateSymTab.ConvertDynamicSymTabToGP(out sError, out sts.m_pList, binary))
                        {
                            string sMessage = LangUtils.Translate("GrafPro.ConvertDynamicSymTabToGP_ErrTxt1", sts.m_Station.ToString(), sError);
                            MessageBoxSa.Show(sMessage, LangUtils.Translate("GrafPro.FullTitle"));
                        }
                        sts.m_status = 1;
                        iReady++;
                    }
                }
            }
            while (bNotFinish);
            return iReady;
        }

        /// <summary>
        /// Sends each listed station the binary table kept from an earlier multi-station read, then
        /// polls only those stations until they answer or timeout milliseconds pass. Stations with
        /// no tnTab entry or no stored bytes are skipped. It returns how many stations were marked
        /// done during this call.
        /// </summary>
        public int WriteDynSymtab(List<uint> uiStationen, int timeout)
        {
            foreach (uint uiStation in uiStationen)
            {
                // Only stations that took part in ReadDynSymtab(List<uint>, int) have an entry.
                // Others are left out of the write.
                if (!tnTab.ContainsKey(uiStation))
                    continue;
                SymTabStatus sts = (SymTabStatus)tnTab[uiStation];
                if (sts.bin_data == null)
                    continue;
                m_tn = hwKommUtil.SendCommand(sts.bin_data, WriteCommand, sts.m_Station);
                // A send that returns 0 leaves the status as it was, usually 1 from the read. Such
                // a station is then not polled below.
                if (m_tn != 0)
                {
                    sts.m_status = 0;
                    sts.m_tn = m_tn;
                }
            }
            // Same millisecond timeout scheme as the multi-station read: ticks divided by 10000
            // are compared with timeout.
            long tStart = DateTime.Now.Ticks;
            int iReady = 0;
            bool bNotFinish = false;

            do
            {
                if ((DateTime.Now.Ticks - tStart) / 10000 > timeout)
                {
                    break;
                }

                byte[] binary = null;
                System.Threading.Thread.Sleep(200);
                bNotFinish = false;
                // Goes over the caller's station list, not all of tnTab. Entries from other
                // stations are neither polled nor counted.
                foreach (uint uiStation in uiStationen)
                {
                    if (!tnTab.ContainsKey(uiStation))
                        continue;

                    SymTabStatus sts = (SymTabStatus)tnTab[uiStation];
                    if (sts.m_status != 0)
                        continue;

                    bNotFinish = true;
                    // A negative result keeps the station waiting for the next pass. Any other
                    // result marks it done and counts it.
                    int iRet = hwKommUtil.CheckReceiveData(sts.m_tn, out binary, WriteCommand);
                    if (iRet < 0)
                        continue;

                    sts.m_status = 1;
                    iReady++;
                }
            }
            while (bNotFinish);
            return iReady;
        }

        /// <summary>
        /// Splits the station's property list from the base GetPropList into three new lists by the
        /// symbol-table type that the ID manager reports. BACnet static entries go to
        /// listStatBACnet and BACnet dynamic entries to listDynBACnet. All other types go to
        /// listStatGP. The three out lists are always created, so they are empty rather than null
        /// when the base returns null or an empty list.
        /// </summary>
        public void GetPropList(out SaPropertyList listStatGP, out SaPropertyList_MBS listStatBACnet, out SaPropertyList listDynBACnet, uint uiStation)
        {
            ISaIdMgr idMgr = Globals.IdMgr as ISaIdMgr;

            listStatGP = new SaPropertyList();
            listStatBACnet = new SaPropertyList_MBS();
            listDynBACnet = new SaPropertyList();

            SaPropertyList pList = this.GetPropList(uiStation);
            if (pList != null)
            {
                if (pList.Count > 0)
                {
                    foreach (SaProperty prop in pList)
                    {
                        // The property name holds the entry's ID as text. An entry whose name
                        // converts to 0 is put into none of the lists.
                        uint uiIndex = GpConvert.ToUInt(prop.Name);
                        if (uiIndex != 0)
                        {
                            TypSymTabID symTabTyp = idMgr.GetSymTabTyp(uiIndex);
                            if (symTabTyp == TypSymTabID.BACnet_MBS_Static)
                                listStatBACnet.Add(new SaProperty(prop));
                            else if (symTabTyp == TypSymTabID.BACnet_MBS_Dynamic)
                                listDynBACnet.Add(new SaProperty(prop));
                            else
                                listStatGP.Add(new SaProperty(prop));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds to IdList the ID of every entry whose kind is one of the eight kinds that
        /// UpdateParameters handles. It returns IdList.Count, which includes any IDs already in the
        /// list before the call. A null pList returns -1 and leaves IdList unchanged.
        /// </summary>
        public int GetParameterIdList(uint uiStation, SaPropertyList pList, SortedIdList IdList)
        {
          if (pList == null)
            return -1;

          ISaIdMgr idMgr = Globals.IdMgr as ISaIdMgr;

          foreach (SaProperty prop in pList)
          {
            uint uiIndex = GpConvert.ToUInt(prop.Name);
            switch (idMgr.KennerFromID(uiIndex))
            {
              case IDKenner.ParameterAnalog:
              case IDKenner.HistorieAnalog:
              case IDKenner.ParameterBinaer:
              case IDKenner.HistorieBinaer:
              case IDKenner.Schedule:
              case IDKenner.ParameterMultiState:
              case IDKenner.Page:
              case IDKenner.Calendar:
                IdList.Add(uiIndex);
                break;
              default:
                break;
            }
          }
          return IdList.Count;
        }

        /// <summary>
        /// Counts the entries that UpdateParameters would treat as changed, without writing
        /// anything into the project. It returns -1 for a null list. When tabSpeedUpParaU is given,
        /// plain and list parameters are looked up in it instead of the current project's PARA
        /// table. Calendars and schedules are always taken from the project.
        /// </summary>
        public int CheckParameters(uint uiStation, SaPropertyList pList, SortedIdList IdList, SaPluginInterface.SpeedUpParameterUebernahme tabSpeedUpParaU)
        {
          if (pList == null)
            return -1;
          
          ISaIdMgr idMgr = Globals.IdMgr as ISaIdMgr;

          int iChanges = 0;
          foreach (SaProperty prop in pList)
          {
            // This fixed entry name is skipped here and in UpdateParameters alike.
            if (prop.Name == "0x01000002")
            {
              continue;
            }
            foreach (SaPropertyItem subprop in prop.Items)
            {
              string val = subprop.Wert;
              if (subprop.Bezeichnung == "ZEIT")
              {
                val = TimeUtils.GetWindowsDateTimeFromUnixTimestamp(subprop.Wert).ToString();
              }
            }

            // The name is turned into the parameter number. The ID manager reports what kind of
            // object that number is, and the kind picks the switch branch.
            uint uiParaNo = GpConvert.ToUInt(prop.Name);

            IDKenner kennerAnzeige = idMgr.KennerFromID(uiParaNo);
            Anlage actProj = Daten.CurrentProjekt;
            CSaGPItemParameter para1 = null;
            CSaGPItemParameter para2 = null;
            CSaGPItemParameter para3 = null;
            string sPara = "";
            uint uiIndex = 0;
            string sPWQ = "";
            string sPWT = "";
            TabParaFieldItem itemIndex = null;
            // Each case first tries a plain parameter with this number. If there is none, it tries
            // a list parameter, whose element index comes back through uiIndex. Analog values sit
            // under the item PWA, binary under PWB, and multi-state or page values under PWM.
            switch (kennerAnzeige)
            {
              case IDKenner.ParameterAnalog:
              case IDKenner.HistorieAnalog:
                if (tabSpeedUpParaU != null) para1 = tabSpeedUpParaU.TabPara[uiParaNo] as CSaGPItemParameter; else para1 = actProj.FbCfg.PARA.GetParameter(uiParaNo);
                if (para1 != null)
                {
                  sPara = GpConvert.ToHex(uiParaNo) + ":" + para1.Name + " ";
                  sPWQ = prop.GetItemString("PWA");
                  sPWT = prop.GetItemString("ZEIT");
                  // The station's timestamp (ZEIT) equal to the project's WertGeaendert means the
                  // value was not changed since the project last took it over, so the entry is not
                  // counted.
                  if (sPWT == para1.WertGeaendert)
                  {
                    continue;                                // kein Geänderter Wert  
                  }

                  // Analog values are compared through CmpFloatString. Here and below it is used
                  // with results -1, 0 and 1, where 0 means equal.
                  if (GpConvert.CmpFloatString(sPWQ, para1.Wert) == 0)
                  {
                    continue;
                  }
                }
                else
                {
                  // uiIndex is filled by reference with the element's position inside the list
                  // parameter. A number that is neither a plain nor a list parameter is skipped.
                  if (tabSpeedUpParaU != null) para1 = tabSpeedUpParaU.GetParameterListe(uiParaNo, ref uiIndex) as CSaGPItemListenParameter; else para1 = actProj.FbCfg.PARA.GetParameterListe(uiParaNo, ref uiIndex);
                  CSaGPItemListenParameter part1 = para1 as CSaGPItemListenParameter;
                  if (part1 == null)
                  {
                    continue;
                  }
                  itemIndex = part1.WerteFeld[uiIndex] as TabParaFieldItem;
                  sPWQ = prop.GetItemString("PWA");
                  sPWT = prop.GetItemString("ZEIT");
                  // The comparison runs only when both strings are present and the element exists.
                  // If any is missing, the entry falls through to break and is counted as a
                  // change.
                  if (sPWQ != "" && sPWT != "" && itemIndex != null)
                  {
                    if (sPWT == itemIndex.WertGeaendert)
                    {
                      continue;                                // kein Geänderter Wert  
                    }
                    if (sPWQ == itemIndex.Wert)
                    {
                      continue;                                // Wert hat sich nicht geändert
                    }
                  }
                }
                break;

              // Binary parameters are checked like analog ones, except that the value comes from
              // PWB and is compared as a string.
              case IDKenner.ParameterBinaer:
              case IDKenner.HistorieBinaer:
                if (tabSpeedUpParaU != null) para2 = tabSpeedUpParaU.TabPara[uiParaNo] as CSaGPItemParameter; else para2 = actProj.FbCfg.PARA.GetParameter(uiParaNo);
                if (para2 != null)
                {
                  sPWQ = prop.GetItemString("PWB");
                  sPWT = prop.GetItemString("ZEIT");
                  if (sPWT == para2.WertGeaendert)
                  {
                    continue;                                // kein Geänderter Wert  
                  }
                  if (sPWQ == para2.Wert)
                  {
                    continue;                                // Wert hat sich nicht geändert
                  }
                }
                else
                {
                  if (tabSpeedUpParaU != null) para2 = tabSpeedUpParaU.GetParameterListe(uiParaNo, ref uiIndex) as CSaGPItemListenParameter; else para2 = actProj.FbCfg.PARA.GetParameterListe(uiParaNo, ref uiIndex);
                  // Here and in the multi-state branch, a list parameter is only checked for null
                  // before the cast.
                  if (para2 == null)
                  {
                    continue;  // not in parameter list include geloescht
                  }
                  CSaGPItemListenParameter part2 = para2 as CSaGPItemListenParameter;
                  itemIndex = part2.WerteFeld[uiIndex] as TabParaFieldItem;
                  sPWQ = prop.GetItemString("PWB");
                  sPWT = prop.GetItemString("ZEIT");
                  if (sPWQ != "" && sPWT != "" && itemIndex != null)
                  {
                    if (sPWT == itemIndex.WertGeaendert)
                    {
                      continue;                                // kein Geänderter Wert  
                    }

                    if (sPWQ == itemIndex.Wert)
                    {
                      continue;                                // Wert hat sich nicht geändert
                    }
                  }
                }
                break;

              // Multi-state and page parameters use the PWM item and plain string comparison.
              case IDKenner.ParameterMultiState:
              case IDKenner.Page:
                if (tabSpeedUpParaU != null) para3 = tabSpeedUpParaU.TabPara[uiParaNo] as CSaGPItemParameter; else para3 = actProj.FbCfg.PARA.GetParameter(uiParaNo);
                if (para3 != null)
                {
                  sPWQ = prop.GetItemString("PWM");
                  sPWT = prop.GetItemString("ZEIT");
                  if (sPWT == para3.WertGeaendert)
                  {
                    continue;                                // kein Geänderter Wert  
                  }
                  if (sPWQ == para3.Wert)
                  {
                    continue;                                // Wert hat sich nicht geändert
                  }
                }
                else
                {
                  if (tabSpeedUpParaU != null) para3 = tabSpeedUpParaU.GetParameterListe(uiParaNo, ref uiIndex) as CSaGPItemListenParameter; else para3 = actProj.FbCfg.PARA.GetParameterListe(uiParaNo, ref uiIndex);
                  if (para3 == null)
                  {
                    continue;  // not in parameter list include geloescht
                  }
                  CSaGPItemListenParameter part3 = para3 as CSaGPItemListenParameter;
                  itemIndex = part3.WerteFeld[uiIndex] as TabParaFieldItem;
                  sPWQ = prop.GetItemString("PWM");
                  sPWT = prop.GetItemString("ZEIT");
                  if (sPWQ != "" && sPWT != "" && itemIndex != null)
                  {
                    if (sPWT == itemIndex.WertGeaendert)
                    {
                      continue;                                // kein Geänderter Wert  
                    }

                    if (sPWQ == itemIndex.Wert)
                    {
                      continue;                                // Wert hat sich nicht geändert
                    }
                  }
                }
                break;

              // Calendars and schedules are compared only by timestamp. Any ZEIT different from
              // the stored WertGeaendert counts as a change, whatever the content.
              case IDKenner.Calendar:
                CSaGPItemCalendar calendar_item = actProj.FbCfg.Calendar[uiParaNo];
                if (calendar_item == null)
                {
                  continue;  // not in parameter list include geloescht
                }
                sPWT = prop.GetItemString("ZEIT");
                if (sPWT == calendar_item.WertGeaendert)
                {
                  continue;                                // kein Geänderter Wert  
                }
                break;

              case IDKenner.Schedule:
                CSaGPItemSchedule schedule_item = actProj.FbCfg.Schedule[uiParaNo];
                if (schedule_item == null)
                {
                  continue;  // not in parameter list include geloescht
                }
                sPWT = prop.GetItemString("ZEIT");
                if (sPWT == schedule_item.WertGeaendert)
                {
                  continue;                                // kein Geänderter Wert  
                }
                break;


              // Any other kind of ID is never counted.
              default:
                continue;
            }

            // Reached only when no check above skipped the entry, so each counted entry differs in
            // timestamp and, where checked, in value.
            iChanges++;
          }
          return iChanges;
        }

        /// <summary>
        /// Writes changed values from a station's dynamic table into the project and records each
        /// change in logList and each rejected value in logErrList. Each line starts with the
        /// entry's ZEIT turned into readable time. It returns the number of logged changes plus the
        /// number of errors, or -1 for a null list. An entry whose timestamp equals the project's
        /// WertGeaendert is skipped silently. An entry whose value is equal is still written with
        /// the new timestamp but is not logged or counted.
        /// </summary>
        public int UpdateParameters(uint uiStation, SaPropertyList pList, StrList logList, StrList logErrList, SaPluginInterface.SpeedUpParameterUebernahme tabSpeedUpParaU)
        {
            if (pList == null)
                return -1;

            ISaIdMgr idMgr = Globals.IdMgr as ISaIdMgr;

            string sPara;
            int iChanges = 0;
            int iChangesErr = 0;
            Anlage actProj = Daten.CurrentProjekt;

            // The calendar table is built once before the loop. Schedule exception checks further
            // down look up calendars in it.
            List<CSaGPItemCalendar> listCalendar = actProj.FbCfg.Calendar.GetListAllCalendar();
            Hashtable tabCalendar = actProj.FbCfg.Calendar.ConvertListCalendarToTabCal(listCalendar);

            foreach (SaProperty prop in pList)
            {
                if (prop.Name == "0x01000002")
                {
                    continue;
                }
                string sPara0 = "";
                string sTimestamp = "";
                sPara0 += "[" + prop.Name + "]\n";
                // While building the entry text, the ZEIT item is turned from a Unix timestamp
                // into Windows date-time text. That text, sTimestamp, starts every log line for
                // this entry. It stays empty if the entry has no ZEIT item.
                foreach (SaPropertyItem subprop in prop.Items)
                {
                    string val = subprop.Wert;
                    if (subprop.Bezeichnung == "ZEIT")
                    {
                        val = TimeUtils.GetWindowsDateTimeFromUnixTimestamp(subprop.Wert).ToString();
                        sTimestamp = val;
                    }
                    sPara0 += subprop.Bezeichnung + "=" + val + "\n";
                }
                sPara0 += "\n";

                uint uiParaNo = GpConvert.ToUInt(prop.Name);
                IDKenner kennerAnzeige = idMgr.KennerFromID(uiParaNo);

                CSaGPItemParameter para1 = null;
                CSaGPItemParameter para2 = null;
                CSaGPItemParameter para3 = null;
                sPara = "";
                uint uiIndex = 0;
                string sPWQ = "";
                string sPWN = "";
                string sPWT = "";
                string sPWE = "";

                TabParaFieldItem itemIndex = null;
                switch (kennerAnzeige)
                {
                    case IDKenner.ParameterAnalog:
                    case IDKenner.HistorieAnalog:
                        // As in CheckParameters, a given tabSpeedUpParaU replaces the project's
                        // PARA table as the lookup source for plain and list parameters.
                        if (tabSpeedUpParaU != null) para1 = tabSpeedUpParaU.TabPara[uiParaNo] as CSaGPItemParameter; else para1 = actProj.FbCfg.PARA.GetParameter(uiParaNo);
                        if (para1 != null)
                        {
                            Ixririo_BACnetXmlAtt para_att = new Ixririo_BACnetXmlAtt(para1.Eigenschaften);
                            sPara = GpConvert.ToHex(uiParaNo) + ":" + para1.Name + " ";
                            sPWN = prop.GetItemString("PWA");
                            sPWT = prop.GetItemString("ZEIT");
                            // A non-null result is an error text. It is appended to the entry's
                            // log text, logged as *ERROR*, and counted in iChangesErr, and the
                            // value is not applied.
                            sPWE = AnlagenSymtabs.CheckParameterWithTimestampIsValid(new Ixririo_BACnetXmlAtt(para1.Eigenschaften), sPWN, sPWT);
                            if (sPWE != null)
                            {
                                sPara += sPWE;
                                logErrList.Add(sTimestamp + " - *ERROR* " + sPara);
                                iChangesErr++;
                                continue;
                            }

                            if (sPWT == para1.WertGeaendert)
                            {
                                // PARAMETER NOT CHANGED IN GP
                                continue;
                            }
                            // An equal value clears sPara so nothing is logged or counted, yet
                            // SetValue below still stores it together with the station's
                            // timestamp.
                            if (GpConvert.CmpFloatString(sPWN, para1.Wert) == 0)
                            {
                                sPara = "";
                                // VALUE NOT CHANGED!  --> DO NOT NOTY
                            }
                            else
                            {
                                // A value outside the presentation limits is clamped and marked.
                                // Example: old value 20, unit K, received 120, Max_Pres_Value 100.
                                // sPWN becomes "100" and the log text ends with "! >>> ! 20 K -->
                                // 100 K".
                                if (GpConvert.CmpFloatString(sPWN, para_att.Max_Pres_Value.ToString()) == 1)
                                {
                                    sPWN = para_att.Max_Pres_Value.ToString();
                                    sPara += "! >>> ! ";
                                }
                                else if (GpConvert.CmpFloatString(sPWN, para_att.Min_Pres_Value.ToString()) == -1)
                                {
                                    sPWN = para_att.Min_Pres_Value.ToString();
                                    sPara += "! <<< ! ";
                                }
                                string einheit = " " + para1.Einheit;
                                sPara += para1.Wert + einheit + " --> " + sPWN + einheit;
                            }
                            // If SetValue rejects the value, SetValueForce is called with the same
                            // value and timestamp.
                            if (!para1.SetValue(sPWN, sPWT))
                                para1.SetValueForce(sPWN, sPWT);
                        }
                        else
                        {
                            if (tabSpeedUpParaU != null) para1 = tabSpeedUpParaU.GetParameterListe(uiParaNo, ref uiIndex) as CSaGPItemListenParameter; else para1 = actProj.FbCfg.PARA.GetParameterListe(uiParaNo, ref uiIndex);
                            CSaGPItemListenParameter part1 = para1 as CSaGPItemListenParameter;
                            if (part1 == null)
                            {
                                continue;  // delted or not exist inside project
                            }
                            // The element index is shown with two digits. Example: index 3 gives
                            // "[03]" after the parameter name.
                            sPara = GpConvert.ToHex(uiParaNo) + ":" + para1.Name + "[" + uiIndex.ToString("D2") + "] ";
                            Ixririo_BACnetXmlAtt inx_att = new Ixririo_BACnetXmlAtt(para1.Eigenschaften);
                            itemIndex = part1.WerteFeld[uiIndex] as TabParaFieldItem;
                            if (itemIndex == null)
                            {
                                continue;
                            }
                            sPWN = prop.GetItemString("PWA");
                            sPWT = prop.GetItemString("ZEIT");
                            // CheckAndPrepareChangeValue may return an adjusted form of the
                            // received value. Whatever it returns replaces sPWN before validation.
                            string sCheck = SymTabIO.CheckAndPrepareChangeValue(para1.Eigenschaften, itemIndex.Eigenschaften, sPWN);
                            if (!string.Equals(sCheck, sPWN))
                            {
                                sPWN = sCheck;
                            }
                            // For list elements, the attributes checked are built from both the
                            // list's and the element's Eigenschaften.
                            sPWE = AnlagenSymtabs.CheckParameterWithTimestampIsValid(AnlagenSymtabs.CreateRelevantBACnetXmlAttFromLPara(para1.Eigenschaften, itemIndex.Eigenschaften), sPWN, sPWT);
                            if (sPWE != null)
                            {
                                sPara += sPWE;
                                logErrList.Add(sTimestamp + " - *ERROR* " + sPara);
                                iChangesErr++;
                                continue;
                            }
                            if (itemIndex != null)
                            {
                                if (sPWT == itemIndex.WertGeaendert)
                                {
                                    continue;                                // kein Geänderter Wert  
                                }
                                if (GpConvert.CmpFloatString(sPWN, itemIndex.Wert) == 0)
                                {
                                    sPara = ""; // VALUE NOT CHANGED!  --> DO NOT NOTY
                                }
                                else
                                {
                                    string min;
                                    string max;
                                    // When GetLimits can supply max and min from the list and
                                    // element properties, those limits are used. Otherwise the
                                    // list's presentation limits are used. Out-of-range values are
                                    // then replaced and marked as in the plain analog case.
                                    if (!SymTabIO.GetLimits(out max, out min, para1.Eigenschaften, itemIndex.Eigenschaften))
                                    {
                                        max = inx_att.Max_Pres_Value.ToString();
                                        min = inx_att.Min_Pres_Value.ToString();
                                    }
                                    if (GpConvert.CmpFloatString(sPWN, max) == 1)
                                    {
                                        sPWN = inx_att.Max_Pres_Value.ToString();
                                        sPara += "! >>> ! ";
                                    }
                                    else if (GpConvert.CmpFloatString(sPWN, min) == -1)
                                    {
                                        sPWN = inx_att.Min_Pres_Value.ToString();
                                        sPara += "! <<< ! ";
                                    }
                                    string einheit = " " + ((CSaGPItemListenParameter)para1).Einheit;
                                    sPara += itemIndex.Wert + einheit + " --> " + sPWN + einheit;
                                }
                                ((CSaGPItemListenParameter)para1).SetIndexValue(uiIndex, sPWN, sPWT);
                            }
                            else
                            {
                                continue;
                            }
                        }
                        break;

                    // Binary parameters follow the same order of steps: validate, compare
                    // timestamp, compare value, then write.
                    case IDKenner.ParameterBinaer:
                    case IDKenner.HistorieBinaer:
                        if (tabSpeedUpParaU != null) para2 = tabSpeedUpParaU.TabPara[uiParaNo] as CSaGPItemParameter; else para2 = actProj.FbCfg.PARA.GetParameter(uiParaNo);
                        if (para2 != null)
                        {
                            sPara = GpConvert.ToHex(uiParaNo) + ":" + para2.Name + " ";
                            sPWN = prop.GetItemString("PWB");
                            sPWT = prop.GetItemString("ZEIT");
                            sPWE = AnlagenSymtabs.CheckParameterWithTimestampIsValid(new Ixririo_BACnetXmlAtt(para2.Eigenschaften), sPWN, sPWT);
                            if (sPWE != null)
                            {
                                sPara += sPWE;
                                logErrList.Add(sTimestamp + " - *ERROR* " + sPara);
                                iChangesErr++;
                                continue;
                            }

                            if (sPWT == para2.WertGeaendert)
                            {
                                continue;                               // kein Geänderter Wert  
                            }
                            if (sPWN == para2.Wert)
                            {
                                sPara = "";                              // Wert hat sich nicht geändert
                            }
                            else
                            {
                                // Only "0" and "1" are accepted. Any other value keeps the old one
                                // and logs "???". Example: old "1", received "2" gives the log
                                // text "1 --> ???", and "1" is written back with the new
                                // timestamp.
                                if (sPWN != "0" && sPWN != "1")
                                {
                                    sPara += para2.Wert + " --> ???";
                                    sPWN = para2.Wert;
                                }
                                else
                                    sPara += para2.Wert + " --> " + sPWN;
                            }
                            // Even a rejected binary value goes through SetValue, so the new
                            // timestamp is stored with the old value.
                            if (!para2.SetValue(sPWN, sPWT))
                                para2.SetValueForce(sPWN, sPWT);
                        }
                        else
                        {
                            if (tabSpeedUpParaU != null) para2 = tabSpeedUpParaU.GetParameterListe(uiParaNo, ref uiIndex) as CSaGPItemListenParameter; else para2 = actProj.FbCfg.PARA.GetParameterListe(uiParaNo, ref uiIndex);
                            if (para2 == null)
                            {
                                continue;  // not in parameter list include geloescht
                            }

                            sPara = GpConvert.ToHex(uiParaNo) + ":" + para2.Name + "[" + uiIndex.ToString("D2") + "] ";
                            CSaGPItemListenParameter part2 = para2 as CSaGPItemListenParameter;
                            itemIndex = part2.WerteFeld[uiIndex] as TabParaFieldItem;
                            if (itemIndex == null)
                            {
                                continue;
                            }
                            sPWN = prop.GetItemString("PWB");
                            sPWT = prop.GetItemString("ZEIT");
                            sPWE = AnlagenSymtabs.CheckParameterWithTimestampIsValid(AnlagenSymtabs.CreateRelevantBACnetXmlAttFromLPara(para2.Eigenschaften, itemIndex.Eigenschaften), sPWN, sPWT);
                            if (sPWE != null)
                            {
                                sPara += sPWE;
                                logErrList.Add(sTimestamp + " - *ERROR* " + sPara);
                                iChangesErr++;
                                continue;
                            }
                            if (itemIndex != null)
                            {
                                if (sPWT == itemIndex.WertGeaendert)
                                {
                                    continue;
                                    // kein Geänderter Wert
                                }
                                if (sPWN == itemIndex.Wert)
                                {
                                    sPara = "";                              // Wert hat sich nicht geändert
                                }
                                else
                                {
                                    if (sPWN != "0" && sPWN != "1")
                                    {
                                        sPara += itemIndex.Wert + " --> ???";
                                        sPWN = itemIndex.Wert;
                                    }
                                    else
                                        sPara += itemIndex.Wert + " --> " + sPWN;
                                }
                                part2.SetIndexValue(uiIndex, sPWN, sPWT);
                            }
                            else
                            {
                                continue;
                            }
                        }
                        break;

                    // Multi-state and page parameters use the PWM item.
                    case IDKenner.ParameterMultiState:
                    case IDKenner.Page:
                        if (tabSpeedUpParaU != null) para3 = tabSpeedUpParaU.TabPara[uiParaNo] as CSaGPItemParameter; else para3 = actProj.FbCfg.PARA.GetParameter(uiParaNo);
                        if (para3 != null)
                        {
                            sPara = GpConvert.ToHex(uiParaNo) + ":" + para3.Name + " ";
                            Ixririo_BACnetXmlAtt para3_att = new Ixririo_BACnetXmlAtt(para3.Eigenschaften);
                            sPWN = prop.GetItemString("PWM");
                            sPWT = prop.GetItemString("ZEIT");
                            sPWE = AnlagenSymtabs.CheckParameterWithTimestampIsValid(new Ixririo_BACnetXmlAtt(para3.Eigenschaften), sPWN, sPWT);
                            if (sPWE != null)
                            {
                                sPara += sPWE;
                                logErrList.Add(sTimestamp + " - *ERROR* " + sPara);
                                iChangesErr++;
                                continue;
                            }

                            if (sPWT == para3.WertGeaendert)
                            {
                                continue;                                // kein Geänderter Wert  
                            }
                            if (sPWN == para3.Wert)
                            {
                                sPara = "";                              // Wert hat sich nicht geändert
                            }
                            else
                            {
                                // Valid states run from 0 to M_States minus 1. Example: with
                                // M_States 4, values 0 to 3 are accepted, while "4" or "-1" keeps
                                // the old value and logs "???".
                                if (GpConvert.CmpFloatString(sPWN, para3_att.M_States.ToString()) == 1
                                    || GpConvert.CmpFloatString(sPWN, para3_att.M_States.ToString()) == 0 /* M_States ist obere Grenze -1  <--> M_FunctionText-Anzahl */
                                    || GpConvert.CmpFloatString(sPWN, "0") == -1)
                                {
                                    sPara += para3.Wert + " --> ???";
                                    sPWN = para3.Wert;
                                }
                                else
                                    sPara += para3.Wert + " --> " + sPWN;
                            }
                            if (!para3.SetValue(sPWN, sPWT))
                                para3.SetValueForce(sPWN, sPWT);
                        }
                        else
                        {
                            if (tabSpeedUpParaU != null) para3 = tabSpeedUpParaU.GetParameterListe(uiParaNo, ref uiIndex) as CSaGPItemListenParameter; else para3 = actProj.FbCfg.PARA.GetParameterListe(uiParaNo, ref uiIndex);
                            if (para3 == null)
                            {
                                continue;  // not in parameter list include geloescht
                            }

                            sPara = GpConvert.ToHex(uiParaNo) + ":" + para3.Name + "[" + uiIndex.ToString("D2") + "] ";
                            Ixririo_BACnetXmlAtt inx3_att = new Ixririo_BACnetXmlAtt(para3.Eigenschaften);
                            CSaGPItemListenParameter part3 = para3 as CSaGPItemListenParameter;
                            itemIndex = part3.WerteFeld[uiIndex] as TabParaFieldItem;
                            if (itemIndex == null)
                            {
                                continue;
                            }
                            sPWN = prop.GetItemString("PWM");
                            sPWT = prop.GetItemString("ZEIT");
                            sPWE = AnlagenSymtabs.CheckParameterWithTimestampIsValid(AnlagenSymtabs.CreateRelevantBACnetXmlAttFromLPara(para3.Eigenschaften, itemIndex.Eigenschaften), sPWN, sPWT);
                            if (sPWE != null)
                            {
                                sPara += sPWE;
                                logErrList.Add(sTimestamp + " - *ERROR* " + sPara);
                                iChangesErr++;
                                continue;
                            }
                            if (itemIndex != null)
                            {
                                if (sPWT == itemIndex.WertGeaendert)
                                {
                                    continue;
                                    // kein Geänderter Wert
                                }
                                if (sPWN == itemIndex.Wert)
                                {
                                    sPara = "";                              // Wert hat sich nicht geändert
                                }
                                else
                                {
                                    // Same state range check as for plain multi-state parameters,
                                    // using the list parameter's M_States.
                                    if (GpConvert.CmpFloatString(sPWN, inx3_att.M_States.ToString()) == 1
                                        || GpConvert.CmpFloatString(sPWN, inx3_att.M_States.ToString()) == 0 /* M_States ist obere Grenze -1  <--> M_FunctionText-Anzahl */
                                        || GpConvert.CmpFloatString(sPWN, "0") == -1)
                                    {
                                        sPara += itemIndex.Wert + " --> ???";
                                        sPWN = itemIndex.Wert;
                                    }
                                    else
                                        sPara += itemIndex.Wert + " --> " + sPWN;
                                }
                                part3.SetIndexValue(uiIndex, sPWN, sPWT);
                            }
                        }
                        break;

                    // Calendars are skipped when unknown or when the timestamp is unchanged.
                    // Otherwise they are always logged: "X" marks a date list that changed and "-"
                    // an unchanged one.
                    case IDKenner.Calendar:
                        CSaGPItemCalendar calendar_item = actProj.FbCfg.Calendar[uiParaNo];
                        if (calendar_item != null)
                        {
                            sPWT = prop.GetItemString("ZEIT");
                            if (sPWT == calendar_item.WertGeaendert)
                            {
                                continue;  // kein Geänderter Wert  
                            }

                            sPWN = prop.GetItemString("BAC_DATELIST");

                            TimePgmComparer comp = new TimePgmComparer();
                            // The check returns a message whose empty length means the date list
                            // is valid. Only then are the timestamp and, if different, the date
                            // list stored.
                            if (comp.IsDateListOK(sPWN, false).Length == 0)
                            {
                                calendar_item.WertGeaendert = sPWT;
                                bool bList = (calendar_item.DateList != sPWN);
                                if (bList)
                                    calendar_item.DateList = sPWN;
                                
                                sPara = GpConvert.ToHex(uiParaNo) + ":" + calendar_item.Name + " ";
                                sPara += " DateList --> " + (bList ? "X" : "-");
                            }
                            else
                            {
                                // An invalid date list leaves the calendar untouched but is still
                                // logged with "???" and counted as a change.
                                sPara = GpConvert.ToHex(uiParaNo) + ":" + calendar_item.Name + " ";
                                sPara += " DateList --> ???";
                            }
                        }
                        else
                        {
                            continue;  // not in parameter list include geloescht
                        }
                        break;

                    case IDKenner.Schedule:
                        // Schedules are taken over only when the effective period, weekly schedule
                        // and exception schedule all pass their checks. The exception schedule is
                        // checked against the calendar table built before the loop. Each of the
                        // three parts is stored only if it differs, and the log marks each part
                        // "(X)" when stored or "(-)" when not.
                        CSaGPItemSchedule schedule_item = actProj.FbCfg.Schedule[uiParaNo];
                        if (schedule_item != null)
                        {
                            sPWT = prop.GetItemString("ZEIT");
                            if (sPWT == schedule_item.WertGeaendert)
                            {
                                continue;                                // kein Geänderter Wert  
                            }

                            string sEP = prop.GetItemString("BAC_EFFECTIVE_PERIOD");
                            string sWS = prop.GetItemString("BAC_WEEKLY_SCHEDULE");
                            string sES = prop.GetItemString("BAC_EXCEPTION_SCHEDULE");
                            string sRL = prop.GetItemString("BAC_OBJ_PROP_REFERENCES_LIST");

                            TimePgmComparer comp = new TimePgmComparer();
                            if (comp.IsEffectivePeriodOK(sEP, false).Length == 0
                                && comp.IsWeeklyScheduleOK(sWS, false).Length == 0
                                && comp.IsExceptionScheduleOK(tabCalendar, sES, false).Length == 0)
                            {
                                schedule_item.WertGeaendert = sPWT;
                                bool bEP = (schedule_item.EffectivePeriod != sEP);
                                if (bEP)
                                    schedule_item.EffectivePeriod = sEP;
                                bool bWS = (schedule_item.WeeklySchedule != sWS);
                                if (bWS)
                                    schedule_item.WeeklySchedule = sWS;
                                bool bES = (schedule_item.ExceptionSchedule != sES);
                                if (bES)
                                    schedule_item.ExceptionSchedule = sES;

                                sPara = GpConvert.ToHex(uiParaNo) + ":" + schedule_item.Name + " ";
                                sPara += " EffectivePeriod" + (bEP ? "(X)" : "(-)");
                                sPara += " WeeklySchedule" + (bWS ? "(X)" : "(-)");
                                sPara += " ExceptionSchedule" + (bES ? "(X)" : "(-)");

                                // hole Unterschiede in der Referenzliste (SS/9PS gelöschte/geaenderte IDs
                                bool bRL = (schedule_item.ListOfObjectPropertyReferences != sRL);
                                sPara += " ReferenceList" + (bRL ? "(X)" : "(-)");
                                if (bRL)
                                {
                                    // The reference list is parsed into a table keyed by parameter
                                    // number, and references whose object no longer exists in the
                                    // project are dropped.
                                    Hashtable tableRef = ItemScheduleRef.ParseScheduleRefString(sRL);
                                    if (tableRef != null && tableRef.Count > 0)
                                    {
                                        List<uint> listRemove = new List<uint>();

                                        // Missing numbers are first collected and removed in a
                                        // second loop, because removing entries from a Hashtable
                                        // while enumerating it throws.
                                        IDictionaryEnumerator enu = tableRef.GetEnumerator();
                                        while (enu.MoveNext())
                                        {
                                            uint pNo = (uint)enu.Key;
                                            ItemScheduleRef refItem = (ItemScheduleRef)enu.Value;

                                            // The full ID is formed by OR-ing the number into the
                                            // constant. Example: number 0x15 gives 0x5A000015,
                                            // which is looked up with DP and also shown in the log
                                            // with X8 formatting.
                                            uint uiID = 0x5A000000u | pNo;
                                            object check = actProj.FbCfg.DP(uiID);
                                            if (check == null)
                                                listRemove.Add(pNo);
                                        }

                                        foreach (uint paraNo in listRemove)
                                        {
                                            tableRef.Remove(paraNo);
                                            uint iden = 0x5A000000u | paraNo;
                                            sPara += "   !! Reference-ID: 0x" + iden.ToString("X8") + " deleted";
                                        }

                                        // The cleaned list is rebuilt as a string and stored, and
                                        // a sync notification reports that the reference list
                                        // changed.
                                        schedule_item.ListOfObjectPropertyReferences = ItemScheduleRef.CreateScheduleRefString(tableRef);
                                        Globals.GrafProMessenger.RaiseSyncNotify(schedule_item, new SaPlugInEventArgs(EventHint.BACnetReferenceListChanged));
                                    }
                                    else
                                        schedule_item.ListOfObjectPropertyReferences = sRL;
                                }
                            }
                            else
                            {
                                // A schedule that fails any of the three checks is not changed but
                                // is logged with "???" and counted.
                                sPara = GpConvert.ToHex(uiParaNo) + ":" + schedule_item.Name + " ???";
                            }
                        }
                        else
                        {
                            continue;  // not in parameter list include geloescht
                        }
                        break;

                    default:
                        continue;
                }

                // Only entries with log text count as changes. Entries whose value was equal had
                // sPara cleared above.
                if (sPara.Length > 0)
                {
                    iChanges++;
                    logList.Add(sTimestamp + " - " + sPara);
                }
            }
            return iChanges + iChangesErr;
        }

        /// <summary>
        /// Merges BACnet values from the station into the project's BACnet objects through a plugin
        /// library. This runs only when the CPU at uiStation is found and is a BACnet device. It
        /// returns the count of listToWrite after the merge, 0 for an empty list or a CPU that is
        /// not a BACnet device, and -1 after an exception, which is logged and shown to the user.
        /// </summary>
        public int UpdateBACnetData(uint uiStation, SaPropertyList_MBS pList, StrList logList)
        { // pList -> Values currently read out from BMAS system 
            List<string> listToWrite;
            if (pList.Count > 0)
            {
                // The property list is turned into the string form that the merge call takes.
                listToWrite = pList.ToStrList_MBS();
                try
                {
                    Anlage actProj = Daten.CurrentProjekt;
                    CpuInfo currCpu = HwInfo.FindCpuByAdr(uiStation);
                    // The merge interface is loaded by name from GProBACnet.dll in the plugin
                    // folder.
                    IBACnetMBSToolLib BacnetMBSToolLib = SFU.GetInterfaceFromDLL("SaInterface.IBACnetMBSToolLib", DriveUtil.PluginPfad(), "GProBACnet.dll") as IBACnetMBSToolLib;

                    if (currCpu != null && currCpu.BACnetDevice)
                    {
                        // The device object is looked up by the CPU's BACnet ID. All BACnet
                        // objects of the project are passed to the merge along with the device ID.
                        CSaGPItemBACnetObject item = actProj.BACnet.GetBACnetObject(currCpu.BACnetID);
                        List<IItemBACnetObject> listBACnetObjects = actProj.BACnet.GetListAllBACnetObjects(false);

                        List<string> objectsChanged = null;
                        // The merge writes its own messages into logList. Its boolean result does
                        // not change what this method returns.
                        bool resultOk = BacnetMBSToolLib.MergeBACnetChanges(ref objectsChanged, logList, item.IdDevice, listBACnetObjects, listToWrite);
                        if (!resultOk)
                        {
                            // merge failed
                        }

                        // update projekt with user changes
                        if (listToWrite.Count > 0)
                            Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.BACnetIdDataUpdated));

                        // Reached only for a BACnet device. The notification above is raised only
                        // when the list is not empty.
                        return listToWrite.Count;
                    }
                    return 0;
                }
                catch (Exception ex)
                {
                    // Any failure in lookup, loading or merging ends up here. The exception is
                    // wrapped with a message, written to the error log together with this method's
                    // info, and shown to the user before -1 is returned.
                    GPException gpe = GPException.CastException(ex, "Mergen dyn. SymTab mit Projektdaten fehlgeschlagen !");
                    SaEventLog.Do.WriteToErrLog(System.Reflection.MethodBase.GetCurrentMethod(), gpe);
                    SaErrorMessageBox.DisplayError(gpe);
                }
            }
            else
                return 0;
            return -1;
        }
    }
}
