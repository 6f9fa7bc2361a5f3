/*
 * Tracks one station's status by comparing its configured modules with the modules the station
 * reports online. The constructor builds the configured list, m_ProjektModule, from the device
 * list for the CPU's station. Parse turns the text in rawData into a property list, keeps the
 * project, control and system sections, and rebuilds m_OnlineModule from the remaining entries.
 * CheckStatus first checks the configuration, then compares both lists by hardware address and
 * module number, writing per-module results into each ModulStatus and station-wide results into
 * m_AsStatus, m_ModStatus and m_KomprStatus. Both lists are locked while Parse refills the online
 * list, and st_HwInfo is static and shared by every instance.
 */
using System;
using System.Collections.Generic;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.WmBibliothek;
using System.Collections;
using SaPluginInterface;
using static IXRIRIO.GrafPro.DataBase.DpInfo;

namespace IXRIRIO.GrafPro.HwUtils
{
    public class HwStationStatus
    {
        /// <summary>
        /// Station-level status held in m_AsStatus; Parse, CheckCfgStatus and CalcOnlineStatus
        /// assign it.
        /// </summary>
        public enum CAsStatus
        {
            AS_UNDEFINED,
            AS_DISABLED,
            AS_OFFLINE,
            AS_BUSY,
            AS_ONLINE, 
            AS_KOMM_ERROR, 
            AS_CFG_WARNING, 
            AS_CFG_ERROR, 
            AS_IP_ERROR,
            AS_IOADDR_ERROR,
            AS_HWADDR_ERROR,
            AS_CFG_NAME
        }

        /// <summary>
        /// Per-module status; it is also used for the central unit's status (m_ModStatus) and for
        /// the combined status (m_KomprStatus).
        /// </summary>
        public enum CModStatus
        {
            MOD_UNDEFINED,
            MOD_DISABLED, 
            MOD_CFG_ERROR,
            MOD_OFFLINE, 
            MOD_BUSY, 
            MOD_ONLINE
        }

        /// <summary>
        /// Persists between calls: CheckStatus returns this field even when it exits early, so the
        /// value left by the last check or Parse stays visible.
        /// </summary>
        public CAsStatus   m_AsStatus = CAsStatus.AS_UNDEFINED;
        
        /// <summary>
        /// Read by CalcOnlineStatus to decide whether the central unit counts as offline; Parse
        /// sets it to busy, and CheckCfgStatus sets it to disabled or configuration error.
        /// </summary>
        public CModStatus  m_ModStatus = CModStatus.MOD_UNDEFINED;
        /// <summary>
        /// CalcOnlineStatus starts from this value and writes back the combined module status it
        /// computes.
        /// </summary>
        public CModStatus m_KomprStatus = CModStatus.MOD_UNDEFINED;

        public CpuInfo m_Cpu = null;
        public ModulVersion m_Version = null;
        public ulong m_tnHWIO = 0;             // Aktuelle Projektänderung  
        public ulong m_tnSymSec = 0;

        /// <summary>
        /// Static, so the first constructor call creates it through Init and every later instance
        /// reuses it.
        /// </summary>
        public static HwInfo st_HwInfo = null;
        /// <summary>
        /// Configured modules, filled once by LoadGeraeteInfos; the status checks write their
        /// results into its entries.
        /// </summary>
        public ModulStatusList m_ProjektModule = null;
        /// <summary>
        /// Online modules rebuilt by Parse under a lock on this list; readers lock it while looking
        /// up hardware addresses.
        /// </summary>
        public ModulInfoList m_OnlineModule = null;

        string m_rawData = "";
        SaPropertyList m_pList = new SaPropertyList();

        /// <summary>
        /// These three remain null until Parse finds their sections; while null, the Onl_
        /// properties return "" or 0.
        /// </summary>
        public SaAnlage p_Projekt = null;
        public SaProperty p_Control = null;
        public SaProperty p_AnlageAktiv = null;
        
        /// <summary>
        /// m_Cpu and both lists must be set before LoadGeraeteInfos runs, because it reads
        /// m_Cpu.Station and locks and fills m_ProjektModule.
        /// </summary>
        public HwStationStatus(CpuInfo cpu)
        {
            lock (this)
            {
                Init();

                m_Cpu = cpu;
                
                m_OnlineModule = new ModulInfoList();
                m_ProjektModule = new ModulStatusList();
                LoadGeraeteInfos();
            }
        }   

        ~HwStationStatus()
        {
        }

