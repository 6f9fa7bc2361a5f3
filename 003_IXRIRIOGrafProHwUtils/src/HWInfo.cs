/*
 * Collects lookups over the EaInfo entries built from SaHwTabUtils tables and keeps per-CPU Modbus
 * slave register tables in the static ModbusSlaveInfoList up to date. A CPU counts as a Modbus
 * slave through CpuInfo.ModbusSlave, and a data point, parameter or schedule takes part only when
 * its property string contains ModbusSlave="1". InitModbusSlaveTables clears the list and rebuilds
 * each slave CPU's table from the data points, parameters and schedules of that CPU's station. The
 * Create, Update and Delete methods then keep single entries in step with edits, and the
 * GetNextFree and IsValid methods pass register questions on to the same list. FindLinkedEa()
 * fills the static EA_linked_Liste cache once and returns it until ClearLinkedEaListe empties it.
 */
namespace IXRIRIO.GrafPro.HwUtils
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    using IXRIRIO.E33_Utils;
    using IXRIRIO.GrafPro.BACnet;
    using IXRIRIO.GrafPro.Bibliothek;
    using IXRIRIO.GrafPro.DbUtils;
    using IXRIRIO.GrafPro.Datentypen;
    using IXRIRIO.GrafPro.WmBibliothek;
    using IXRIRIO.GrafPro.DataBase;
    using IXRIRIO.E33_Utils.GrafPro;
    using IXRIRIO.TimeprogrammEditor;
    using IXRIRIO.E33_Utils.Timer;

    
    
    public partial class HwInfo : IHwInfo
    {
        /// <summary>
        /// ModbusSlaveDpktFlag tests for this text with a plain substring search. The quotes and
        /// spacing in a property string must match it exactly, so ModbusSlave='1' or
        /// ModbusSlave="0" does not count.
        /// </summary>
        private const string strCheckModbus = "ModbusSlave=\"1\"";
        /// <summary>
        /// ModbusSlaveErwFlag tests for this text with the same exact substring match.
        /// </summary>
        private const string strCheckModbusErw = "ModbusErw=\"1\"";

        /// <summary>
        /// Returns the shared static cache list itself, not a copy, so a caller that changes it
        /// changes what every later caller sees.
        /// </summary>
        public List<EaInfo> FindLinkedEa()
        {
            // Once the cache holds any entry it is returned as is, even if
            // SaHwTabUtils.LinkedEaTable has changed since, until ClearLinkedEaListe empties it.
            if (EA_linked_Liste.Count > 0)
            {
                return EA_linked_Liste;
            }
            // The table is built only when it is empty. If it is still empty afterwards, the cache
            // stays empty and the next call runs MakeEaTable again.
            if (SaHwTabUtils.LinkedEaTable.Count <= 0)
                SaHwTabUtils.MakeEaTable();    

            foreach(XML_EA ea in SaHwTabUtils.LinkedEaTable.Values)
            {
                EaInfo ei = new EaInfo(ea);
                EA_linked_Liste.Add(ei);
            }
            return EA_linked_Liste;
        }// FindLinkedEa

        /// <summary>
        /// Unlike FindLinkedEa(), this always rebuilds the table and returns a new Hashtable keyed
        /// by ea.FB. Hashtable.Add throws ArgumentException when two entries share the same FB
        /// value.
        /// </summary>
        public static Hashtable GetLinkedEa()
        {
            Hashtable liste = new Hashtable();
            SaHwTabUtils.MakeEaTable(); 
            foreach (XML_EA ea in SaHwTabUtils.LinkedEaTable.Values)
            {
                EaInfo ei = new EaInfo(ea);
                liste.Add(ea.FB, ei);
            }
            return liste;
        }// GetLinkedEa

        /// <summary>
        /// Static and shared by all instances, so after this call the next FindLinkedEa() on any
        /// instance refills the cache from the table.
        /// </summary>
        public static void ClearLinkedEaListe()
        {
            EA_linked_Liste.Clear();
        }

        /// <summary>
        /// The three overloads differ only in the link filter they hand to FindEa. All three ask
        /// for USED entries with the given logical address and mask.
        /// </summary>
        public List<EaInfo> FindAllEa(uint logAdr, uint ea_maske)
        {
             return FindEa(logAdr, ea_maske, USED_MASK.USED, LINK_MASK.DONT_CARE);
        } // FindAllEa

        public List<EaInfo> FindUnlinkedEa(uint logAdr, uint ea_maske)
        {
             return FindEa(logAdr, ea_maske, USED_MASK.USED, LINK_MASK.UNLINKED);
        } // FindUnlinkedEa

        public List<EaInfo> FindLinkedEa(uint logAdr, uint ea_maske)
        {
            return FindEa(logAdr, ea_maske, USED_MASK.USED, LINK_MASK.LINKED);
        } // FindLinkedEa
        
        /// <summary>
        /// Each hit is wrapped in a new EaInfo, so two calls with the same ID return two different
        /// objects. Returns null when SaHwTabUtils.FindLinkedEA finds nothing.
        /// </summary>
        public EaInfo FindEAByFbID(uint fbID)
        {
            XML_EA ea = SaHwTabUtils.FindLinkedEA(fbID);
            if (ea != null)
            {
                EaInfo ei = new EaInfo(ea);
                return ei;
            }
            return null;
        }// FindEAByFbID

        public EaInfo FindEAByFbID(int fbID)
        {
            // In an unchecked context a negative ID wraps around, e.g. -1 becomes 4294967295,
            // which then goes to the uint lookup.
            return FindEAByFbID((uint)fbID);
        }// FindEAByFbID

        public object FindEAObjByFbID(uint uiID)
        {
            // Object-typed form of the same lookup, returning the EaInfo or null.
            return FindEAByFbID(uiID);
        }// FindEAObjByFbID

        public EaInfo FindEAByID(uint uiID)
        {
            // Searches by the entry's own ID through SaHwTabUtils.FindEaByID, not by the linked FB
            // ID.
            XML_EA ea = SaHwTabUtils.FindEaByID(uiID);
            if (ea != null)
            {
                EaInfo ei = new EaInfo(ea);
                return ei;
            }
            return null;
        }// FindEAByID

        public object FindEAObjByID(uint uiID)
        {
            return FindEAByID(uiID);
        }// FindEAObjByID

        public int EA_ClearLinkWithTab(Hashtable tabDelIOs)
        {
            // Instance wrapper so the static EA_ClearLink can be reached through an object
            // reference.
            return HwInfo.EA_ClearLink(tabDelIOs);
        }// EA_ClearLinkWithTab

        /// <summary>
        /// Verlinkung der EAs, nachdem IOs-gelöscht wurden.
        /// </summary>
        /// <param name="tabDelIOs">_tabDelIOs.Key = Integer ID der zu loeschenden DFB-IOs</param>
        /// <returns>Anzahl der unverlinkten FBs der IOs, deren FB in tabDelIOs enthalten sind.</returns>
        public static int EA_ClearLink(Hashtable tabDelIOs)
        {
            int iCountDel = 0;
            // A throwaway instance is enough because FindLinkedEa() works on the static cache. The
            // EaInfo objects changed below are the cached ones.
            HwInfo hwInfo = new HwInfo();
            List<EaInfo> liste = hwInfo.FindLinkedEa(); // list of linked Ea 
            // The loop walks a copy, so the cached list can change while the loop runs without
            // breaking the enumerator.
            List<EaInfo> iolist = new List<EaInfo>(liste); // copy of the list
            
            foreach (EaInfo ea in iolist)
            {
                // The ID is looked up as a boxed int. A table whose keys were added as uint finds
                // nothing, because a boxed int 5 never equals a boxed uint 5.
                if (tabDelIOs.ContainsKey((int)ea.FbID))
                {
                    // BACnetID is cleared before FbID. Each matching entry counts once, e.g. three
                    // linked entries with two FbIDs in tabDelIOs give 2.
                    if (ea.BACnetID != 0)
                        ea.BACnetID = 0;
                    ea.FbID = 0;
                    ++iCountDel;
                }
            }
            return iCountDel;
        }// EA_ClearLink

        public static bool ModbusSlaveDpktFlag(string a_strProp)
        {
            // Null or empty text is never a Modbus slave point. Otherwise the result is just the
            // substring test, so `<a ModbusSlave="1"/>` gives true.
            if (a_strProp == null || a_strProp == "") return false;
            return a_strProp.Contains(HwInfo.strCheckModbus);
        }

        public static bool ModbusSlaveErwFlag(string a_strProp)
        {
            if (a_strProp == null || a_strProp == "") return false;
            return a_strProp.Contains(HwInfo.strCheckModbusErw);
        }
        
        public static E33_Utils.SaProperty GetProperty(string a_strProp)
        {
            SaProperty prop = new SaProperty();
            // Returns null when FromXmlString reports that the text could not be read.
            if (prop.FromXmlString(a_strProp)) return prop;
            return null;
        } // GetProperty
      
        public static CpuInfo GetCpuInfo(uint GeraeteID)
        {
            // 0 stands for no device here, and no CpuInfo is constructed for it.
            if (GeraeteID == 0) return null;
            return new CpuInfo(GeraeteID);
        }

        public static bool ModbusSlave(uint GeraeteID)
        {
            // Returns false for ID 0, and also when constructing CpuInfo or reading ModbusSlave
            // throws a SystemException.
            if (GeraeteID == 0) return false;
            try
            {
                CpuInfo cpu = new CpuInfo(GeraeteID);
                return cpu.ModbusSlave;
            }
            catch (System.SystemException e)
            {
                return false;
            }
        }
       
        public void InitModbusSlaveTables()
        {
            List<XML_Geraet> Alle = Geraeteliste();
            m_CpuListe = null;
            List<CpuInfo> ModCpu = GetModbusSlaveCpus();
            Anlage currAnlage = Daten.CurrentProjekt;
            Hashtable planNr = null;
            // The whole list is emptied first, so CPUs that are no longer slaves keep no entries.
            ModbusSlaveInfoList.Clear(); 
            foreach (CpuInfo cpu in ModCpu)
            {
                if (!cpu.ModbusSlave) continue;

                // The plan-to-station table is built at most once, and only if there is a slave
                // CPU at all. It is then shared by all CPUs. Passing false lets each CPU's own
                // ModbusSlave flag decide.
                if (planNr == null) planNr = currAnlage.FbCfg.CreateTabPlanIDtoStationNr();
                InitModbusSlaveTable(cpu, currAnlage, planNr, false);
            }
        } // InitModbusSlaveTables

        public int CountModbusSlaveCpus()
        {
            List<CpuInfo> ModCpu = GetModbusSlaveCpus();
            return ModCpu.Count;
        }

        public List<uint> GetModbusSlaveCpuIds()
        {
            // Reads CpuListe directly and keeps its order, returning only the IDs of CPUs whose
            // ModbusSlave flag is set.
            List<CpuInfo> ModCpu = CpuListe;
            List<uint> lstModCpu = new List<uint>();
            foreach (CpuInfo cpu in ModCpu)
            {
                if (cpu.ModbusSlave) lstModCpu.Add(cpu.uID);
            }
            return lstModCpu;
        }

        public List<CpuInfo> GetModbusSlaveCpus()
        {
            // Same filter as GetModbusSlaveCpuIds, but returns the CpuInfo objects.
            List<CpuInfo> ModCpu = CpuListe;
            List<CpuInfo> lstModCpu = new List<CpuInfo>();
            foreach (CpuInfo cpu in ModCpu)
            {
                if (cpu.ModbusSlave) lstModCpu.Add(cpu);
            }
            return lstModCpu;
        }

        public void InitModbusSlaveTable(CpuInfo a_Cpu, bool bForcedSlaveFlag)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            Anlage currAnlage = Daten.CurrentProjekt;
            // Unlike InitModbusSlaveTables, each call builds the plan-to-station table again. With
            // bForcedSlaveFlag true, the table is built even when the CPU's own ModbusSlave flag
            // is off.
            Hashtable planNr = currAnlage.FbCfg.CreateTabPlanIDtoStationNr();
           
            double d1 = sw.GetSplitTimeInMilliseconds();
             

            InitModbusSlaveTable(a_Cpu, currAnlage, planNr, bForcedSlaveFlag);
            
            double d2 = sw.GetSplitTimeInMilliseconds() - d1;
            
            sw.Stop();
        }// InitModbusSlaveTable

        /// <summary>
        /// Rebuilds one CPU's entries in three passes: data points of its plans, parameters of its
        /// plans, then schedules of its station. Each successful CreateModDpkt raises iCountDp and
        /// each failure raises iCountErr, but neither count leaves the method.
        /// </summary>
        private void InitModbusSlaveTable(CpuInfo a_Cpu, Anlage a_currAnlage, Hashtable a_tab, bool bForcedSlaveFlag)
        {
            uint uiLogicalAdr = a_Cpu.uID;
            ModbusSlaveInfoList.Clear(uiLogicalAdr);
            // The entries are cleared before this check, so a CPU that is neither forced nor a
            // slave ends up with no entries.
            if (!bForcedSlaveFlag && !a_Cpu.ModbusSlave) return;
            
            ModbusSlaveInfoList.Init(uiLogicalAdr); 
            int iCountDp = 0;
            int iCountErr = 0;

            // The CPU's station number selects which plans belong to it.
            uint uiStation = a_Cpu.Station;

            Stopwatch sw = new Stopwatch();
            double dMaxTime = 100000;// 100 sec
            double dStartTime = 0;
            
            sw.Start();
             
            // Keeps only the plan IDs whose station equals the CPU's; the values stay null.
            // Example: a_tab {10→1, 11→2, 12→1} with station 1 gives keys 10 and 12. The unboxing
            // cast needs the values to be boxed uint.
            Hashtable tab = new Hashtable();
            foreach (uint uiObjectID in a_tab.Keys)
            {
                uint uiObjectStation = (uint) a_tab[uiObjectID];
                if (uiObjectStation == uiStation) tab.Add(uiObjectID, null);
            }

            // ------ DFB --------
            CModbusSlaveInfo ModCpu = ModbusSlaveInfoList.GetModbusCpu(a_Cpu.uID);
            // Without an entry for this CPU after Init, nothing is created.
            if (ModCpu == null) return;

            BACnet_Object_Type ObjTyp = (BACnet_Object_Type)BACnet_Object_Type.DESC;
            double d1, d2, d3, d4, d5, d6;
            d1 = d2 = d3 = d4 = d5 = d6 = 0;

            d1 = sw.GetSplitTimeInMilliseconds();
            ArrayList fbList = a_currAnlage.FbCfg.SIG.GetAllDpInPlan(tab);

            d2 = sw.GetSplitTimeInMilliseconds();
            foreach (CSaGPItemDatenpunkt fb in fbList)
            {
                // Data points without the ModbusSlave marker in Eigenschaften are skipped.
                if (!ModbusSlaveDpktFlag(fb.Eigenschaften)) continue;

                ObjTyp = fb.Object_Type;
                // Data points are created on the CPU entry itself, with their own object type and
                // the flag true.
                bool bSt = ModCpu.CreateModDpkt(fb.Id, fb.Eigenschaften, ObjTyp, true);
                if (bSt) iCountDp ++;
                else iCountErr ++;
            } // foreach
             
            d3 = sw.GetSplitTimeInMilliseconds();
            double dDeltaS = d2 - d1;        // Zeit, die GetAllDpInPlan dauerte
            double dTimeDP = d3 - d2;       // Zeit, die die DP-CreateModDpkt dauerten

            // ------ Parameter --------
            
            d1 = d2 = d3 = d4 = d5 = d6 = 0;

            d1 = sw.GetSplitTimeInMilliseconds();
            // The parameter table of the same filtered plans; only its string values are read
            // below.
            Hashtable pars = a_currAnlage.FbCfg.PARA.GetTabAllParaInPlan(tab, true);
            d2 = sw.GetSplitTimeInMilliseconds();

            d3 = sw.GetSplitTimeInMilliseconds();

            double dDeltaP = d2 - d1;        // Zeit, die GetTabAllParaInPlan dauerte
            double dTimeP = d3 - d2;

            CModSlaveRegList.DpktTyp bNewDpktTyp = CModSlaveRegList.DpktTyp.UNDEF;
            ObjTyp = (BACnet_Object_Type)BACnet_Object_Type.DESC;

            foreach (System.Collections.DictionaryEntry par in pars)
            {
                // Entries whose value is not a property string are skipped.
                if (! (par.Value is String)) continue;
                String Prop = (String)par.Value;

                if (!ModbusSlaveDpktFlag(Prop)) continue;
                // The unboxing cast needs the key to be a boxed uint.
                uint ParID = (uint)par.Key;

                // The register type is derived from the parameter ID together with the parsed
                // property.
                bNewDpktTyp = CModSlaveRegList.GetDpktTypExt(ParID, CModbusSlaveDpkt.GetProperty(Prop));
                bool erwFlag = ModbusSlaveErwFlag(Prop);
                int Reg = 0;
                int iLen=1;

                SaProperty propx = new SaProperty(Prop);
              
                if (propx == null || propx.Items.Count == 0) return;
                // The start register comes from the ModbusReg item. The length stays 1 unless the
                // property text contains "_LIST", in which case the item value gives the number of
                // registers.
                Reg = propx.GetItemInt("ModbusReg");
                if (Prop.Contains("_LIST"))
                {
                    iLen = propx.GetItemInt("item");                
                }

                // Parameters are created from the explicit register, length and extended flag,
                // with the flag false, unlike the data point pass.
                bool bSt = ModCpu.CreateModDpkt(ParID, bNewDpktTyp, Reg, erwFlag, false, iLen);
                if (bSt) iCountDp++;
                else iCountErr++;                
            } // foreach

            d3 = sw.GetSplitTimeInMilliseconds();
            double dDeltaZ = d2 - d1;      // Zeit, die GetTabAllParaInPlan dauerte
            double dTimeZ = d3 - d2;       // Zeit, die die Parameter-CreateModDpkt dauerten

            // ------ Zeitprogramme -------- 
            List<CSaGPItemSchedule> allSchedule = a_currAnlage.FbCfg.Schedule.GetListAllSchedule();

            foreach (CSaGPItemSchedule zpI in allSchedule)
            {
                if (!(zpI.Station == a_Cpu.Station)) continue;               
                if (!ModbusSlaveDpktFlag(zpI.Eigenschaften)) continue;

                // Schedules go through ModbusSlaveInfoList with the CPU ID rather than through
                // ModCpu, always with the flag true.
                bool bSt = ModbusSlaveInfoList.CreateModDpkt(a_Cpu.uID, zpI.ID, zpI.Eigenschaften, zpI.Object_Type, true);
                if (bSt) iCountDp ++;
                else iCountErr ++;
                
            } // foreach
  

            // ---------------------
            if (iCountErr > 0)
            {
                int j = 0;
            }

            return;
        }// InitModbusSlaveTable

        public void ClearModbusSlaveTable(CpuInfo a_Cpu)
        {
            // Removes this CPU's entries, the same first step InitModbusSlaveTable takes.
            ModbusSlaveInfoList.Clear(a_Cpu.uID);
        }

        public void SyncModbusSlaveDpkt(Hashtable a_idTab)
        {
            ModbusSlaveInfoList.SyncDpkt(a_idTab);
        }

        public bool DeleteModDpkt(uint a_IDCpu, string strRegListe, uint a_IDDpkt, string a_strProp, int a_Reg)
        {
            // Pass-through; the result is whatever ModbusSlaveInfoList.DeleteModDpkt reports.
            return ModbusSlaveInfoList.DeleteModDpkt(a_IDCpu, strRegListe, a_IDDpkt, a_strProp, a_Reg);
        }

        /// <summary>
        /// Check configuration for BACnet Objects in given CPU, which are not supported by Modbus 
        /// (e.g. BANO have to be configured in CPU 6610)
        /// </summary>
        /// <param name="uidCPU"></param>
        /// <returns>Liste mit gefundenen Datenpunkten mit Unstimmigkeiten in der Konfiguration</returns>
        public List<object> ConsistencyCheckModbusSlaveDpkt(uint uidCPU)
        {
            // Each finding is a five-element list: data point ID, object name or "", CPU ID, "HR"
            // and "not supported". An exception ends the check and returns what was gathered so
            // far.
            List<object> lstrueckmeldung = new List<object>();

            try
            {
                CpuInfo Cpu = FindCpuById(uidCPU);
                if (Cpu != null)
                {
                    CModbusSlaveInfo ModCpu = ModbusSlaveInfoList.GetModbusCpu(uidCPU);

                    if (ModCpu != null)
                    {
                        Anlage currAnlage = Daten.CurrentProjekt;

                        // All holding entries of the CPU are checked, whatever their filter class.
                        List<CModbusSlaveDpkt> Dpkts = ModCpu.Holdings(CModSlaveRegList.SPFilter.ALLE);
                        foreach (CModbusSlaveDpkt ModDpkt in Dpkts)
                        {
                            // nur BACnet-Object-Types beruecksichtigen; Off- und On-BITs der zweiwertigen Ausgaenge haben keine Objekttypen (Kenner 59 bzw. 57)
                            switch (IdMgr.GetKennerFromID(ModDpkt.DpktID))
                            {
                                case IDKenner.BACNetHmil_BIT:
                                case IDKenner.BACNetHonoff_BIT:
                                    // Only the two BIT kenner are reported, and only when the
                                    // CPU's device is an XML_6610. All other kenner and devices
                                    // add nothing.
                                    if (Cpu.Geraet is IXRIRIO.GrafPro.WmBibliothek.XML_6610)
                                    {
                                        // The `as` cast gives null when the result is not an
                                        // IBACnet_Object, and the name then falls back to "".
                                        IBACnet_Object bacnetObj = currAnlage.FbCfg.DP(ModDpkt.DpktID)
                                                                        as IBACnet_Object;

                                        lstrueckmeldung.Add(
                                            new List<object>() { ModDpkt.DpktID, (bacnetObj != null ? bacnetObj.Object_Name : ""),
                                                                 uidCPU, "HR", "not supported" });
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                
            }
            return lstrueckmeldung;
        } // ConsistencyCheckModbusSlaveDpkt

        public static int GetModbusSlaveReg(IBACnet_Object a_obj)
        {
            try
            {
                int Reg = 0;
                uint uiID = a_obj.Object_Identifier;
                // Returns 0 when any SystemException occurs, which includes a null a_obj.
                Reg = ModbusSlaveInfoList.GetRegisterFromDpktID(uiID);
                return Reg;
            }
            catch (System.SystemException e)
            {
                return 0;
            }
        }// GetModbusSlaveReg

        // Hole die gueltigen Register des Modbusgeräts
        // Uebergebe die Modbus-Aepos aller Managementknoten (alle Kopien an unterschiedlichen Stellen)
        // Wandle jeden Modbus-Apo in einen Modbus-Dpkt
        // fasse diese Modbus-Dpkt's zu einer Liste zusammen
        // Uebergebe diese Liste an Funktion, die eine Hashtable generiert
        // gebe diese Hashtable ans Property-Fenster weiter
        //
        // Ergebnis: Hashtable mit Registern als Schlüssel und Bezeichnung als Wert
        public static Hashtable GetTabAdminWithModbusRegisterName(XML_ModbusGeraet modbusGeraet)
        {
            // result maps each IDLink to an inner Hashtable. In that inner table, key
            // uint.MaxValue holds the linked data point name, key 0u holds the station name, and
            // every other key is a register holding its name. All inner keys are boxed uint, so
            // lookups need uint values such as 100u.
            Hashtable result = new Hashtable();
            List<XML_ModbusGeraet> modLista = new List<XML_ModbusGeraet>();
            modLista.Add(modbusGeraet);

            Hashtable tabParameterRegisterNames = new Hashtable();
            // Parameter register names are gathered only for a station number above 0 and an
            // existing parameter list.
            if (modbusGeraet.StationsNrUInt > 0 && modbusGeraet.m_ListenParameter != null)
            {
                foreach (SaProperty para in modbusGeraet.m_ListenParameter)
                {
                    string strRegister = LangUtils.TranslateCond(para.Bezeichnung);
                    uint uiStartIdx = para.GetItemUInt("Reg");
                    uint uiLen = para.GetItemUInt("Len");

                    // Each parameter covers Len registers from Reg. For example, Reg 100 and Len 3
                    // give 100, 101 and 102 the same name, and Len 0 adds nothing.
                    for (uint uiAdrCounter = 0; uiAdrCounter < uiLen; uiAdrCounter++)
                    {
                        uint uiAdr = uiStartIdx + uiAdrCounter;
                        if (!tabParameterRegisterNames.ContainsKey(uiAdr))
                            tabParameterRegisterNames.Add(uiAdr, strRegister); //first one counts
                    }
                }
            }
                        
            // The device is passed as a one-element list to get its linked Modbus data points.
            List<ModbusDpkt> apoListe = SaHwTabUtils.ModbusListeLinkedDp(modLista);

            foreach (ModbusDpkt apo in apoListe)
            {
                // Null entries and entries with IDLink 0 take no part.
                if (apo != null && apo.IDLink != 0)
                {
                    Hashtable linkedAdminValues = null;
                    // The first entry for an IDLink creates its inner table. The name from
                    // Modbus_GetDpkt is stored under uint.MaxValue only when that call finds
                    // something.
                    if (!result.ContainsKey(apo.IDLink))
                    {
                        result.Add(apo.IDLink, new Hashtable());
                        linkedAdminValues = (Hashtable)result[apo.IDLink];
                        
                        ModInfo modInfo = Modbus_GetDpkt(apo.IDLink);
                        if (modInfo != null) 
                            linkedAdminValues.Add(uint.MaxValue, modInfo.Name);
                    }
                    else
                        linkedAdminValues = (Hashtable)result[apo.IDLink];
                    
                    uint uiReg = apo.Register;
                    // For a register inside a known parameter range, the station name is stored
                    // once under 0u, built from the parameter name of the first matching register.
                    // The register's own name is added only if that register is not there yet.
                    if(tabParameterRegisterNames.ContainsKey(uiReg))
                    {
                        if (!linkedAdminValues.ContainsKey(0u))
                        {
                            string modbusStation = Modbus_BuildName(modbusGeraet, (string)tabParameterRegisterNames[uiReg]);
                            linkedAdminValues.Add(0u, modbusStation);
                        }
                        
                        if (!linkedAdminValues.ContainsKey(uiReg))
                        {
                            string modbusAdminRegName = Modbus_GetDpktName(apo.ID); 
                            linkedAdminValues.Add(uiReg, modbusAdminRegName);
                        }
                    }
                    else // Diesen Fall gibt es nicht !!! (sehr unwahrscheinlich)
                    {
                        string modbusAdminRegName = Modbus_GetDpktName(apo.ID); 
                        linkedAdminValues.Add(uiReg, modbusAdminRegName);
                    }
                    
                }
            }

            return result;
        }//GetTabAdminWithModbusRegisterName

        public static int CountModDpkt(uint a_uIDCpu)
        {
            // Returns 0 for a CPU that is not a Modbus slave, including ID 0.
            if (!ModbusSlave(a_uIDCpu)) return 0;
            return ModbusSlaveInfoList.CountModDpkt(a_uIDCpu);
        } // CountModDpkt

        public static bool CreateModDpkt(uint a_IDCpu, CSaGPItemParameter a_Par)
        {
            try
            {
                uint ID = a_Par.Id;
                BACnet_Object_Type typ = a_Par.Object_Type;
                int iLen = 1;
                
                // Only the three list types take their length from WerteFeld.Count; every other
                // type uses length 1. A list type whose object is not a CSaGPItemListenParameter
                // throws InvalidCastException, which makes the method return false.
                switch (typ)
                {
                    case BACnet_Object_Type.LISTMEAN:
                    case BACnet_Object_Type.LISTMAX:
                    case BACnet_Object_Type.LISTMIN:
                        CSaGPItemListenParameter listPar = (CSaGPItemListenParameter)a_Par;
                        iLen = listPar.WerteFeld.Count;
                        break;
                }

                // bei Zeitprogrammen bzw. TimeprogramCommands etwas anders
                return ModbusSlaveInfoList.CreateModDpkt(a_IDCpu, ID, a_Par.Eigenschaften, typ, false, iLen);
            }
            catch (System.SystemException e)
            {
                return false;
            }
        }// CreateModDpkt
        
        public static bool CreateModDpkt(CSaGPItemSchedule a_objZP)
        {
            uint uiStation = a_objZP.Station;
            uint uiID = a_objZP.ID;
            // The CPU is found from the schedule's station address. A null result from
            // FindCpuByAdr makes cpu.uID throw, and this method does not catch that.
            CpuInfo cpu = FindCpuByAdr(uiStation);
            uint uidCPU = cpu.uID;
            if (!ModbusSlave(uidCPU)) return false;

            // The type is always SCHEDULE here, whatever type the schedule object reports.
            BACnet_Object_Type objTyp = BACnet_Object_Type.SCHEDULE;
            return ModbusSlaveInfoList.CreateModDpkt(uidCPU, uiID, a_objZP.Eigenschaften, objTyp, true);
        } // CreateModDpkt

        public static void UpdateModDpkt(uint a_iDCpu, object a_obj)
        {
            // ID 0, non-slave CPUs and objects that are not IBACnet_Object are ignored without any
            // change.
            if (a_iDCpu == 0) return;
            if (!ModbusSlave(a_iDCpu)) return;

            if (a_obj is IBACnet_Object)
            {
                UpdateModDpkt(a_iDCpu, (IBACnet_Object)a_obj);
            }
            else
            {
                int i = 0;
            }
        } // UpdateModDpkt

        public static void UpdateModDpkt(uint a_IDCpu, IBACnet_Object a_object)
        {
            if (!ModbusSlave(a_IDCpu)) return;
            uint FbId = a_object.Object_Identifier;
            string strProp;
            bool ZP;
            BACnet_Object_Type typ;

            ZP = false;
            strProp = a_object.Properties;
            // The entry is marked as a schedule when MyTyp is 'S'. Types missing from the switch
            // below are left untouched.
            ZP = (a_object.MyTyp == 'S');
            typ = a_object.Object_Type;
            switch (typ)
            {
                case BACnet_Object_Type.ANALOG_INPUT:
                case BACnet_Object_Type.ANALOG_OUTPUT:
                case BACnet_Object_Type.ANALOG_VALUE:
                case BACnet_Object_Type.BINARY_INPUT:
                case BACnet_Object_Type.BINARY_OUTPUT:
                case BACnet_Object_Type.BINARY_VALUE:
                case BACnet_Object_Type.MULTISTATE_INPUT:
                case BACnet_Object_Type.MULTISTATE_OUTPUT:
                case BACnet_Object_Type.MULTISTATE_VALUE:
                case BACnet_Object_Type.SCHEDULE:
                    ModbusSlaveInfoList.UpdateModDpkt(a_IDCpu, FbId, strProp, typ, ZP);
                    break;
                case BACnet_Object_Type.LISTMEAN:
                case BACnet_Object_Type.LISTMAX:
                case BACnet_Object_Type.LISTMIN:
                    TabParaField para = ((CSaGPItemListenParameter)a_object).WerteFeld;
                    // List types send NumItem as the register length; every other type listed uses
                    // the default length.
                    int iLen = (int)para.NumItem;
                    ModbusSlaveInfoList.UpdateModDpkt(a_IDCpu, FbId, strProp, typ, ZP, iLen);
                    break;
                case BACnet_Object_Type.SCHEDULE_COMMAND:
                    ModbusSlaveInfoList.UpdateModDpkt(a_IDCpu, FbId, strProp, typ, ZP);
                    break;
            }
        } // UpdateModDpkt

        public static void UpdateModDpkt(IGProSchedule a_objZP)
        {
            try
            {
                // If a_objZP is not a CSaGPItemSchedule, the InvalidCastException is caught like
                // every other SystemException, and nothing is updated.
                UpdateModDpkt((CSaGPItemSchedule)a_objZP);
            }
            catch(System.SystemException e)
            {
                string s = e.Message;
            }
        }// UpdateModDpkt

        public static void UpdateModDpkt(CSaGPItemSchedule a_objZP)
        {
            uint uiStation = a_objZP.Station;       // logische Adresse der CPU
            uint uiID = a_objZP.ID;                 // ID des Zp's

            // The CPU is found through CpuTabNr indexed by station. If that entry is not an
            // HwGeraeteItem, zpItem is null and the next line throws.
            HwGeraeteItem zpItem = CpuTabNr[uiStation] as HwGeraeteItem;
            uint uidCPU = zpItem.m_Geraet.IdGeraet;
            if (!ModbusSlave(uidCPU)) return; 

            // Unlike CreateModDpkt(CSaGPItemSchedule), the update keeps the schedule's own object
            // type.
            BACnet_Object_Type objTyp = a_objZP.Object_Type;
            string props = a_objZP.Eigenschaften;
            ModbusSlaveInfoList.UpdateModDpkt(uidCPU, uiID, props, objTyp, true /*isZP*/);
        }// UpdateModDpkt

        /// <summary>
        /// Gehoert der Dpkt zu einer ModbusSlave-CPU
        /// </summary>
        /// <param name="a_uidDpkt">Dpkt-ID</param>
        /// <returns></returns>
        public bool IsModbusSlaveDpkt(uint a_uidDpkt)
        {
            try
            {
                bool bDpkt = false;
                // A CPU ID of 0 means no CPU holds this data point, and the result is false.
                // Otherwise the answer depends on whether that CPU is still a Modbus slave.
                uint uidCpu = ModbusSlaveInfoList.GetCpuIDFromDpktID(a_uidDpkt);
                if (uidCpu != 0)
                {
                    bDpkt = HwInfo.ModbusSlave(uidCpu);
                }

                return bDpkt;
            }
            catch (System.SystemException e)
            {
                return false;
            }
        }// IsModbusSlaveDpkt
        
        /// <summary>
        /// Ist die CPU eine ModbusSlave-CPU
        /// </summary>
        /// <param name="a_uidCPU">CPU-Ident</param>
        /// <returns></returns>
        public bool IsModbusSlaveCPU(uint a_uidCPU)
        {
            try
            {
               // Same answer as ModbusSlave, with any SystemException turned into false.
               return ModbusSlave(a_uidCPU);
            }
            catch (System.SystemException e)
            {
                return false;
            }
        }// IsModbusSlaveCpu

        public void GetMinMaxReg(uint a_IDDpkt, string a_strProp, out int a_regMin, out int a_RegMax)
        {
            // The property text is parsed by CModbusSlaveDpkt.GetProperty before the static range
            // lookup fills both out values.
            CModbusSlaveInfo.GetMinMaxReg(a_IDDpkt, CModbusSlaveDpkt.GetProperty(a_strProp), out a_regMin, out a_RegMax);
        }

        public int GetNextFreeHolding(uint a_IDCpu, uint a_IDDpkt, bool bErw)
        {
            // Single-register form; the length defaults to 1.
            return GetNextFreeHolding(a_IDCpu, a_IDDpkt, bErw, 1);
        } // GetNextFreeHolding
        
        public int GetNextFreeHolding(uint a_IDCpu, uint a_IDDpkt, bool a_Erw, int a_Laenge)
        {
            int iReg = ModbusSlaveInfoList.GetNextFreeHolding(a_IDCpu, a_IDDpkt, a_Erw, a_Laenge);
            return iReg;
        } // GetNextFreeHolding

        public int GetNextFreeCoil(uint a_IDCpu, uint a_IDDpkt, bool a_bErw)
        {
            // Single-coil form; the length defaults to 1.
            return GetNextFreeCoil(a_IDCpu, a_IDDpkt, a_bErw, 1);
        } // GetNextFreeCoil

        public int GetNextFreeCoil(uint a_IDCpu, uint a_IDDpkt, bool bErw, int a_Laenge)
        {
            int iReg = ModbusSlaveInfoList.GetNextFreeCoil(a_IDCpu, a_IDDpkt, bErw, a_Laenge);
            return iReg;
        }// GetNextFreeCoil

        public int GetNextFreeZpReg(object a_zpObj)
        {
            IGProSchedule zpObj = null;
            // Anything other than an IGProSchedule gets 0, and so does a schedule whose CPU is not
            // a Modbus slave. A 0 from GetNextFreeReg therefore looks the same to callers.
            if (a_zpObj is IGProSchedule) zpObj = (IGProSchedule)a_zpObj;
            else return 0;
            uint uiStation = zpObj.Station;         // logische Adresse der CPU
            uint uiID = zpObj.ID;                   // ID des Zp's

            HwGeraeteItem zpItem = CpuTabNr[uiStation] as HwGeraeteItem;
            uint uidCPU = zpItem.m_Geraet.IdGeraet;
            if (!ModbusSlave(uidCPU)) return 0; 

            BACnet_Object_Type objTyp = BACnet_Object_Type.SCHEDULE_COMMAND;
            string props = zpObj.Eigenschaften;
            // props is a local copy, so any change GetNextFreeReg makes through ref is not written
            // back to the schedule's Eigenschaften.
            int iReg = ModbusSlaveInfoList.GetNextFreeReg(uidCPU, uiID, ref props, objTyp);
            return iReg;
        }// GetNextFreeZpReg

        public bool IsValid(uint uiIdCpu, uint uiIdDpkt, int a_iReg, string a_strProp)
        {
            return ModbusSlaveInfoList.IsValid(uiIdCpu, uiIdDpkt, a_iReg, a_strProp);
        }

        public bool IsValid(uint uiIdCpu, uint uiIdDpkt, int a_iReg, string a_strProp, bool a_bErw)
        {
            // Delegates with length 1.
            return IsValid(uiIdCpu, uiIdDpkt, a_iReg, a_strProp, a_bErw, 1);
        } // IsValid

        public bool IsValid(uint uiIdCpu, uint uiIdDpkt, int a_iReg, string a_strProp, bool a_bErw, int a_Laenge)
        {
            return ModbusSlaveInfoList.IsValid(uiIdCpu, uiIdDpkt, a_iReg, a_strProp, a_bErw, a_Laenge);
        }// IsValid

        public bool IsValid(object a_zpObj, int a_iReg)
        {
            IGProSchedule zpObj = null;
            if (a_zpObj is IGProSchedule) zpObj = (IGProSchedule)a_zpObj;
            else return false;
            uint uiStation = zpObj.Station;         // logische Adresse der CPU
            uint uiID = zpObj.ID;                   // ID des Zp's

            HwGeraeteItem zpItem = CpuTabNr[uiStation] as HwGeraeteItem;
            uint uidCPU = zpItem.m_Geraet.IdGeraet;
            if (!ModbusSlave(uidCPU)) return false; 

            BACnet_Object_Type objTyp = BACnet_Object_Type.SCHEDULE_COMMAND;

            string props = zpObj.Eigenschaften;
            // Besides a slave CPU, the schedule's properties must carry the ModbusSlave marker, or
            // the register is reported invalid.
            if (!HwInfo.ModbusSlaveDpktFlag(props)) return false;

            return ModbusSlaveInfoList.IsValid(uidCPU, uiID, a_iReg, props);
        }// IsValid

        /// <summary>
        /// In den Planten sind die DP's alphabetisch nach dem Datenpunktnamen sortiert. (Umbenennen-> umsortieren)
        /// Diese kann bei der Beobachtung/Administration zu verwirrung führen.
        /// Wenn ein DP mit einer <virtuelle Verbindung> auf einen Plan verweist, soll der aber vor den echten "Pfaden"
        /// (wenn in einer anderen Ebene) liegen.
        /// Ziel: die echten Datenpunkte (virt. Hilfspfade) sollen am Anfang aufgelistet werden. Die Andersverlinkten
        /// sollen nach den echten kommen.
        /// Die Methode verschiebt die "anders"-Liste nach oben. Der DP bleibt, bis auf die Ebene, gleich.
        /// Das Return-Flag sagt nur aus, ob in der ListPlanInfo ein 'anderer' Eintrag gefunden wurde.
        /// </summary>
        /// <param name="sig">der aktuelle Datenpunkt</param>
        /// <param name="tabPlanToPfad">Hash mit allen Namen zu allen PlanIDs</param>
        /// <param name="listPlanInfo">Liste der Plan-Pfade des Datenpunkts</param>
        /// <returns></returns>
        private static bool CorrectionOrderOfListPlanInfo(
            CSaGPItemDatenpunkt sig, Hashtable tabPlanToPfad, List<string> listPlanInfo)
        {
            // Walks the connections in order and stops at the first one that matches. Its source
            // FB ID must have kenner DatenpunktQuelle, and the path of its source plan must sit at
            // an index above 0 in listPlanInfo. That path is moved to index 0. Example:
            // ["A","B","C"] with source plan path "C" becomes ["C","A","B"] and true is returned.
            // An index of 0 or -1 moves on to the next connection, and any exception yields false.
            try
            {
                CSaGPItemVerbindung[] verb = sig.EnumVerbindungen();
                foreach (CSaGPItemVerbindung v in verb)
                {
                    if (v == null)
                    {
                        continue;
                    }
                    IDKenner kenner = IdMgr.GetKennerFromID((uint)v.IdQuelleFB);
                    // IDKenner.DatenpunktQuelle ist die Quelle der Verbindung; Schreibrichtung ist umgekehrt!
                    if (kenner == IDKenner.DatenpunktQuelle) 
                    {
                        // find out neu phid of assigned plan; then find configuration of this new plan
                        // and check if this plan mus be moved to top of the used-assignments
                        // reason:
                        //   System or device plans are the first ones in the client report structures - not displaced plans
                        
                        uint newPhID = (uint)v.IdQuellePlan;
                        string cfgOfNewPhId = tabPlanToPfad.ContainsKey(newPhID) ? 
                            (string)tabPlanToPfad[newPhID] : null;
                        if (cfgOfNewPhId != null)
                        {
                            // necessary check,
                            // => only if the assigned plan is not the first entry in the list
                            // => we need a index to get rid of the moved or removed item

                            int idx = listPlanInfo.IndexOf(cfgOfNewPhId);
                            if (idx > 0)
                            {
                                listPlanInfo.RemoveAt(idx);
                                listPlanInfo.Insert(0, cfgOfNewPhId);
                                return true; // check created
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                
            }
            return false ;
        } // CorrectionOrderOfListPlanInfo
    } // HwInfo
} // Namespace IXRIRIO.GrafPro.HwUtils
