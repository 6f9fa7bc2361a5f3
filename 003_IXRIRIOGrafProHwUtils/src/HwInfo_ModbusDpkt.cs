/*
 * Collects and edits the links between a project's data and Modbus registers, as a partial part of
 * HwInfo. GetModSlaveDpList builds, for one CPU, a display list of its Modbus slave coils,
 * holdings and schedules, labelled with names, comments and plan paths. A group of static helpers
 * maps admin object IDs to Modbus datapoints, both by scanning SaHwTabUtils.ModbusListe() and
 * through the SaHwTabUtils lookup table. Modbus_SetLink and its variant clear that table before
 * they change IDLink on a main register and its follower registers. LinkDpWithModbusGeraet creates
 * the registers on a device first, saves, and then links each admin object through Modbus_SetLink,
 * which saves again. The remaining members count linked datapoints, find compatible unused
 * devices, and read CPU IP addresses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;            //für das Bearbeiten der XML-Elemente
using System.Linq;
using System.Drawing;

using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.GrafPro.Datentypen;
using IXRIRIO.GrafPro.BACnet;


namespace IXRIRIO.GrafPro.HwUtils
{
    /// <summary>
    /// Diverse hardwarebezogene Funktionen
    /// </summary>
    public partial class HwInfo : IHwInfo
    {
        /// <summary>
        /// liefert die Datenpunkte, Parameter und Zeitprogramme des Modbus-Slaves der CPU
        /// </summary>
        /// <param name="a_cpuInfo">die CPU</param>
        /// <returns>Liste der Slave-Datenpunkte</returns>
        public static List<CModbusSlaveDpktEx> GetModSlaveDpList(CpuInfo a_cpuInfo)
        {
            // Result list. It comes back empty when the CPU has no Modbus slave info or when no
            // plan sits at the CPU's station.
            List<CModbusSlaveDpktEx> tabDpEx = new List<CModbusSlaveDpktEx>();
            uint slaveId = a_cpuInfo.uID;
            uint slaveAddr = a_cpuInfo.Station;
            // The slave info is looked up by the CPU's uID, while its Station number is matched
            // against plan addresses below. A null result means the CPU has no Modbus slave.
            CModbusSlaveInfo modSlave = ModbusSlaveInfoList.GetModbusCpu(slaveId);
            if (modSlave == null) 
                return tabDpEx;

            Anlage anlage = Daten.CurrentProjekt;
            // map all subordinate planIDs to the given network address
            Hashtable tmpPlanIDs = anlage.FbCfg.CreateTabPlanIDtoStationNr();
            // Used as a set: the keys are the plan IDs whose station equals slaveAddr, and the
            // values stay null. Example: tmpPlanIDs {5→3, 7→4, 9→3} with slaveAddr 3 keeps plans 5
            // and 9.
            Hashtable tabPlanIDs = new Hashtable();
            foreach (uint id in tmpPlanIDs.Keys)
            {
                uint planAddr = (uint)tmpPlanIDs[id];
                if (planAddr == slaveAddr)
                    tabPlanIDs.Add(id, null);
            }
            int count = tabPlanIDs.Count;
            if (count == 0)
                return tabDpEx;
            //put plan full path and datapoint relations into tables
            Hashtable tabPlanInfos = new Hashtable();
            // Maps each datapoint or parameter ID to every plan that contains it, in the order the
            // plans are visited. Datapoints and parameters share one key space here.
            Dictionary<uint, List<uint>> tabDpPlanList = new Dictionary<uint, List<uint>>();
            foreach (uint planId in tabPlanIDs.Keys)
            {
                // The full path of the plan is the text that ends up in PlanInfo and ListPlanInfo.
                string planInfo = anlage.FbCfg.FullPathFromPlanID((int)planId);
                tabPlanInfos.Add(planId, planInfo);
                // A one-entry plan table, so that each GetAllDpInPlan and GetTabAllParaInPlan call
                // covers exactly this plan. Every hit can then be attributed to planId.
                Hashtable tmpTabPlanId = new Hashtable();
                tmpTabPlanId.Add(planId, null);

                ArrayList tmpAlDps = anlage.FbCfg.SIG.GetAllDpInPlan(tmpTabPlanId);
                foreach (CSaGPItemDatenpunkt dpInPlan in tmpAlDps)
                {
                    if (!tabDpPlanList.ContainsKey(dpInPlan.Id))
                        tabDpPlanList.Add(dpInPlan.Id, new List<uint> { planId });
                    else
                        tabDpPlanList[dpInPlan.Id].Add(planId);
                }

                // The keys of the returned table are taken as parameter IDs and recorded under
                // this plan, just like the datapoints above.
                Hashtable tabParas = anlage.FbCfg.PARA.GetTabAllParaInPlan(tmpTabPlanId, true);
                foreach (uint paraId in tabParas.Keys)
                {
                    if (!tabDpPlanList.ContainsKey(paraId))
                        tabDpPlanList.Add(paraId, new List<uint> { planId });
                    else
                        tabDpPlanList[paraId].Add(planId);
                }
            }
            
            //list of slave datapoints
            List<CModbusSlaveDpkt> tabCoils = modSlave.Coils(CModSlaveRegList.SPFilter.ALLE);
            List<CModbusSlaveDpkt> tabHoldings = modSlave.Holdings(CModSlaveRegList.SPFilter.ALLE);
            List<CModbusSlaveDpkt> tabSched = modSlave.Sched();
            // get xml file 
            XML_ModbusGeraet pSlaveFB = new XML_ModbusGeraet((XML_Geraet)a_cpuInfo.Geraet);

            InfoPM pInfoPM = new InfoPM();
            // These are shared across the coil and holding loops and are overwritten for every
            // entry.
            CSaGPItemDatenpunkt dp = null;
            CSaGPItemParameter para = null;
            // Each of the three loops has its own try block. A SystemException, such as a
            // NullReferenceException from dereferencing a null datapoint, ends only that loop:
            // entries already added stay in the list, and the next category is still processed.
            try
            {
                foreach (CModbusSlaveDpkt tabDP in tabCoils)
                {
                    // A DpktID of 0 means the slave point has no datapoint or parameter behind it,
                    // so the point is left out of the result.
                    CModbusSlaveDpktEx1 tabDPEx = new CModbusSlaveDpktEx1(tabDP);
                    uint dpktId = tabDPEx.DpktID;   // Id for datapoints or parameters
                    if (dpktId == 0)
                        continue;

                    //build a list with plan informations for datapoints
                    //or only one entry with plan info for parameters
                    List<string> tabListPlanInfo = new List<string>();
                    // Collects the plan paths for this ID in the order recorded above. An ID found
                    // in no plan gives an empty list, and PlanInfo then shows "-".
                    if (tabDpPlanList.ContainsKey(dpktId))
                    {
                        List<uint> alPlanIDs = tabDpPlanList[dpktId];
                        foreach (uint planId in alPlanIDs)
                        {
                            if (tabPlanInfos.ContainsKey(planId))
                                tabListPlanInfo.Add((string)tabPlanInfos[planId]);
                        }
                    }

                    // IsSignal decides whether the ID is resolved through the signal table (GetDP)
                    // or the parameter table (GetParameter).
                    if (tabDPEx.IsSignal)   //Datapoint
                    {
                        dp = anlage.FbCfg.SIG.GetDP((int)tabDPEx.DpktID);
                        tabDPEx.Name = dp.Name;     // read info from datapoint
                        // Erw appends a marker to the name: TYP1 gives "(L)", TYP2 gives "(H)",
                        // and any other value adds nothing.
                        switch(tabDP.Erw)
                        {
                            case CModbusSlaveDpkt.DPErw.TYP1:
                                tabDPEx.Name += "(L)";
                                break;
                            case CModbusSlaveDpkt.DPErw.TYP2:
                                tabDPEx.Name += "(H)";
                                break;
                        }
                        tabDPEx.Kommentar = dp.Kommentar;
                        // PlanInfo is the first collected path, or "-" when there is none.
                        tabDPEx.PlanInfo = tabListPlanInfo.Count > 0 ? tabListPlanInfo[0] : "-";
                        tabDPEx.ListPlanInfo = new List<string>(tabListPlanInfo);
                        // This works on the copied ListPlanInfo, not on tabListPlanInfo. PlanInfo
                        // was assigned before this call, so it keeps the first entry of the list
                        // as it stood before the call.
                        CorrectionOrderOfListPlanInfo(dp, tabPlanInfos, tabDPEx.ListPlanInfo);
                    }
                    else//Parameter
                    {
                        para = anlage.FbCfg.PARA.GetParameter(tabDPEx.DpktID);
                        tabDPEx.Name = para.Name;     // read info from parameter
                        // An array element gets its index appended before the Erw marker. Example:
                        // parameter "P" with ItemNum 3 and Erw TYP2 becomes "P[3](H)". ItemNum 0
                        // leaves the name unchanged.
                        if(tabDP.ItemNum > 0)
                        {
                            tabDPEx.Name = string.Format("{0}[{1}]", tabDPEx.Name, tabDP.ItemNum);
                        }
                        switch(tabDP.Erw)
                        {
                            case CModbusSlaveDpkt.DPErw.TYP1:
                                tabDPEx.Name += "(L)";
                                break;
                            case CModbusSlaveDpkt.DPErw.TYP2:
                                tabDPEx.Name += "(H)";
                                break;
                        }
                        tabDPEx.Kommentar = para.Kommentar;
                        tabDPEx.PlanInfo = tabListPlanInfo.Count > 0 ? tabListPlanInfo[0] : "-";
                        // The parameter branch does not call CorrectionOrderOfListPlanInfo.
                        tabDPEx.ListPlanInfo = new List<string>(tabListPlanInfo);
                    }

                    tabDpEx.Add(tabDPEx);
                }
            }
            catch (SystemException e)
            {
                string tmp = e.Message;
            }



            try
            {
                // Holdings go through the same steps as coils. In addition they copy Properties
                // from the datapoint or parameter, and list parameters can take their comment from
                // a field element.
                foreach (CModbusSlaveDpkt tabDP in tabHoldings)
                {
                    CModbusSlaveDpktEx1 tabDPEx = new CModbusSlaveDpktEx1(tabDP);
                    uint dpktId = tabDPEx.DpktID;   // Id for datapoints or parameters
                    if (dpktId == 0)
                        continue;

                    //build a list with plan informations for datapoints
                    //or only one entry with plan info for parameters
                    List<string> tabListPlanInfo = new List<string>();
                    if(tabDpPlanList.ContainsKey(dpktId)==true)
                    {
                        List<uint> alPlanIDs = tabDpPlanList[dpktId];
                        foreach (uint planId in alPlanIDs)
                        {
                            if (tabPlanInfos.ContainsKey(planId))
                                tabListPlanInfo.Add((string)tabPlanInfos[planId]);
                        }
                    }

                    if (tabDPEx.IsSignal)   //Datapoint
                    {
                        dp = anlage.FbCfg.SIG.GetDP((int)tabDPEx.DpktID);
                        tabDPEx.Name = dp.Name;     // read info from datapoint
                        switch(tabDP.Erw)
                        {
                            case CModbusSlaveDpkt.DPErw.TYP1:
                                tabDPEx.Name += "(L)";
                                break;
                            case CModbusSlaveDpkt.DPErw.TYP2:
                                tabDPEx.Name += "(H)";
                                break;
                        }
                        tabDPEx.Kommentar = dp.Kommentar;
                        // Properties are copied for holdings only. Coil entries leave them at
                        // whatever CModbusSlaveDpktEx1 sets.
                        tabDPEx.Properties = dp.Properties;
                        tabDPEx.PlanInfo = tabListPlanInfo.Count > 0 ? tabListPlanInfo[0] : "-";
                        tabDPEx.ListPlanInfo = new List<string>(tabListPlanInfo);
                        CorrectionOrderOfListPlanInfo(dp, tabPlanInfos, tabDPEx.ListPlanInfo);
                    }
                    else//Parameter
                    {
                        para = anlage.FbCfg.PARA.GetParameter(tabDPEx.DpktID);
                        tabDPEx.Name = para.Name;     // read info from parameter

                        if (tabDP.ItemNum > 0)
                        {
                            tabDPEx.Name = string.Format("{0}[{1}]", tabDPEx.Name, tabDP.ItemNum);
                        }
                        switch(tabDP.Erw)
                        {
                            case CModbusSlaveDpkt.DPErw.TYP1:
                                tabDPEx.Name += "(L)";
                                break;
                            case CModbusSlaveDpkt.DPErw.TYP2:
                                tabDPEx.Name += "(H)";
                                break;
                        }
                        // Listenparameter: Kommentar des Feldelements bevorzugen
                        string kommentar = para.Kommentar;
                        CSaGPItemListenParameter listPara = para as CSaGPItemListenParameter;
                        if (listPara != null)
                        {
                            TabParaField werteFeld = listPara.WerteFeld;
                            if (werteFeld != null && werteFeld.ContainsKey((uint)tabDP.ItemNum))
                            {
                                TabParaFieldItem feldItem = werteFeld[(uint)tabDP.ItemNum] as TabParaFieldItem;
                                if (feldItem != null && !string.IsNullOrWhiteSpace(feldItem.Kommentar))
                                    kommentar = feldItem.Kommentar;
                            }
                        }
                        tabDPEx.Kommentar = kommentar;
                        tabDPEx.Properties = para.Properties;
                        tabDPEx.PlanInfo = tabListPlanInfo.Count > 0 ? tabListPlanInfo[0] : "-";
                        tabDPEx.ListPlanInfo = new List<string>(tabListPlanInfo);

                    }
                    tabDpEx.Add(tabDPEx);
                }
            }
            catch (SystemException e)
            {
                string tmp = e.Message;
            }



            try
            {
                //schedule part of modbus slave
                foreach(CModbusSlaveDpkt tabDP in tabSched)
                {
                    // Schedules use the plain CModbusSlaveDpktEx wrapper and skip the plan lookup.
                    // Their PlanInfo names the automation station instead.
                    CModbusSlaveDpktEx tabDPEx = new CModbusSlaveDpktEx(tabDP);
                    uint dpktId = tabDPEx.DpktID;   // Id for datapoints or parameters
                    if (dpktId == 0)
                        continue;
                    CSaGPItemSchedule scheditem = anlage.FbCfg.Schedule.GetSchedule(tabDPEx.DpktID);
                    tabDPEx.Name = scheditem.Name;
                    tabDPEx.Kommentar = scheditem.Kommentar;
                    // "D2" pads the station to at least two digits: 7 becomes "07", 123 stays
                    // "123". Example result: translated label + " 07 [" + AS_Name + "]".
                    string cpuStation = LangUtils.Translate("$Automationsstation") + " " + a_cpuInfo.Station.ToString("D2");
                    tabDPEx.PlanInfo = cpuStation + " [" + a_cpuInfo.AS_Name + "]";
                    tabDpEx.Add(tabDPEx);
                }
            }
            catch (SystemException e)
            {
                string tmp = e.Message;
            }
            // Order of the result: coils first, then holdings, then schedules, each in the order
            // its source list returned.
            return tabDpEx;
        }//public static List<CModbusSlaveDpktEx> GetModSlaveDpList(CpuInfo a_cpuInfo)

        /// <summary>
        /// Prueft ob zum Ea mit 'logAdr' ein TypFB gehört dessen ID mit 'idFB' übereinstimmt
        /// </summary>
        /// <param name="strErrText">falls true war diese String leer</param>
        /// <param name="uiIdFB">die ID des Funktionsbausteins</param>
        /// <param name="uiLogAdr">die Logische Adr. PIO+Module+Ea</param>
        /// <param name="uiEaMaske">1 in den relevanten Bits</param>
        /// <returns></returns>
        public bool IsLinkedEaOK(out string strErrText, uint uiPIO, uint uiIdFB, uint uiLogAdr, uint uiEaMaske)
        {
            strErrText = "";
            // strErrText is always returned empty. The result is true as soon as any non-null
            // linked I/O entry for this address and mask carries the function block ID uiIdFB. An
            // empty list gives false.
            List<EaInfo> al = FindLinkedEa(uiLogAdr, uiEaMaske);
            for(int i=0;i<al.Count;i++)
            {
                EaInfo ainf = al[i];
                if(ainf != null && ainf.FbID == uiIdFB)
                    return true;
            }
            return false;
        } //public bool IsLinkedEaOK


        /// <summary>
        /// ermittelt die CPU-Liste neu
        /// </summary>
        /// <param name="Warnings"></param>
        /// <returns></returns>
        public static bool CheckModbusDpkt(StrList Warnings)
        {
            // Replaces the static m_CpuListe with the list of a freshly built CpuInfoList. The
            // method then adds one fixed entry to Warnings and returns true in every case.
            CpuInfoList cpuListe = new CpuInfoList();
            m_CpuListe = cpuListe.CpuListe;

            Warnings.Add("Keine Information");
            return true;
        }

        #region 2014-06-20

        /// <summary>
        /// zählt die verknüpften Modbus-Datenpunkte der angegebenen Geräte
        /// </summary>
        /// <param name="IdList">IDs der Geräte</param>
        /// <param name="nHoldings"></param>
        /// <param name="nCoils"></param>
        public void GetAllModbusDpkt(List<uint> IdList, out uint nHoldings, out uint nCoils )
        {
            // Counts only Modbus datapoints that satisfy two conditions: their IDLink is a key of
            // the project's Modbus admin-object table, and their IDGeraet is in IdList. Analog
            // points count as holdings, all others as coils. An empty IdList gives 0 and 0.
            nHoldings = nCoils = (uint)0;
            // The admin-object table is rebuilt on every call, so the counts reflect the current
            // project state.
            Hashtable tmptabAdminObj = Daten.CurrentProjekt.FbCfg.AdminObj.CreateTabModbusObjects();
            List<ModbusDpkt> modLst = SaHwTabUtils.ModbusListe();
            foreach (ModbusDpkt mdbDp in modLst)
            {
                uint linkId = mdbDp.IDLink;
                if (tmptabAdminObj.ContainsKey(linkId))
                {
                    bool Bcontain = false;
                    // A linear search of IdList for every linked datapoint. Duplicate IDs in
                    // IdList don't change the result.
                    foreach (uint id in IdList)
                    {
                        if (mdbDp.IDGeraet == id)
                        {
                            Bcontain = true;
                            break;
                        }
                    }
                    if (Bcontain== false)
                        continue;

                    if (mdbDp.IsAnalog)
                        ++nHoldings;
                    else
                        ++nCoils;
                }
            }

            
        }


        public void GetAllModbusDpkt(out uint nHoldings, out uint nCoils )
        {
            // Passing null as the plan filter counts every linked Modbus datapoint of the project.
            GetAllModbusDpkt(out nHoldings, out nCoils, null);
        }


        public void GetAllModbusDpkt(out uint nHoldings, out uint nCoils, Hashtable tabPlanIDs )
        {
            // Same counting as the device overload, but optionally restricted by plan instead of
            // by device.
            nHoldings = nCoils = (uint)0;
            Hashtable tabAdminObj = Daten.CurrentProjekt.FbCfg.AdminObj.CreateTabModbusObjects();
            List<ModbusDpkt> modLst = SaHwTabUtils.ModbusListe();
            foreach (ModbusDpkt mdbDp in modLst)
            {
                uint linkId = mdbDp.IDLink;
                if (tabAdminObj.ContainsKey(linkId))
                {
                    // With a filter present, an entry counts only if its admin object is an
                    // ItemModbusObject whose IdPlan is a key of tabPlanIDs. The lookup uses a
                    // boxed int, and a Hashtable keyed with boxed uint values of the same number
                    // does not match it.
                    if (tabPlanIDs != null)
                    {
                        ItemModbusObject modbusObj = tabAdminObj[linkId] as ItemModbusObject;
                        if (modbusObj == null || tabPlanIDs.ContainsKey((int)modbusObj.IdPlan) == false)
                            continue;
                    }
                    if (mdbDp.IsAnalog)
                        ++nHoldings;
                    else
                        ++nCoils;
                }
            }
        }

        /// <summary>
        /// aus modbus.xml wird die dpkt.ID->uiDpID-Nummer gesucht für adminID
        /// uiDpID=Signal||Parameter-Haupt-ID-Nummer
        /// </summary>
        /// <param name="adminID"></param>
        /// <returns></returns>
        public static uiUnion Modbus_GetDpktID(uint adminID)
        {
            // Linear scan that returns the first datapoint whose IDLink equals adminID. Unlinked
            // entries carry uint.MinValue (0) after Modbus_ClearLink, so an adminID of 0 can match
            // one of them.
            List<ModbusDpkt> modLst = SaHwTabUtils.ModbusListe();
            foreach (ModbusDpkt mdbDp in modLst)
            {
                if (mdbDp.IDLink == adminID)
                {
                    // Upper32 of the result is the Modbus datapoint ID and Lower32 is the register
                    // count. The count comes from the "Len" option and is forced to 1 when Options
                    // is null or Len reads 0. Example: Len 4 gives (ID, 4).
                    uint len = 1;
                    if(mdbDp.Options != null)
                    {
                        len = mdbDp.Options.GetItemUInt("Len");
                        if (len == 0)
                            len = 1;
                    }
                    return new uiUnion(mdbDp.ID, len);
                }
            }

            // When no entry is linked to adminID, the default uiUnion is returned.
            // Modbus_GetDpkt(uiUnion) treats a value with Upper32 = 0 as not found.
            return new uiUnion();
        }

        /// <summary>
        /// aus modbus.xml wird die dpkt.ID->uiDpID-Nummer gesucht für adminID
        /// uiDpID=Signal||Parameter-Haupt-ID-Nummer
        /// CACHE-VERSION
        /// </summary>
        /// <param name="adminID"></param>
        /// <returns></returns>
        public static uiUnion Modbus_GetDpktIDfromCache(uint adminID)
        {
            // Gives the same result as Modbus_GetDpktID, but from the link-ID table of
            // SaHwTabUtils instead of a list scan. Modbus_SetLink and its variant clear that table
            // before they change any IDLink.
            var tabFbToId = SaHwTabUtils.TabLinkIdToModbusDpkt();

            // A null table or a missing key yields the default uiUnion, just as a failed scan
            // does.
            if (tabFbToId != null && tabFbToId.ContainsKey(adminID))
            {
                ModbusDpkt mdbDp = tabFbToId[adminID];
                {
                    uint len = 1;
                    if (mdbDp.Options != null)
                    {
                        len = mdbDp.Options.GetItemUInt("Len");
                        if (len == 0)
                            len = 1;
                    }
                    return new uiUnion(mdbDp.ID, len);
                }
            }
            return new uiUnion();
        }

        /// <summary>
        /// die adminID muss die Anzahl Register tragen als erstes/hauptregister
        /// <para>Dieses Register 'baut' dann die Group-Register auf</para>
        /// </summary>
        /// <param name="modID">die hier angegebene Anzahl Register werden an modID angehängt wenn in passendes XML gefunden/neu angelegt wird</param>
        /// <param name="adminID">ID des Admin-Obj(Holding/Coil)</param>
        /// <param name="uiDpID"></param>
        /// <returns></returns>
        public static bool Modbus_SetLink(uiUnion modID, uint adminID, uint uiDpID)
        {
            //das ist sehr wichtig !!!
            SaHwTabUtils.ClearTabAdminIdToModbusDpkte();

            // Upper32 selects the main register. Lower32 is the number of consecutive registers
            // that follow the main register's link.
            ModbusDpkt mdbDp = SaHwTabUtils.GetModbusDpkt(modID.Upper32);
            if (mdbDp == null) return false;
            // If the main register is already linked to this admin object, the method returns true
            // without touching the options of the group or saving.
            if (mdbDp.IDLink == adminID)
                return true;

            mdbDp.IDLink = adminID;

            // Only groups (Lower32 > 1) touch the follower registers and options. Example: main
            // Register 100 with Lower32 3 gets LfdNr 1 and Len 3; registers 101 and 102 get the
            // same IDLink, First = main ID in hex, and LfdNr 2 and 3.
            if (modID.Lower32 > 1)
            {
                //link mehrere Register
                uint regBase = mdbDp.Register;
                XML_ModbusGeraet modGeraet = mdbDp.m_Modbus;
                // An adminID of uint.MinValue (0) unlinks the group. The main register's LfdNr and
                // Len become 0, and the followers lose their First and LfdNr options.
                if (adminID != uint.MinValue)
                {
                    mdbDp.Option_LfdNr = 1;
                    mdbDp.Option_Len = modID.Lower32;
                }
                else
                {
                    mdbDp.Option_LfdNr = 0;
                    mdbDp.Option_Len = 0;
                }

                for(uint i=1; i < modID.Lower32; i++)
                {
                    uint modRegNr = regBase + i;
                    ModbusDpkt mdbDp2 = SaHwTabUtils.GetModbusDpkt(modGeraet,modRegNr);
                    // Follower register numbers that have no datapoint on this device are skipped
                    // and the loop continues.
                    if(mdbDp2 != null)
                    {
                        mdbDp2.IDLink = adminID;
                        if (adminID != uint.MinValue)
                        {
                            mdbDp2.SetOption("First", GpConvert.ToHex(mdbDp.ID));
                            mdbDp2.SetOption("LfdNr", (i+1).ToString());
                        }
                        else
                        {
                            mdbDp2.RemoveOption("First");
                            mdbDp2.RemoveOption("LfdNr");
                        }
                    }
                } 

            }

            Anlage anlage = Daten.CurrentProjekt;
            // Persists the changed IDLink values and options to the Modbus configuration of the
            // current project.
            anlage.HwCfg.SaveModbus();
            return true;
        }

        /// <summary>
        /// die adminID muss die Anzahl Register tragen als erstes/hauptregister
        /// <para>Dieses Register 'baut' dann die Group-Register auf</para>
        /// SaveModbus() muss anschließend ausgelöst werden
        /// </summary>
        /// <param name="modID">die hier angegebene Anzahl Register werden an modID angehängt wenn in passendes XML gefunden/neu angelegt wird</param>
        /// <param name="adminID">ID des Admin-Obj(Holding/Coil)</param>
        /// <param name="uiDpID"></param>
        /// <returns></returns>
        public static bool Modbus_SetLink_Without_SaveModbus(uiUnion modID, uint adminID, uint uiDpID )
        {
            //das ist sehr wichtig !!!
            SaHwTabUtils.ClearTabAdminIdToModbusDpkte();

            // Runs the same steps as Modbus_SetLink, including the early true when already linked,
            // but does not save. The caller must call HwCfgSaveModbus afterwards, otherwise the
            // changes are not written.
            ModbusDpkt mdbDp = SaHwTabUtils.GetModbusDpkt(modID.Upper32);
            if (mdbDp == null) return false;
            if (mdbDp.IDLink == adminID)
                return true;

            mdbDp.IDLink = adminID;

            if (modID.Lower32 > 1)
            {
                //link mehrere Register
                uint regBase = mdbDp.Register;
                XML_ModbusGeraet modGeraet = mdbDp.m_Modbus;
                if (adminID != uint.MinValue)
                {
                    mdbDp.Option_LfdNr = 1;
                    mdbDp.Option_Len = modID.Lower32;
                }
                else
                {
                    mdbDp.Option_LfdNr = 0;
                    mdbDp.Option_Len = 0;
                }

                for(uint i=1; i < modID.Lower32; i++)
                {
                    // Register numbers are regBase + i, so the follower with i = 1 is the register
                    // right after the main one, and it receives LfdNr 2.
                    uint modRegNr = regBase + (uint)i;
                    ModbusDpkt mdbDp2 = SaHwTabUtils.GetModbusDpkt(modGeraet,modRegNr);
                    if(mdbDp2 != null)
                    {
                        mdbDp2.IDLink = adminID;
                        if (adminID != uint.MinValue)
                        {
                            mdbDp2.SetOption("First", GpConvert.ToHex(mdbDp.ID));
                            mdbDp2.SetOption("LfdNr", (i+1).ToString());
                        }
                        else
                        {
                            mdbDp2.RemoveOption("First");
                            mdbDp2.RemoveOption("LfdNr");
                        }
                    }
                } 

            }

            return true;
        }


        /// <summary>
        /// abenteuerliche Function!<para></para>
        /// speichert Modbus.xml ohne vorher irgendein Modbus-Knoten zu ändern
        /// (wenn dann vorher Veränderungen innerhalb modbus.xml vorgenommen wurden die ansonsten nicht im modbus.xml sind)
        /// </summary>
        public static void HwCfgSaveModbus()
        {
            // Writes the current in-memory Modbus configuration unchanged. This is the save step
            // that Modbus_SetLink_Without_SaveModbus leaves to its caller.
            Anlage anlage = Daten.CurrentProjekt;
            anlage.HwCfg.SaveModbus();
        }


        /// <summary>
        /// 'improvisierter' Nachfolger von Modbus_ClearLink(uint adminID)
        /// entfernt verbindungen ab +-2013-09-30
        ///<para>geht über SaHwTabUtils.ModbusListe() anstelle von Hardware.ModbusDpkte</para><br/>
        ///<br>nutzt ht.container(ModbusDpk.IDLink) (ht.Keys entsprechen IDLinks welche wohl auch gelöscht wurden!) (+-2013-09-30) 
        ///<br/>theoretisch hiernach Speichern von Modbus.xml benötigt </br>
        /// </summary>
        /// <param name="ht">Hashtable mit IDs != 0 welche zu löschen/zurücksetzen sind (falls darin enthalten )</param>
        /// <returns>true falls etwas zurückgesetzt wurde</returns>
        public bool Modbus_ClearLinkWithTab(Hashtable ht)
        {
            // Instance entry point for the static Modbus_ClearLink, including its save when
            // something was reset.
            return Modbus_ClearLink(ht);
        }


        /// <summary>
        /// 'improvisierter' Nachfolger von Modbus_ClearLink(uint adminID)
        /// entfernt verbindungen ab +-2013-09-30
        ///<para>geht über SaHwTabUtils.ModbusListe() anstelle von Hardware.ModbusDpkte</para><br/>
        ///<br>nutzt ht.container(ModbusDpk.IDLink) ((1)ht.Keys entsprechen IDLinks welche wohl auch gelöscht wurden!) (+-2013-09-30) </br>
        ///<br>2014-01-02 Zugriff ModLst</br>
        /// </summary>
        /// <param name="ht">Hashtable mit IDs != 0 welche zu löschen/zurücksetzen sind (falls darin enthalten )</param>
        /// <returns>true falls etwas zurückgesetzt wurde</returns>
        public static bool Modbus_ClearLink(Hashtable ht)
        {
            bool result = false;

            // A null table resets nothing and saves nothing.
            if (ht == null) 
                return false;

            List<ModbusDpkt> modLst = SaHwTabUtils.ModbusListe();
            foreach (ModbusDpkt mdbDp in modLst)
            {
                // Entries that are already unlinked (0) are skipped. Every other entry whose
                // IDLink is a key of ht gets IDLink 0. The lookup uses the boxed uint IDLink, so
                // ht must be keyed with uint values.
                if (mdbDp.IDLink != uint.MinValue)
                {
                    if (ht.ContainsKey(mdbDp.IDLink))
                    {
                        mdbDp.IDLink = uint.MinValue;
                        result = true;
                    }
                }
            }

            // The configuration is saved only when at least one link was reset, and then only
            // once, after the whole loop.
            if (result)
            {
                Anlage anlage = Daten.CurrentProjekt;
                anlage.HwCfg.SaveModbus();
            }

            return result;
        }


        /// <summary>
        /// versucht anhand der Admin-Nummer<para></para>
        /// in modbus.xml die ModbusDaten zu suchen
        /// </summary>
        /// <param name="adminID"></param>
        /// <returns></returns>
        public static ModInfo Modbus_GetDpkt(uint adminID)
        {
            // Uses the table-based lookup. If an entry is found, ModInfo is built from the Modbus
            // datapoint ID in Upper32, and the register count is not used.
            uiUnion una = Modbus_GetDpktIDfromCache(adminID);
            if (una > uint.MinValue)
            {
                ModInfo modInf = new ModInfo(una.Upper32);
                return modInf;
            }
            return null;
        }


        /// <summary>
        /// versucht anhand der Main-Id-Nummer des zugehörigen Modbus-Objectes
        /// würde dann die Daten Namen->ModInfo holen
        /// </summary>
        /// <param name="dpktID">Main-ID</param>
        /// <returns></returns>
        public static ModInfo Modbus_GetDpkt(uiUnion dpktID)
        {
            // A null argument or an Upper32 of 0 means no datapoint, so null is returned. Lower32
            // is ignored.
            if (dpktID == null || dpktID.Upper32 == 0x00000000)
                return null;

            ModInfo modInf = new ModInfo(dpktID.Upper32);
            return modInf;
        }


        /// <summary>
        /// suche in Modbus nach der Registereigenschft (Name,Register...)
        /// einem Object mit ID dpktID
        /// </summary>
        /// <param name="dpktID"></param>
        /// <returns></returns>
        public static ModInfo Modbus_GetInfo(uint dpktID)
        {
            // Only an ID of 0 is rejected here. Any other value is passed to ModInfo as it is,
            // without checking it against the Modbus list.
            if (dpktID == 0)
                return null;

            ModInfo modInf = new ModInfo(dpktID);
            return modInf;
        }


        /// <summary>
        /// versucht anhand der Admin-Nummer<para></para>
        /// in modbus.xml die ModbusDaten zu suchen
        /// <para>per Id wird der ModbusDpkt ... per ID 500Reg 200000LogAdr geholt</para><br></br>
        /// his<br> - 2014-06-27: testgrund vermutlich um implicit requirements zu visualisieren(ist heute wohl nicht mehr brauchbar)</br>
        /// </summary>
        /// <param name="adminID"></param>
        /// <returns></returns>
        public object Modbus_GetObjDpkt(uint adminID)
        {

            // Returns the same as Modbus_GetDpkt(adminID), typed as object; null when adminID is
            // not linked.
            return Modbus_GetDpkt(adminID);
        }


        /// <summary>
        /// 1.stufe<br></br>
        /// vermutlich Verwendete als Abkürzung offensichtlich  nicht erlaubter 
        /// Zugriff zumindest Zugriffe vom Modbus Admin Graphikobjekt auf Datenpunkte die per Modbus gekommandet werden
        /// <paramref>uiIdDP</paramref>
        /// </summary>
        /// <param name="uiIdDP"></param>
        /// <returns>true if Kommandsperre</returns>
        public bool CheckDpKommSperre(uint uiIdDP)
        {
            // The ID manager classifies the ID. Only analog and binary signals are checked, and
            // every other kind gives false.
            ISaIdMgr tmpAnlage = Globals.IdMgr as ISaIdMgr;
            IDKenner tmpKenn = tmpAnlage.KennerFromID(uiIdDP);
            switch (tmpKenn)
            {
                case IDKenner.Signal_ANALOG:
                case IDKenner.Signal_BINAER:
                    {
                        // The signal ID goes straight to Modbus_GetInfo, and that ModInfo's
                        // KommSperre is the result. Modbus_GetInfo returns null only for ID 0, and
                        // a null ModInfo counts as blocked (true).
                        ModInfo dpModbus = Modbus_GetInfo(uiIdDP);
                        return dpModbus != null ? dpModbus.KommSperre : true;
                    }
                default:
                    break;
            }
            return false;
        }


        /// <summary>
        /// Z2: kein Verständnis wofür/warum<para></para>
        /// vermutlich getestete Prüfun aller möglichen Zugriffe (Register z.b.)
        /// 
        /// <para>bei Bedarf wird modbus.xml geöffnet und nach Geraeten mit<para></para>
        /// bestimmter Adresse gesucht sofern Adresse in aktuell angezeigter CPU enthalten
        /// </summary>
        /// <param name="iIdCPU">ID der CPU</param>
        /// <param name="strGeraeteTyp">Geraetetyp z.B.: 6300</param>
        /// <param name="tabUsedRegister">tabUsedRegister[uiAdr][uiSnNr] Automation.GetLinkedRegister()</param>
        /// <returns></returns>
        public List<KeyValuePair<uint, string>> GetValidModbusGeraete(int iIdCPU, string strGeraeteTyp, Dictionary<uint, Dictionary<uint, object>> tabUsedRegister)
        {
            // Result pairs are (logical address, device type) of devices that fit strGeraeteTyp
            // and whose linked registers are all absent from tabUsedRegister.
            List<KeyValuePair<uint, string>> alGeraete = new List<KeyValuePair<uint, string>>();

            List<XML_ModbusGeraet> alMudbusGeraete = GetModbusGeraete((uint)iIdCPU);
            if (alMudbusGeraete != null)
            {
                // Caches the compatibility result per XML file name for this call, so each device
                // file is loaded and searched at most once even when several devices share it.
                Dictionary<string, bool> Compatibility = new Dictionary<string,bool>();
                foreach (XML_ModbusGeraet modGeraet in alMudbusGeraete)
                {
                    bool isValidGeraet = false;

                    // A device of a different type is accepted only if its XML file exists and the
                    // "Kompatibilitaet" node lists an entry whose "Wert" equals strGeraeteTyp. A
                    // missing file rejects the device and caches nothing.
                    if (modGeraet.Geraetetyp != strGeraeteTyp)
                    {
                        if (File.Exists(modGeraet.FullXMLFilename))
                        {
                            if (!Compatibility.ContainsKey(modGeraet.FullXMLFilename))
                            {
                                bool comp = false;
                                XmlDocument pXMLDoc = new XmlDocument();
                                // With no XmlResolver set, Load does not fetch external DTDs or
                                // entities referenced by the device file.
                                pXMLDoc.XmlResolver = null;
                                try
                                {
                                    pXMLDoc.Load(modGeraet.FullXMLFilename);
                                    XmlNode pKompaNode = XmlUtil.FindNodeByName(pXMLDoc, "Kompatibilitaet");
                                    if (pKompaNode != null)
                                    {
                                        SaPropertyList proplist = new SaPropertyList();
                                        proplist.Init(pKompaNode);
                                        foreach (SaProperty kompa in proplist)
                                        {
                                            string name = kompa.GetItemString("Wert");
                                            if (name == strGeraeteTyp)
                                            {
                                                comp = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                                catch (Exception)
                                {
                                }
                                // A load or parse error leaves comp false, so a broken file marks
                                // its devices as incompatible for the rest of this call.
                                Compatibility.Add(modGeraet.FullXMLFilename, comp);
                            }
                            isValidGeraet = Compatibility[modGeraet.FullXMLFilename];
                        }
                    }
                    else
                        isValidGeraet = true;

                    if (isValidGeraet)
                    {
                        // Devices with logical address 0 are never offered, even when they are
                        // compatible.
                        if (modGeraet.LogAdrUInt != 0)
                        {
                            bool used = false;
                            ModbusCoilList coilList = modGeraet.GetLinkedCoils();
                            foreach (var coil in coilList)
                            {
                                // The outer keys of tabUsedRegister are compared with register
                                // numbers. One linked coil or holding found there marks the whole
                                // device as used.
                                if (tabUsedRegister.ContainsKey(coil.Value.Register))
                                {
                                    used = true;
                                    break;
                                }
                            }
                            ModbusHoldingList holdingList = modGeraet.GetLinkedHoldings();
                            foreach (var holding in holdingList)
                            {
                                if (tabUsedRegister.ContainsKey(holding.Value.Register))
                                {
                                    used = true;
                                    break;
                                }
                            }
                            if(!used)
                                alGeraete.Add(new KeyValuePair<uint, string>(modGeraet.LogAdrUInt, modGeraet.Geraetetyp));
                        }
                    }
                }
            }

            return alGeraete;
        }


        /// <summary>
        /// <para>2014-06-26: vorallem aus HW-Assistent.BAA unter Verwendung von InfoApp.InfoCtlMbad()</para>
        /// <para>verknüpft Datenpunkte und Parameter mit modbus.xml geöffnetes Geraet
        /// wobei zuvor alle bereits auf diese Kriterien verknüpfte Daten (dpkt.IdLink == adminID) </para>
        /// <para>zurückgesetzt/entfernt</para>
        /// </summary>
        /// <param name="uiIdCPU">ID der CPU</param>
        /// <param name="uiLogAdr">logische Adresse vom Geraet (aus AssistField)</param>
        /// <param name="strGeraeteTyp">Geraetetyp</param>
        /// <param name="tabNewDpToModbus">DpArt,DpUt,Size</param>
        /// <param name="tabIdDpToMdbusAdmin">Datenpunkt/Parameter ID, Admin-ID</param>
        /// <returns>true falls kein Fehler</returns>
        public bool LinkDpWithModbusGeraet(uint uiIdCPU, uint uiLogAdr, string strGeraeteTyp, Dictionary<uint, KeyValuePair<uint, uint>> tabNewDpToModbus, Dictionary<uint, uint> tabIdDpToMdbusAdmin)
        {
            try
            {
                // The device is chosen by matching logical address among the CPU's Modbus devices.
                // If none matches, the method returns false without changing anything.
                XML_ModbusGeraet pGeraet = null;
                List<XML_ModbusGeraet> alMudbusGeraete = GetModbusGeraete(uiIdCPU);
                foreach (XML_ModbusGeraet modGeraet in alMudbusGeraete)
                {
                    if (modGeraet.LogAdrUInt == uiLogAdr)
                    {
                        pGeraet = modGeraet as XML_ModbusGeraet;
                        break;
                    }
                }
                if (pGeraet != null)
                {
                    // An empty tabNewDpToModbus returns true without adding registers, saving or
                    // linking.
                    if (tabNewDpToModbus.Count > 0)
                    {
                        Dictionary<uint, uiUnion> tabDpIdToModbusId = new Dictionary<uint, uiUnion>();
                        Anlage pAnlage = Daten.CurrentProjekt;
                        // First pass: create the registers. Value.Key is the start register and
                        // Value.Value the register count. Entries without an admin ID in
                        // tabIdDpToMdbusAdmin are skipped, here and in the second pass.
                        foreach (var dppair in tabNewDpToModbus)
                        {
                            uint iDpkt = dppair.Key;
                            uint uiDpArt = dppair.Value.Key;
                            uint uiDpUt = dppair.Value.Value;
                            uint uiAdminId = tabIdDpToMdbusAdmin.ContainsKey(iDpkt) ? tabIdDpToMdbusAdmin[iDpkt] : (uint)0;
                            if (uiAdminId > 0)
                            {
                                uiUnion modID = new uiUnion();
                                modID.Upper32 = 0;
                                modID.Lower32 = uiDpUt;
                                // Group case. Registers base to base+count-1 are added, and the
                                // main ID is the ID of the base register. Example: base 200 and
                                // count 2 add 200 and 201, giving modID = (ID of register 200, 2).
                                if (uiDpUt > 1)
                                {
                                    //Group-Register
                                    uint regBase = uiDpArt;
                                    uint regCount = uiDpUt;

                                    uint id = 0;    //Hauptregisterid
                                    for (int i = 0; i < regCount; i++)
                                    {
                                        uint modRegNr = regBase + (uint)i;
                                        // The return value of AddModbusReg plays no part in the
                                        // group path; only the lookup of the base register decides
                                        // the main ID.
                                        if (SaHwTabUtils.AddModbusReg(pGeraet, modRegNr))
                                        {
                                        }
                                        if (id == 0)
                                        {
                                            //nicht immer an dieser Stelle
                                            ModbusDpkt mdbDp = SaHwTabUtils.GetModbusDpkt(pGeraet, regBase);
                                            // If the base register is not found, id stays 0 and
                                            // the lookup is tried again on the next pass of the
                                            // loop. If it is never found, Upper32 stays 0 for this
                                            // entry.
                                            if (mdbDp != null)
                                                modID.Upper32 = id = mdbDp.ID;
                                        }
                                    }
                                    tabDpIdToModbusId.Add(iDpkt, modID);
                                }
                                else
                                {
                                    //unterhalb bzw. innerhalb SingleReg
                                    uint modRegNr = uiDpArt;
                                    if (SaHwTabUtils.AddModbusReg(pGeraet, modRegNr))
                                    {
                                        modID.Upper32 = 0;
                                    }

                                    // Upper32 is already 0 at this point, so the lookup always
                                    // runs. A null result makes mdbDp.ID throw, and that exception
                                    // ends the method in the outer catch.
                                    if (modID.Upper32 == 0)
                                    {
                                        ModbusDpkt mdbDp = SaHwTabUtils.GetModbusDpkt(pGeraet, modRegNr);
                                        modID.Upper32 = mdbDp.ID;
                                    }
                                    tabDpIdToModbusId.Add(iDpkt, modID);
                                }
                            }
                        }
                        // The new registers are saved before any links are set. Modbus_SetLink
                        // below then saves once more for each successful link.
                        pAnlage.HwCfg.SaveModbus();

                        //Verknüpfung zwischen Datenpunkt/Parameter und Modbus-Register
                        foreach (var dppair in tabNewDpToModbus)
                        {
                            uint iDpkt = dppair.Key;
                            uint uiAdminId = tabIdDpToMdbusAdmin.ContainsKey(iDpkt) ? tabIdDpToMdbusAdmin[iDpkt] : (uint)0;
                            if (uiAdminId > 0 && tabDpIdToModbusId.ContainsKey(iDpkt))
                            {
                                uiUnion modID = tabDpIdToModbusId[iDpkt];

                                // A fresh list scan checks whether the admin object is already
                                // linked. Only an unlinked admin object (Upper32 0) is linked
                                // here. Otherwise a message is shown and the entry is left as it
                                // is.
                                uiUnion modID2 = Modbus_GetDpktID(uiAdminId);
                                if (modID2.Upper32 == 0x00000000)
                                {
                                    bool suc = Modbus_SetLink(modID, uiAdminId, iDpkt);
                                    if (suc)
                                    {
                                        //BACnet-Objectname und Object-Text setzen
                                        IBACnet_Object dpBA = pAnlage.FbCfg.DP(iDpkt) as IBACnet_Object;
                                        if(dpBA != null)
                                        {
                                            ModInfo modInfo = Modbus_GetDpkt(uiAdminId);
                                            if (modInfo != null)
                                            {
                                                //Objectname setzen
                                                uint unname = pAnlage.FbCfg.FindUniqueName(modInfo.Name);
                                                if (unname != 0)
                                                {
                                                    MessageBoxSa.Show(LangUtils.Translate("GrafPro.Meldung.Text4"), LangUtils.Translate("GrafPro.FullTitle"));
                                                }
                                                else
                                                {
                                                    dpBA.Object_Name = modInfo.Name;
                                                }
                                            }
                                            dpBA.Set_ObjectText("DefaultKommentar", LangUtils.Language, modInfo.Kommentar);
                                        }
                                    }
                                    else
                                        MessageBoxSa.Show(LangUtils.Translate("GrafPro.Meldung.Text6"));
                                }
                                else
                                {
                                    MessageBoxSa.Show("Modbus-Admin-Objekt schon verknüpft ! (kann nicht sein weil vorher geprüft");
                                }
                            }
                        }
                    }
                    // Returns true once the device was found, even when single links failed and
                    // only messages were shown for them.
                    return true;
                }
            }
            catch (Exception e)
            {
                // Any exception shows its message and the method returns false. Registers added
                // and saved before the failure remain in the configuration.
                MessageBoxSa.Show(e.Message);
            }
            return false;
        }


        /// <summary>
        /// alle Stationen/Cpus deren IP-Adresse ermitteln
        /// </summary>
        public List<KeyValuePair<uint, string>> GetIpListeFromCPUs()
        {
            // One (station, IP address) pair per CpuInfo value in CpuInfoTab. Values of any other
            // type are skipped, and a null table gives an empty list.
            List<KeyValuePair<uint, string>> cpuIpListe = new List<KeyValuePair<uint,string>>();
            if (CpuInfoTab != null)
            {
                IDictionaryEnumerator ex = CpuInfoTab.GetEnumerator();
                while (ex.MoveNext())
                {
                    CpuInfo ci = ex.Value as CpuInfo;
                    if (ci != null)
                        cpuIpListe.Add(new KeyValuePair<uint,string>(ci.Station, ci.IpAdr));
                }
            }
            return cpuIpListe;
        }


        /// <summary>
        /// IP-Adresse der CPU einer Station ermitteln
        /// </summary>
        /// <param name="uiStation">Station bzw. Adresse im slave.xml der CPU/der diese zugeordnet ist</param>
        /// <returns></returns>
        public string GetIpAdresse(uint uiStation)
        {
            // The table is indexed by station number. If the table is null or no CpuInfo is found
            // for the station, an empty string is returned.
            if (CpuInfoTab != null)
            {
                CpuInfo ci = CpuInfoTab[uiStation] as CpuInfo;
                if (ci != null)
                    return ci.IpAdr;
            }
            return "";
        }

        #endregion 2014-06-20
    }//class
}//namespace