        /// <summary>
        /// Creates the shared HwInfo only if no earlier instance has done so.
        /// </summary>
        void Init()
        {
            if (st_HwInfo == null)
                st_HwInfo = new HwInfo();
        }


        /// <summary>
        /// Keeps only operator devices and 66xx devices; any other device in the station's list is
        /// left out of m_ProjektModule.
        /// </summary>
        void LoadGeraeteInfos()
        {
            List<XML_Geraet> glist = HwInfo.FindGeraeteListe(m_Cpu.Station);
            
            lock (m_ProjektModule)
            {
                m_ProjektModule.Clear();
                foreach (XML_Geraet geraet in glist)
                {
                    // Operator devices have no address, so their name is used for the name, the
                    // type and the number.
                    if (geraet.IsBedienGeraet)
                    {
                        ModulStatus mi = new ModulStatus();
                        mi.Name = geraet.Name;
                        mi.geraet = geraet;
                        mi.type = geraet.Name;
                        mi.nr = geraet.Name;
                        mi.status = CModStatus.MOD_UNDEFINED;
                        m_ProjektModule.Add(mi);
                    }
                    else if (geraet.Is66xx)
                    {
                        ModulStatus mi = new ModulStatus();
                        mi.Name = geraet.Name;
                        mi.nr = geraet.LogAdr;
                        // The central unit always gets number "0", whatever logical address it
                        // has.
                        if (geraet.IsZentralgeraet)
                            mi.nr = "0";
                        mi.geraet = geraet;
                        mi.type = geraet.Name;
                        mi.io_addr = geraet.m_PropListStd["Io_Adr"].Wert;
                        // An I/O address that converts to 0 is replaced by the text " --- ", so
                        // Io_Adr "0" appears as " --- ".
                        if (GpConvert.ToInt(mi.io_addr) == 0)
                            mi.io_addr = " --- ";
                        mi.status = CModStatus.MOD_UNDEFINED;
                        m_ProjektModule.Add(mi);
                    }
                }

                // Sorted by logical address once all entries have been added.
                m_ProjektModule.SortLogAdr();            
            }

        }

        void UpdateList()
        {
            int ipro = 0;
            int ionl = 0;
            UInt32 hwaddr = 0;

            foreach (ModulStatus mi1 in m_ProjektModule)
            {
                ipro = mi1.iNum;
                hwaddr = mi1.io_addr_UI;
                if (hwaddr == 0)
                {
                    mi1.status = CModStatus.MOD_CFG_ERROR;
                    continue;
                }

                lock (m_OnlineModule)
                {
                    ModulInfo mi2 = m_OnlineModule.FindHw(hwaddr);
                    if (mi2 == null)
                    {
                        mi1.status = CModStatus.MOD_UNDEFINED;
                        continue;
                    }

                    ionl = mi2.iNum;
                    if (ionl == ipro)
                    {
                        mi1.status = CModStatus.MOD_CFG_ERROR;
                    }
                }
            }
        }

        public string Cfg_AnlagenName { get { return Globals.AnlageName; } }

        public UInt32 Cfg_Station { get { return m_Cpu.Station; } }

        public string Cfg_Projektdatum
        {
            get
            {
                SaProjektInfo info = Globals.ProjektInfo as SaProjektInfo;
                return info.ModifiedDate.ToString();
            }
        }

        /// <summary>
        /// Treated as disabled when no CPU is set; otherwise the CPU's communication-lock flag
        /// decides.
        /// </summary>
        public bool Cfg_Disabled
        {
            get
            {
                if (m_Cpu != null)
                    return m_Cpu.KommSperre;

                return true;
            }
        }



        //------------------------------------------------
        // Online Infos
        //------------------------------------------------
        public string Onl_AnlagenName
        {
            get
            {
                if (p_Projekt != null)
                    return p_Projekt.AnlagenName;

                return "";
            }
        }

        public string Onl_ProjektDatum
        {
            get
            {
                if (p_Projekt != null)
                    return p_Projekt.ProjektDatum;

                return "";
            }
        }

        public string Onl_AnlageAktiv
        {
            get
            {
                if (p_AnlageAktiv != null)
                    return p_AnlageAktiv.GetItemString("anlage");

                return "";
            }
        }

        public string Onl_State
        {
            get
            {
                if (p_Control != null)
                    return p_Control.GetItemString("state");

                return "";
            }
        }

         public string Onl_CpuStart
        {
            get
            {
                if (p_Control != null)
                    return p_Control.GetItemString("switched");

                return "";
            }
        }

        public UInt32 Onl_Station
        {
            get
            {
                if (p_Projekt != null)
                    return GpConvert.ToUInt(p_Projekt.Station);

                return 0;
            }
        }

        public UInt32 Onl_CRC
        {
            get
            {
                if (p_Projekt != null)
                    return p_Projekt.CRC_32;

                return 0;
            }
        }

        /// <summary>
        /// Written by the code that receives the station's answer and read by Parse.
        /// </summary>
        public string rawData
        {
            get
            {
                lock (m_rawData)
                {
                    return m_rawData;
                }
            }
            set
            {
                lock (m_rawData)
                {
                    m_rawData = value;
                }
            }
        }

        public SaPropertyList PropList
        {
            get { return m_pList; }
            set { m_pList = value; }
        }


        /// <summary>
        /// Order of checks: the configuration check comes first, then the online-operation flag,
        /// and the online comparison runs only when the station is already AS_ONLINE. Each early
        /// exit returns whatever m_AsStatus already holds.
        /// </summary>
        public CAsStatus CheckStatus()
        {
            if (!CheckCfgStatus())
                return m_AsStatus;

            if (!Globals.OnlineBetrieb)
                return m_AsStatus;

            if (m_AsStatus == CAsStatus.AS_ONLINE)
                CalcOnlineStatus();
            
            return m_AsStatus;
          }

        /// <summary>
        /// Returns true only when hstatus is still undefined at the end. It starts as disabled when
        /// Cfg_Disabled is set, so a disabled CPU always yields false. A central unit with its
        /// communication lock set, or with an invalid IP address, sets the station, the central
        /// unit and the combined status.
        /// </summary>
        public bool CheckCfgStatus()
        {
            CModStatus hstatus = (Cfg_Disabled ? CModStatus.MOD_DISABLED : CModStatus.MOD_UNDEFINED);
            CModStatus kstatus = (Cfg_Disabled ? CModStatus.MOD_DISABLED : CModStatus.MOD_UNDEFINED);

            foreach (ModulStatus mi in m_ProjektModule)
            {
                if (mi.geraet is XML_Zentralgeraet)
                {
                    XML_Zentralgeraet zg = (XML_Zentralgeraet)mi.geraet;
                    if (zg.KommSperre)
                    {
                        m_AsStatus = CAsStatus.AS_DISABLED;
                        mi.status = CModStatus.MOD_DISABLED;
                        hstatus = m_ModStatus = CModStatus.MOD_DISABLED;
                        m_KomprStatus = kstatus = hstatus;
                        continue;
                    }
                    if (!TypeCheck.IsIpAddr(mi.geraet.IpAdr))
                    {
                        m_AsStatus = CAsStatus.AS_IP_ERROR;
                        mi.status = CModStatus.MOD_CFG_ERROR;
                        hstatus = m_ModStatus = CModStatus.MOD_CFG_ERROR;
                        m_KomprStatus = kstatus = hstatus;
                        continue;
                    }
                }
                else
                {
                    // Operator devices are skipped because they have no I/O address to check.
                    if (mi.geraet.IsBedienGeraet)
                        continue;

                    // A module visited after a disabled central unit takes on its disabled state
                    // through hstatus.
                    if (hstatus == CModStatus.MOD_DISABLED)
                        mi.status = CModStatus.MOD_DISABLED;
                    else
                    {
                        // With no disable in effect, a zero hardware address marks the module as a
                        // configuration error.
                        if (mi.io_addr_UI == 0)
                        {
                            mi.status = CModStatus.MOD_CFG_ERROR;
                            if (kstatus == CModStatus.MOD_UNDEFINED)
                                kstatus = CModStatus.MOD_CFG_ERROR;
                        }
                    }
                }
            }

            return (hstatus == CModStatus.MOD_UNDEFINED);
        }

        /// <summary>
        /// Walks the configured modules and checks each one against m_OnlineModule. The central
        /// unit's result goes into hstatus, and the I/O modules visited after it take on its error
        /// or offline state. At the end m_KomprStatus receives the combined status, and a station
        /// that is still undefined is set to online.
        /// </summary>
        void CalcOnlineStatus()
        {
            CModStatus hstatus = CModStatus.MOD_UNDEFINED;
            CModStatus kstatus = m_KomprStatus;

            foreach (ModulStatus mi in m_ProjektModule)
            {
                // Zentraleinheit

                #region ZE
                if (mi.geraet is XML_Zentralgeraet)
                {
                    // Starts from the status an earlier pass left on the central unit entry.
                    hstatus = mi.status;
                    // Any central-unit state other than online or undefined, for example busy or
                    // disabled, makes the station offline.
                    if ((m_ModStatus != CModStatus.MOD_ONLINE) && (m_ModStatus != CModStatus.MOD_UNDEFINED))
                    {
                        m_AsStatus = CAsStatus.AS_OFFLINE;
                        hstatus = CModStatus.MOD_OFFLINE;
                        mi.status = CModStatus.MOD_OFFLINE;
                        kstatus = CModStatus.MOD_OFFLINE;
                        continue;
                    }

                    // wenn nur ein RUM ist, gibt es keine Anmelddatenbasis ...
                    if ((mi.geraet is XML_Zentralgeraet) && 
                        !(GpConvert.ToInt( (mi.geraet as XML_Zentralgeraet).Kanaele ) > 0))
                    {
                        // With no channels configured, the central unit is accepted as online
                        // without looking up the online list.
                        m_AsStatus = CAsStatus.AS_ONLINE;
                    }
                    else
                    {
                        // On the two error branches below, hstatus becomes a configuration error.
                        ModulInfo mi2 = m_OnlineModule.FindHw(mi.io_addr_UI);
                        if (mi2 == null)
                        {
                            m_AsStatus = CAsStatus.AS_CFG_ERROR;
                            hstatus = mi.status = CModStatus.MOD_CFG_ERROR;
                            kstatus = mi.status;
                            continue;
                        }

                        // Numbers are compared as integers, so "03" and "3" match; if the online
                        // entry reports "5" for configured "3", the station becomes AS_CFG_ERROR.
                        if (GpConvert.ToInt(mi.nr) != GpConvert.ToInt(mi2.nr))
                        {
                            m_AsStatus = CAsStatus.AS_CFG_ERROR;
                            hstatus = mi.status = CModStatus.MOD_CFG_ERROR;
                            // An offline combined status set earlier is kept and not overwritten
                            // by a configuration error.
                            if (kstatus != CModStatus.MOD_OFFLINE)
                            {
                                kstatus = mi.status;
                            }

                            continue;
                        }
                        
                        m_AsStatus = CAsStatus.AS_ONLINE;
                    }
                    // Undefined is not handled here, so hstatus keeps the central unit's earlier
                    // status; a disabled state leaves everything unchanged.
                    switch (m_ModStatus)
                    {
                        case CModStatus.MOD_DISABLED:
                            break;
                        case CModStatus.MOD_OFFLINE:
                            m_AsStatus = CAsStatus.AS_OFFLINE;
                            mi.status = CModStatus.MOD_OFFLINE;
                            hstatus = CModStatus.MOD_OFFLINE;
                            kstatus = hstatus;
                            break;
                        case CModStatus.MOD_ONLINE:
                            hstatus = CModStatus.MOD_ONLINE;
                            mi.status = CModStatus.MOD_ONLINE;
                            kstatus = mi.status;
                            break;
                    }
                }
                #endregion ZE
                // IO-Geraet
                else if (mi.geraet is XML_IoGeraet)
                {
                    // I/O modules take on the central unit's configuration error or offline state
                    // without being checked themselves.
                    if (hstatus == CModStatus.MOD_CFG_ERROR)
                    {
                        mi.status = CModStatus.MOD_CFG_ERROR;
                        continue;
                    }
                    if (hstatus == CModStatus.MOD_OFFLINE)
                    {
                        mi.status = CModStatus.MOD_OFFLINE;
                        continue;
                    }
                    if (mi.io_addr_UI == 0)
                    {
                        mi.status = CModStatus.MOD_CFG_ERROR;
                        if (kstatus != CModStatus.MOD_OFFLINE)
                            kstatus = mi.status;
                        continue;
                    }
                    // With no known central-unit state, an I/O module with a valid address keeps
                    // its current status and is not compared.
                    if (hstatus == CModStatus.MOD_UNDEFINED)
                    {
                        continue;
                    }

                    lock (m_OnlineModule)
                    {
                        ModulInfo mi2 = m_OnlineModule.FindHw(mi.io_addr_UI);
                        // A configured address with no online entry marks the module offline and
                        // sets the combined status to offline.
                        if (mi2 == null)
                        {
                            mi.status = CModStatus.MOD_OFFLINE;
                            kstatus = mi.status;
                            continue;
                        }

                        // Example: configured number "4" and online number "6" at the same address
                        // give a configuration error; the station becomes AS_OFFLINE only if it is
                        // still undefined.
                        if (GpConvert.ToInt(mi.nr) != GpConvert.ToInt(mi2.nr))
                        {
                            if (m_AsStatus == CAsStatus.AS_UNDEFINED)
                            {
                                m_AsStatus = CAsStatus.AS_OFFLINE;
                            }
                            mi.status = CModStatus.MOD_CFG_ERROR;
                            if (kstatus != CModStatus.MOD_OFFLINE)
                                kstatus = mi.status;
                            continue;
                        }
                    }
                    // Reached only when the address is found and both numbers match.
                    mi.status = CModStatus.MOD_ONLINE;
                }
            }

            m_KomprStatus = kstatus;
            if (m_AsStatus == CAsStatus.AS_UNDEFINED)
                m_AsStatus = CAsStatus.AS_ONLINE;
        }

        //-------------------------------------------------------
        // Teste, ob geräte-seitige Adressknfigurationen korrekt ist
        //-------------------------------------------------------
        public bool CheckSysStartCfg(out int numPro, out int numOnl)
        {
            // Checks the address setup at system start: online modules are indexed by hardware
            // address in BList and configured ones in AList. Each pair is checked for a matching
            // number, and no two online modules may share a number. numPro leaves out operator
            // devices and central units with zero channels; numOnl is the full online count.
            Hashtable AList = new Hashtable();
            Hashtable BList = new Hashtable();
            bool ret = true;

            numPro = m_ProjektModule.Count;
            numOnl = m_OnlineModule.Count;

            foreach (ModulInfo mi in m_OnlineModule)
            {
                if (mi.io_addr_UI == 0)
                    continue;

                // Hashtable.Add throws ArgumentException on a duplicate key, so two online modules
                // with the same nonzero address make this method throw.
                BList.Add(mi.io_addr_UI, mi);
            }
            
            foreach (ModulStatus mi in m_ProjektModule)
            {
                if (XML_Geraet.NameIsBedienGeraet(mi.type))
                {
                    numPro--;
                    continue;
                }
                if (mi.geraet != null &&
                    (mi.geraet is XML_Zentralgeraet) &&
                    !(GpConvert.ToInt( (mi.geraet as XML_Zentralgeraet).Kanaele ) > 0))
                {
                    numPro--;
                    continue;
                }

                UInt32 hwaddr = mi.io_addr_UI;

                if (hwaddr == 0)
                    continue;

                // The same applies to configured modules: a second one with the same nonzero
                // address throws here.
                AList.Add(hwaddr, mi);
                if (BList.ContainsKey(hwaddr))
                {
                    ModulInfo minf = (ModulInfo)BList[hwaddr];
                    int x = GpConvert.ToInt(minf.nr);
                    // A negative online number is not compared; only numbers of 0 and above must
                    // equal the configured iNum.
                    if (x > -1)
                    {
                        if (x != mi.iNum)
                        {
                            ret = false;
                        }
                    }
                }
            }

            Hashtable tmpHashTable = new Hashtable();
            // Second pass over the online modules. For example, two online modules at different
            // addresses both reporting number "2" make the second one fail the tmpHashTable check,
            // so the result is false.
            foreach (ModulInfo mi in BList.Values)
            {
                UInt32 hwaddr = mi.io_addr_UI;
                int x = GpConvert.ToInt(mi.nr);
                if (x > -1)
                {
                    // On a duplicate number the address comparison below is skipped for that
                    // module, since the result is already false.
                    if (tmpHashTable.ContainsKey(x))
                    {
                        ret = false;
                        continue;
                    }
                    else
                    {
                        tmpHashTable.Add(x, x);
                    }
                }

                if (AList.ContainsKey(hwaddr))
                {
                    ModulStatus minf = (ModulStatus)AList[hwaddr];
                    if (x > -1)
                    {
                        if (x != minf.iNum)
                        {
                            ret = false;
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Rebuilds the online state from rawData. Empty text resets the station to undefined, and
        /// text starting with "BUSY" marks both the station and the central unit busy. Any other
        /// text is split at newlines into properties, and the later steps then take out the known
        /// sections.
        /// </summary>
        internal void Parse()
        {
	        m_pList.Clear();
	        string data = rawData;
	        if (data.Equals(""))
	        {
                 m_AsStatus = CAsStatus.AS_UNDEFINED;
		        return;
	        }

	        if (data.StartsWith("BUSY"))
	        {
		        m_AsStatus = CAsStatus.AS_BUSY;
		        m_ModStatus = CModStatus.MOD_BUSY;
		        return;
	        }

            // Parsen der Antwort
            m_pList = new SaPropertyList(data, "\n");
            // The remaining steps run only when m_AsStatus already holds a value other than
            // undefined.
            if (m_AsStatus == CAsStatus.AS_UNDEFINED)
                return;

            SaProperty list_sys = m_pList.Find("SYSTEM");
            if (list_sys != null)
            {
                // When the SYSTEM section has no "t" item, one is built from "date"
                // (day.month.year) and "time" (hour:minute:second), converted to a Unix timestamp.
                string t = list_sys.GetItemString("t");
                if (t.Equals(""))
                {
                    try
                    {
                        string time = list_sys.GetItemString("time");
                        string date = list_sys.GetItemString("date");
                        
                        string [] dt = date.Split(new char [] {'.'});
                        string [] tm = time.Split(new char[] {':'});

                        // Set before the conversion, so any SystemException, for example a date
                        // with only two dot-separated parts or a month of 13, leaves t as "0".
                        t = "0";
                        int day = GpConvert.ToInt(dt[0]);
                        int mon = GpConvert.ToInt(dt[1]);
                        int year = GpConvert.ToInt(dt[2]);
                        int hh = GpConvert.ToInt(tm[0]);
                        int mm = GpConvert.ToInt(tm[1]);
                        int ss = GpConvert.ToInt(tm[2]);

                        DateTime gmtdatetime = new DateTime(year, mon, day, hh, mm, ss);
                        UInt32 timestamp2 = TimeUtils.GetUnixTimeStamp(gmtdatetime);
                        DateTime dt2 = TimeUtils.GetWindowsDateTimeFromUnixTimestamp(timestamp2);
                        t = timestamp2.ToString();
                    }
                    catch (SystemException)
                    {
                    }
                    // An item "t" is added in every case, holding either the timestamp or "0".
                    list_sys.Items.Add(new SaPropertyItem("t", t));
                }
            }

            // The named sections are removed from plist, so that what remains can be read as
            // module entries.
            SaPropertyList plist = new SaPropertyList(m_pList);

            SaProperty item = plist.Find("Operator unit");
            if (item != null)
            {
                bool x = plist.Remove(item);
        	}
            
            SaProperty list_modver = plist.Find("Modulversion");
            if (list_modver != null)
            {
	            bool x = plist.Remove(list_modver);
	            m_Version = new ModulVersion(list_modver);
	        }

            SaProperty list_proj = plist.Find("0x01000000");
            if (list_proj != null)
            {
		        p_Projekt = new SaAnlage(list_proj);
		        bool x = plist.Remove(list_proj);
	        }

	        p_Control = plist.Find("CONTROL");
	        if (p_Control != null)
            {
        		bool x = plist.Remove(p_Control);
	        }

	        p_AnlageAktiv = plist.Find("ANLAGE");
	        if (p_AnlageAktiv != null)
	        {
		        bool x = plist.Remove(p_AnlageAktiv);
	        }

            // Keeps only entries whose numeric name has the same top six bits as 0x82000000. For
            // example, "0x82000010" XOR 0x82000000 gives 0x00000010, which masked with 0xFC000000
            // is 0, so it is kept; 0x90000000 gives a nonzero result and is removed.
            UInt32 ui0 = GpConvert.ToUInt("0x82000000");
            UInt32 ui1 = 0xFC000000;
            SaPropertyList dellist = new SaPropertyList();

            foreach (SaProperty item1 in plist)
            {
                UInt32 ui2 = GpConvert.ToUInt(item1.Name);
                UInt32 ui3 = (ui2 ^ ui0) & ui1;

                if (ui3 != 0)
                {
                    dellist.Add(item1);
                }
            }
            // Removal is done in a second loop so that plist is not changed while the first loop
            // runs over it.
            foreach (SaProperty item2 in dellist)
            {
                plist.Remove(item2);
            }

            // Cleared and refilled under the same lock that readers take, so a lookup holding the
            // lock never sees a half-built list.
            lock(m_OnlineModule)
            {
                m_OnlineModule.Clear();
                
                foreach (SaProperty item2 in plist)
                {
                    ModulStatus mi = new ModulStatus(item2);
                    m_OnlineModule.Add(mi);
                }
                // Sorted only when there are at least two entries.
                if (m_OnlineModule.Count > 1)
                    m_OnlineModule.Sort(new CompareModulInfo());
            }
       }
    }
}
