/*
 * Looks up hardware devices, CPUs, automation stations (AS), I/O modules, operator devices, modems
 * and Modbus datapoints in the global device list and the current project, and builds names,
 * address listings and configuration lists from them. UpdateTables clears and refills the static
 * lookup tables keyed by AS id, device id and station number, and most Find methods read those
 * tables. FindCpuByAdr and FindCpuByAsId fall back to the cached CpuListe when a table has no
 * entry. CpuListe is kept while online and rebuilt at most every 300 ms offline. GetAdrConfig and
 * SetAdrConfig exchange station and I/O addresses as property lists that are grouped by the sorted
 * device order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.NetworkInformation;

using IXRIRIO.E33_Utils;

using IXRIRIO.E33_Utils.GrafPro;

using SaInterface;

namespace IXRIRIO.GrafPro.HwUtils
{
    public partial class HwInfo : IHwInfo
    {
  // Zwischenspeicher, neu laden erst , wenn der Plattformzustand sich ändert.
        static public List<CpuInfo> CpuListe
        {
            // The cache is cleared once when the system switches into online mode and is then kept
            // with no time limit. In offline mode it is cleared again whenever it is older than
            // 300 ms.
            get
            {
                if (Globals.OnlineBetrieb)
                {
                    if (m_Online == false)
                    {
                        // Clearing only on the offline-to-online transition forces exactly one
                        // reload per switch. Later online reads reuse that list.
                        m_CpuListe = null;
                        m_Online  = true;
                    }
                }
                else
                {
                     // Kurzzeitcache maximal 300ms alt sein
                    m_Online = false;
                    // Example: the list was loaded at tick 1000. A read at tick 1250 gives 250 and
                    // keeps the list. A read at tick 1400 gives 400, which is more than 300, so
                    // the list is rebuilt.
                    if ((Environment.TickCount - m_Ticks) > 300)
                    {
                       m_CpuListe = null;
                       m_Ticks = Environment.TickCount;
                    }
                } 
  
                // A rebuild creates a new CpuInfoList and restamps m_Ticks, so the 300 ms offline
                // window starts at the time of loading.
                if (m_CpuListe == null)
                {
                    CpuInfoList list = new CpuInfoList();
                    m_CpuListe = list.CpuListe;
                    m_Ticks = Environment.TickCount;
                }

                // Every caller receives the same list instance until the next reload replaces it.
                return m_CpuListe;
            }
        }// end prop

        #region Listen

       /// <summary>
       /// Walks CpuInfoTab, which UpdateTables fills, and skips values that are not CpuInfo. Using
       /// a list of pairs lets the same device type appear once for each CPU that has it. The order
       /// follows Hashtable enumeration and is not sorted.
       /// </summary>
       public List<KeyValuePair<string, List<object>>> GetListeCPUs()
        {
            List<KeyValuePair < string , List<object>>> liste = new List<KeyValuePair<string, List<object>>>();

            if (CpuInfoTab != null)
            {
                IDictionaryEnumerator enumier = CpuInfoTab.GetEnumerator();
                while (enumier.MoveNext())
                {

                    CpuInfo obj = enumier.Value as CpuInfo;
                    if (obj != null)
                    {
                        // The value list always holds three entries in the order uID, IpAdr,
                        // Eigenschaften, so readers index it by position.
                        List<object> l_val = new List<object>();
                        l_val.Add(obj.uID);
                        l_val.Add(obj.IpAdr);
                        l_val.Add(obj.Eigenschaften);
                        // The key is the device type string of the CPU's device. This is a direct
                        // cast, so a Geraet that is not an XML_Geraet raises InvalidCastException.
                        liste.Add(new KeyValuePair<string,List<object>>(((WmBibliothek.XML_Geraet)obj.Geraet).Geraetetyp , l_val));
                    }
                }
            }

            return liste;
        }
 
        /// <summary>
        /// Laden der Modbus Dpkt Tabelle, Kenntlichmachung der gelinkten Datenpunkte
        /// </summary>
        ///
        public static string Modbus_GetDpktName(uint ModbusID)
        {
            // Resolves the datapoint by id and leaves the name building to the datapoint overload.
            // An unknown id yields a null datapoint and so an empty string.
            WmBibliothek.ModbusDpkt dpkt = WmBibliothek.SaHwTabUtils.GetModbusDpkt(ModbusID);
            string strRet = Modbus_GetDpktName(dpkt);
            return strRet;
        }

        /// <summary>
        /// Zurückliefern des Namenss eines Devices + DP-Namen
        ///   Ohne Zuordnung die des weiteren im Slave gelinkt ist
        /// </summary>
        public static string Modbus_GetDpktName(WmBibliothek.ModbusDpkt dpkt)
        {
            // The name is built along a chain: datapoint, then its device by IDGeraet, which must
            // be a Modbus device, then that device's AS, then the AS station number. If any link
            // is missing the result is "".
            if(dpkt == null)
                return "";

            String strRet = "";

            uint ModbusDeviceId = dpkt.IDGeraet;
            if(ModbusDeviceId == 0)
                return strRet;

            WmBibliothek.XML_Geraet geraet = WmBibliothek.SaHwTabUtils.FindXmlGeraet(ModbusDeviceId);
            if((geraet == null) || (geraet.IsModbus == false))
                return strRet;

            WmBibliothek.XML_ModbusGeraet modbus = (WmBibliothek.XML_ModbusGeraet)geraet;

            WmBibliothek.Automationsstationen liste = Globals.AS_Liste as WmBibliothek.Automationsstationen;
            
            WmBibliothek.Automationsstation station = liste.FindId(modbus.IdAS);
            if(station == null)
                return strRet;

            // The separator before the Modbus station number is dropped when that number has more
            // than two characters. Example: station 3, StationsNr "12", Bezeichnung "Temp" gives
            // "AS03_M12_Temp". StationsNr "123" gives "AS03M123_Temp".
            String strModInt = "_M";
            if(modbus.StationsNr.Length > 2)
                strModInt = "M";
            
            // The format "D2" pads to at least two digits, so 3 becomes "03", while 123 stays
            // "123".
            strRet = "AS" +
                    station.Zentralgeraet.Cpu.StationUInt.ToString("D2") +
                    strModInt;

            strRet += modbus.StationsNr;
            strRet += "_";

            strRet += dpkt.Bezeichnung;

            return strRet;
        }

        /// <summary>
        /// Zurückliefern des Namenss eines Devices + DP-Namen
        ///   Ohne Zuordnung die des weiteren im Slave gelinkt ist
        /// </summary>
        public static string Modbus_BuildName(WmBibliothek.XML_ModbusGeraet modbus , string strBezeichnung)
        {
            // Produces the same name format as Modbus_GetDpktName, but starts from the Modbus
            // device and a designation given directly, with no datapoint lookup. Returns "" for a
            // null device or an AS that is not found.
            String strRet = "";
            if(modbus != null)
            {
                WmBibliothek.Automationsstationen liste = Globals.AS_Liste as WmBibliothek.Automationsstationen;
                WmBibliothek.Automationsstation station = liste.FindId(modbus.IdAS);
                if(station == null)
                    return strRet;

                String strModInt = "_M";
                if(modbus.StationsNr.Length > 2)
                    strModInt = "M";

                strRet = "AS" +
                        station.Zentralgeraet.Cpu.StationUInt.ToString("D2") +
                        strModInt;

                strRet += modbus.StationsNr;
                strRet += "_";
                strRet += strBezeichnung;
            }
            return strRet;
        }


        public static string Modbus_GetDpktName(uiUnion ModbusID)
        {
            // Only the Upper32 half of the union is used as the Modbus datapoint id.
            WmBibliothek.ModbusDpkt dpkt = WmBibliothek.SaHwTabUtils.GetModbusDpkt(ModbusID.Upper32);
            string strRet = Modbus_GetDpktName(dpkt);
            return strRet;
        }

        /// <summary>
        /// Liste aller Linkexternen Modbusdatenpunkte
        /// Key = IDLink, Wert = ModInfo  (enthält schon als dpkt name formatiert auf Anfrage
        /// </summary>
        public System.Collections.Hashtable GetLinkedModbusDpkt() 
        {
            // Keyed by IDLink. Datapoints with IDLink 0 are left out. When several datapoints
            // share a link id, only the first one in ModbusListe order is kept. The ContainsKey
            // check is needed because Hashtable.Add throws on a duplicate key.
            System.Collections.Hashtable modlist = new System.Collections.Hashtable();

            foreach(WmBibliothek.ModbusDpkt dpkt in WmBibliothek.SaHwTabUtils.ModbusListe())
            {
                if(dpkt.IDLink != 0)
                {
                    if(modlist.ContainsKey(dpkt.IDLink))
                    {
                        continue;  // ist schon vorhanden
                    }

                    ModInfo minfo = new ModInfo(dpkt);
                    modlist.Add(dpkt.IDLink , minfo);
                }
            }

            return modlist;
        }
 /// <summary>
        /// Changed wird auf true gesetzt wenn die Hardware geändert wird
        /// </summary>

        #endregion Listen

        public bool Changed
        {
            // Write-only. Assigning false does nothing. Assigning true marks the current project
            // modified and stores its hardware configuration at once, so Daten.CurrentProjekt must
            // be set.
            set
            {
                if(value)
                {
                    DataBase.Anlage anlage = Daten.CurrentProjekt;

                    anlage.Modified = true;
                    anlage.HwCfg.store();

                }
            }
        }

        /// <summary>
        /// Compares the decimal string of the station number with the Station string of each
        /// central device. So 5 matches "5" but not "05". Returns the first match, or null.
        /// </summary>
        private WmBibliothek.XML_Zentralgeraet FindCpu(uint uiStation)
        {
            string strStation = uiStation.ToString();

            WmBibliothek.HwGeraete Geraeteliste = Globals.Geraete_Liste as WmBibliothek.HwGeraete;

            foreach (WmBibliothek.HwGeraeteItem item in Geraeteliste)
            {
                if (!(item.Geraet is WmBibliothek.XML_Zentralgeraet))
                    continue;

                WmBibliothek.XML_Zentralgeraet cpu = (WmBibliothek.XML_Zentralgeraet)item.Geraet ;
                if (cpu.Station == strStation)
                    return cpu;
            }

            return null;
        }

        /// <summary>
        /// Returns the first operator device whose IdAS equals the given AS id, in device list
        /// order, or null if there is none.
        /// </summary>
        public static WmBibliothek.XML_Geraet FindBedByAs(uint idAS)
        {
            List<WmBibliothek.XML_Geraet> liste = new List<WmBibliothek.XML_Geraet>();

            WmBibliothek.HwGeraete Geraeteliste = Globals.Geraete_Liste as WmBibliothek.HwGeraete;
            foreach(WmBibliothek.HwGeraeteItem item in Geraeteliste)
            {
                if (item.Geraet is WmBibliothek.XML_Bediengeraet)
                {
                    WmBibliothek.XML_Bediengeraet geraet = (WmBibliothek.XML_Bediengeraet)item.Geraet;

                    if (geraet.IdAS == idAS)
                        return geraet;
                }
            }

            return null;
        }


        /// <summary>
        /// Wraps each XML_EA from Find_XML_Ea in an EaInfo, in the same order, so the result is
        /// empty when no device matches.
        /// </summary>
        private List<EaInfo> FindEa(uint logAdr, uint ea_maske , WmBibliothek.USED_MASK used_mask , WmBibliothek.LINK_MASK link_mask)
        {

            WmBibliothek.XML_EAList xml_eaList = Find_XML_Ea(logAdr, ea_maske, used_mask, link_mask);

            List<EaInfo> eaList = new List<EaInfo>();

            foreach(WmBibliothek.XML_EA xml_ea in xml_eaList)
            { 
                EaInfo ea = new EaInfo(xml_ea);
                eaList.Add(ea);
            }

            return eaList;
        }

        private WmBibliothek.XML_EAList Find_XML_Ea(uint logAdr, uint ea_maske, WmBibliothek.USED_MASK used, WmBibliothek.LINK_MASK link_mask)
        {
          // link_ist als flags zu interpretieren im oberen word, wie bei used
            WmBibliothek.XML_EAList eaList = new WmBibliothek.XML_EAList();

            // The devices come from FindGeraeteListe, so the project module status list is used
            // when HwStatus has one for this station.
            List<WmBibliothek.XML_Geraet> geraetelist = FindGeraeteListe(logAdr);

            // Wg Fixfacility sofort alle einsammel und nicht nach 1 dann abbrechen
            foreach(WmBibliothek.XML_Geraet geraet in geraetelist)
            { 
                // Each device's I/O list is filtered by the category mask and the used and link
                // masks. The hits are appended in device order.
                WmBibliothek.XML_EAList x_eaList = geraet.EaListe.FindCategory(ea_maske, used ,link_mask);
                eaList.AddRange(x_eaList);
            }

            return eaList;
        }

        /// <summary>
        /// Writes an INI-style block. First comes an index section for base id 0x1D000000 with
        /// "0=count" and one "n=id" line per qualifying CPU. Then comes one section per CPU with NR
        /// and IP_ADDR. A CPU qualifies when its station is not 0 and its IpAdr is a valid IP
        /// address. All three passes use the same filter, so the count, the index lines and the
        /// sections match.
        /// </summary>
        private void AddCpuList(StrList Liste)
        {
            // CpuListe is read once because offline it can be rebuilt after 300 ms. Reading it
            // again between passes could give lists that differ.
            List<CpuInfo> CpuList = CpuListe;

            uint uiID = GpConvert.ToUInt("0x1D000000");

            Liste.Add(GpConvert.ToSection(uiID));

            int iAnz = 0;
            foreach (CpuInfo info in CpuList)
            {
                if (info.Station == 0 || TypeCheck.IsIpAddr(info.IpAdr) == false)
                    continue;
                iAnz += 1;
            }
            Liste.Add("0=" + iAnz.ToString());

            int iCount = 0;
            foreach (CpuInfo info in CpuList)
            {
                if (info.Station == 0 || TypeCheck.IsIpAddr(info.IpAdr) == false)
                    continue;
                iCount += 1;
                uiID += 1;
                // Example: two qualifying CPUs, stations 2 and 7, give "0=2", then "1=" with the
                // hex form of 0x1D000001 and "2=" with the hex form of 0x1D000002.
                Liste.Add(iCount.ToString() + "=" + GpConvert.ToHex(uiID));
            }

            // The id is reset so that each CPU section below gets the same id as its index line
            // above: 0x1D000001 for the first CPU, and so on.
            uiID = GpConvert.ToUInt("0x1D000000");
            // Einträge mit IP Adressen
            foreach (CpuInfo info in CpuList)
            {
                if (info.Station == 0 || TypeCheck.IsIpAddr(info.IpAdr) == false)
                    continue;

                uiID += 1;
                Liste.Add(GpConvert.ToSection(uiID));
                // The station is written with at least two digits, so station 7 gives "NR=07".
                Liste.Add("NR=" + info.Station.ToString("d2"));
                Liste.Add("IP_ADDR=" + info.IpAdr);
            }

            Liste.Add("");// empty Line  wichtig
        }


        /// <summary>
        /// Every table is emptied first. If the global device list is missing, the tables stay
        /// empty, and FindCpuByAdr then falls back to CpuListe.
        /// </summary>
        public static void UpdateTables()
        {
            WmBibliothek.SaHwTabUtils.ClearAll();

            AsTabID.Clear();
            CpuTabID.Clear();
            CpuTabNr.Clear();
            CpuInfoTab.Clear();
            EA_all_Liste.Clear();
            EA_linked_Liste.Clear();


            WmBibliothek.HwGeraete geraete = Globals.Geraete_Liste as WmBibliothek.HwGeraete;
            if (geraete == null)
                return;

            // This runs while AsTabID and CpuInfoTab are still empty. So the FindCpuByAsId calls
            // inside int_AsListe take the CpuListe scan by AsID to fill in each AS station.
            List<AsInfo> asListe = int_AsListe;

            foreach (AsInfo info in asListe)
            {
                AsTabID.Add(info.m_ID, info);
            }

            foreach (WmBibliothek.HwGeraeteItem item in geraete)
            {
                if (item.Geraet is WmBibliothek.XML_Zentralgeraet)
                {

                    uint uiStation = item.Geraet.StationUInt;
                    // Hashtable.Add throws on a duplicate key. Two central devices with the same
                    // id abort the update partway through. For a repeated station number only the
                    // first device is entered in the station tables.
                    CpuTabID.Add(item.Geraet.IdGeraet, item);
                    if (!CpuTabNr.ContainsKey(uiStation))
                        CpuTabNr.Add(uiStation, item);

                    // A CpuInfo is built for every central device, but it is stored only when its
                    // station number is not yet in CpuInfoTab.
                    CpuInfo cpu = new CpuInfo(item);
                    if (!CpuInfoTab.ContainsKey(uiStation))
                        CpuInfoTab.Add(uiStation, cpu);

                }
            }
        }


        #region Finden

        /// <summary>
        /// Als Normale Liste
        /// </summary>
        /// 

        public static List<AsInfo> AsListe
        {
            // Copies the AsTabID values into a new list. Its order follows Hashtable enumeration,
            // not the project tree order. Changing the list does not change the table, but the
            // AsInfo objects are shared.
            get
            {
                List<AsInfo> list = new List<AsInfo>();
                foreach (AsInfo info in AsTabID.Values)
                {
                    list.Add(info);
                }
                return list;
            }
        }


        /// <summary>
        /// Über die geladene Ini
        /// </summary>
        static List<AsInfo> int_AsListe
        {
            // Walks the project hardware tree in sorted position order and keeps only the AS
            // items. m_Station is set only when a CPU is found for the AS. The list is empty when
            // no project is loaded.
            get
            {
                List<AsInfo> liste = new List<AsInfo>();

                if (Daten.CurrentProjekt != null)
                {
                    ArrayList l_treeList = Daten.CurrentProjekt.HwCfg.HW.SortTreePosList();
                    foreach (WmBibliothek.HwModellItem item in l_treeList)
                    {
                        if (item.IsAS == false)
                            continue;
                        AsInfo asInfo = new AsInfo((uint)item.ID, item.Name, item.Kommentar);
                        CpuInfo cpu = FindCpuByAsId((uint)item.ID);
                        if (cpu != null)
                            asInfo.m_Station = cpu.Station;

                        liste.Add(asInfo);
                    }
                }

                return liste;

            }
        }

        /// <summary>
        /// Collects every device whose CpuID equals the given id, excluding central devices, so the
        /// CPU itself is never in the result.
        /// </summary>
        public static List<WmBibliothek.XML_Geraet> FindDepDevicesByID(uint CpuID)
        {
            List<WmBibliothek.XML_Geraet> liste = new List<WmBibliothek.XML_Geraet>();

            WmBibliothek.HwGeraete Geraeteliste = Globals.Geraete_Liste as WmBibliothek.HwGeraete;
            foreach (WmBibliothek.HwGeraeteItem item in Geraeteliste)
            {
                if (item.Geraet is WmBibliothek.XML_Zentralgeraet)
                    continue;  // ist schon die Zentrale

                if (item.Geraet.CpuID == CpuID)
                    liste.Add(item.Geraet);
            }

            return liste;
        }

        /// <summary>
        /// Works in two steps: station number to CpuInfo, then the CPU's AsID to AsInfo. It returns
        /// null if either step misses.
        /// </summary>
        public static AsInfo FindAsByCpuAdr(uint logAdr)
        { 
          
            CpuInfo cpu = FindCpuByAdr(logAdr);
            if (cpu == null)
                return null;

            AsInfo asInfo = FindAsByID(cpu.AsID);

            return asInfo;
        }

        public static AsInfo FindAsByID(uint asID)
        {
            // Reads only AsTabID, so this returns null for every id until UpdateTables has filled
            // the table.
            if (AsTabID.ContainsKey(asID))
            {
                return AsTabID[asID] as AsInfo;
            }

            return null;
        }

        public static AsInfo FindAsByID(int asID)
        {
            // The cast is unchecked, so a negative id becomes a large unsigned value. For example,
            // -1 becomes 4294967295.
            return FindAsByID((uint)asID);
        }

        /// <summary>
        /// Über den Bezug des Geraetes auf einen 'AS' , dann die Cpu der AS zuordnen
        ///  für Eingabefelder , die auf andere Geräte zugreift
        /// </summary>
        public static CpuInfo FindCpuByGeraeteId(uint GeraeteID)
        {
            // A central device gives its CpuInfo at once. For a Modbus device, the lookup
            // continues with its CpuID. For any other device, or when CpuID is 0, it continues
            // with the given id.
            CpuInfo cpu = null;
            uint CpuIDFromGeraet = 0;   // Handle über die Geräteliste
            WmBibliothek.XML_Geraet geraet = WmBibliothek.SaHwTabUtils.FindXmlGeraet(GeraeteID);
            if(geraet != null)
            {
                if(geraet is WmBibliothek.XML_Zentralgeraet)  // wenn der Richtige bereits die Kernel Info abgefragt wird
                {
                    cpu = new CpuInfo((WmBibliothek.XML_Zentralgeraet)geraet);
                    return cpu;
                }
                else if(geraet.IsModbus == true)
                {
                    WmBibliothek.XML_ModbusGeraet modbusGeraet = (WmBibliothek.XML_ModbusGeraet)geraet;
                    // Verlinkung zum Eltern Geraet (im allgmeinen das erste einer Clientgeräteliste)
                    CpuIDFromGeraet = modbusGeraet.CpuID;
                }
            }
            // ist noch 0 wird die eingangs übergebene ID verwendet
            if(CpuIDFromGeraet == 0)
                CpuIDFromGeraet = GeraeteID;

            // The resolved item decides the result. A central device gives a new CpuInfo. An I/O
            // or operator device is resolved through its AS with FindCpuByAsId. Any other device
            // type gives null.
            WmBibliothek.HwGeraeteItem geraetItem = WmBibliothek.SaHwTabUtils.FindItem(CpuIDFromGeraet);
            if (geraetItem == null)
                return null;

            if (geraetItem.Geraet.IsZentralgeraet)
                return new CpuInfo(geraetItem);

            if ((geraetItem.Geraet is WmBibliothek.XML_IoGeraet) || (geraetItem.Geraet is WmBibliothek.XML_Bediengeraet))
            {
                cpu = FindCpuByAsId((uint)geraetItem.Geraet.IdAS); // Schnellfinden des Geräts

                return cpu;
            }

            return null;
        }



        public static CpuInfo FindCpuById(int CpuID)
        {
            return FindCpuById((uint)CpuID);
        }

        /// <summary>
        /// An unknown id gives null. A central device gives a new CpuInfo. Any other device is
        /// passed to FindCpuByGeraeteId, which looks the id up again and resolves it through its
        /// CPU or AS.
        /// </summary>
        public static CpuInfo FindCpuById(uint CpuID)
        {
            WmBibliothek.HwGeraeteItem geraet = WmBibliothek.SaHwTabUtils.FindItem(CpuID);

            if (geraet == null)
                return null;

            if(geraet.Geraet.IsZentralgeraet == true)
                return new CpuInfo(geraet);

            return FindCpuByGeraeteId(CpuID);
        }


        public static WmBibliothek.XML_Zentralgeraet FindCpuTabId(uint uid)
        {
            // CpuTabID holds only central devices, added by UpdateTables, so the cast to
            // XML_Zentralgeraet matches what is stored.
            if (CpuTabID.ContainsKey(uid))
                return (WmBibliothek.XML_Zentralgeraet)((WmBibliothek.HwGeraeteItem)CpuTabID[uid]).Geraet;
            return null;
        }


        /// <summary>
        /// Suchen eine CPU Nach der Stationsnummer
        /// </summary>
        public static CpuInfo FindCpuByAdr(uint Station)
        {
            // When CpuInfoTab is empty, because UpdateTables has not run or found no central
            // device, the cached CpuListe is searched in order. Once the table is filled, only the
            // table is used, and a station that is not in it gives null with no fallback.
            if (CpuInfoTab.Count == 0)
            {
                List<CpuInfo> list = CpuListe;

                foreach (CpuInfo info in list)
                {
                    if (info.Station == Station)
                        return info;
                }

                return null;
            }
            else
            {
                if (CpuInfoTab.ContainsKey(Station))
                    return (CpuInfo)CpuInfoTab[Station];
            }
            return null;
        }

        /// <summary>
        /// Suchen der Cpu die der AS zugeordnet ist
        /// </summary>
        public static CpuInfo FindCpuByAsId(uint asID)
        {
            // The fast path goes from the AS to its stored station and then to CpuInfoTab. If the
            // AS or that station is not in the tables, CpuListe is scanned for the first CPU with
            // a matching AsID.
            if (AsTabID.ContainsKey(asID))
            {
                AsInfo asInfo = AsTabID[asID] as AsInfo;

                if (CpuInfoTab.ContainsKey(asInfo.m_Station))
                {
                    CpuInfo info = CpuInfoTab[asInfo.m_Station] as CpuInfo;
                    return info;
                }
            }

            List<CpuInfo> list = CpuListe;
            foreach (CpuInfo info in list)
            {
                if (info.AsID == asID)
                    return info;
            }

            return null;
        }

        public static CpuInfo FindCpuByAsId(int asID)
        {
           return FindCpuByAsId((uint)asID);
        }


        /// <summary>
        /// Baut Geräteliste neu auf anhand True Ist
        /// </summary>
        public static List<WmBibliothek.XML_Geraet> Geraeteliste()
        {

            // Copies every device and sorts it. GetAdrConfig and SetAdrConfig assign each I/O
            // device to the central device that precedes it in this list, so the comparer's order
            // decides that grouping.
            List<WmBibliothek.XML_Geraet> liste = new List<WmBibliothek.XML_Geraet>();
            
            WmBibliothek.HwGeraete geraeteliste = Globals.Geraete_Liste as WmBibliothek.HwGeraete;
            
            foreach (WmBibliothek.HwGeraeteItem item in geraeteliste)
            {
                liste.Add(item.Geraet);
            }

            liste.Sort(new CompareXML_Geraete()); // Sortieren der Geräte nach Station und Nr
            
            return liste;
        }


        public static List<WmBibliothek.XML_Geraet> FindGeraeteListe(uint Station)
        {
            List<WmBibliothek.XML_Geraet> list = new List<WmBibliothek.XML_Geraet>();

            {
               // When HwStatus has a module status for this station, its project modules are
               // returned as they are, without sorting and without the lookup below.
               HwStationStatus statlist = HwStatus.GetModulStatus(Station);
               if (statlist != null)
               {
                   foreach (ModulStatus status in statlist.m_ProjektModule)
                   {
                       list.Add(status.geraet); // Nehme die Projektmodule
                   }
                   return list;
               }
            }

            // Otherwise the list starts with the CPU of this station and then adds every other
            // device of the same AS. It is empty when no CPU has this station.
            CpuInfo cpu = FindCpuByAdr(Station);
            if (cpu == null)
                return list;

            list.Add((WmBibliothek.XML_Geraet)cpu.Geraet);

            int asID = cpu.AsID;

            Hashtable geraete = WmBibliothek.SaHwTabUtils.GeraeteItems;
            // GeraeteItems is a Hashtable, so the devices arrive in no defined order.
            foreach (WmBibliothek.HwGeraeteItem item in geraete.Values)
            {
                if (item.Geraet.IsZentralgeraet)
                    continue;  // ist schon die Zentrale

                if(item.Geraet.IdAS == asID)
                    list.Add(item.Geraet);
            }

            // Sorting happens only when there are more than two entries. With one or two, the CPU
            // stays first.
            if (list.Count > 2)
                list.Sort(new CompareXML_Geraete()); // Sortieren der Geräte nach Station und Nr

            return list;
        }

        public static List<WmBibliothek.XML_Geraet> GeraeteInPlan(int ID_Plan)
        {
            List<WmBibliothek.XML_Geraet> list = new List<WmBibliothek.XML_Geraet>();

            WmBibliothek.HwGeraete geraete = Globals.Geraete_Liste as WmBibliothek.HwGeraete;
            foreach (WmBibliothek.HwGeraeteItem item in geraete)
            {
                // Collects every device whose ID_Plan equals the given plan id, then sorts the
                // collected devices.
                if (item.ID_Plan == ID_Plan)
                    list.Add(item.Geraet);
            }

            list.Sort(new CompareXML_Geraete()); // Sortieren der Geräte nach Station und Nr

            return list;
        }

        /// <summary>
        /// Suchen der Cpu eines weiteren Geraets 
        /// </summary>
        public static WmBibliothek.XML_Zentralgeraet FindCpu(WmBibliothek.XML_Geraet geraet)
        {
            // Null gives null, and a central device is returned as itself. For any other device, a
            // set CpuID is tried first, and then the AS is searched.
            if (geraet == null)
            {
                return null;
            }
            else if (geraet is WmBibliothek.XML_Zentralgeraet)
                return (WmBibliothek.XML_Zentralgeraet)geraet;
            else
            { // wenn dieselbige gesetzt ist die Abhängigkeit 
                if (geraet.CpuID != 0)
                {
                    // geraet is reassigned here. If the device found by CpuID is not central, the
                    // AS search below uses that device's IdAS, not the IdAS of the device passed
                    // in.
                    geraet = WmBibliothek.SaHwTabUtils.FindXmlGeraet(geraet.CpuID);  // Mit CpuID finden
                    if (geraet.IsZentralgeraet)
                        return (WmBibliothek.XML_Zentralgeraet)geraet;
                }
            }

            // An IdAS of 0 means no AS is assigned, so there is no CPU to find. Otherwise the
            // first central device with the same IdAS is returned.
            uint asID = geraet.IdAS;
            if (asID == 0)
                return null;

            WmBibliothek.HwGeraete geraeteliste = Globals.Geraete_Liste as WmBibliothek.HwGeraete;
            foreach (WmBibliothek.HwGeraeteItem item in geraeteliste)
            {
                if (!(item.Geraet is WmBibliothek.XML_Zentralgeraet))
                    continue;

                WmBibliothek.XML_Zentralgeraet cpu = (WmBibliothek.XML_Zentralgeraet)item.Geraet;

                if (cpu.IdAS == asID)
                    return cpu;
            }

            return null;
        }


        /// <summary>
        /// Formats the address as station-module, with each part at least two digits. Example:
        /// station 4 and logical address 12 give "04-12". "??-??" is returned when the device or
        /// its CPU is not found.
        /// </summary>
        public static string GetModulAdr(WmBibliothek.XML_Geraet geraet)
        {
            String strRet = "??-??";

            if (geraet == null)
                return strRet;

            WmBibliothek.XML_Zentralgeraet cpu = FindCpu(geraet);
            if (cpu == null)
                return strRet;

            int iStation = (int)cpu.StationUInt;
            int iModul = (int)geraet.LogAdrUInt;

            strRet = iStation.ToString("00") + "-" + iModul.ToString("00");

            return strRet;
        }

        #endregion Finden


        #region Kommunikation

        /// <summary>
        /// Builds one property per central device, named "Station_" plus its Station, with items
        /// "IP" and "0" for the IP and I/O address. Each I/O device that follows in sorted order
        /// adds an item keyed by its LogAdr. Other device types are skipped.
        /// </summary>
        public static SaPropertyList GetAdrConfig()
        {
            SaPropertyList pList = new SaPropertyList();

            List<WmBibliothek.XML_Geraet> liste = Geraeteliste();

            SaProperty pro = null;
            foreach (WmBibliothek.XML_Geraet geraet in liste)
            {
                if (geraet is WmBibliothek.XML_Zentralgeraet)
                {
                    // The property being built is added when the next central device starts, and
                    // after the loop. Example: station 1 with I/O modules at LogAdr "3" and "4"
                    // gives Station_1 with the items IP, 0, 3 and 4.
                    if (pro != null)
                        pList.Add(pro);
                    pro = new SaProperty("Station_" + geraet.Station);

                    pro.SetItemString("IP", geraet.IpAdr);
                    pro.SetItemString("0", geraet.io_addr);
                }
                else if (geraet is WmBibliothek.XML_IoGeraet)
                {
                    pro.SetItemString(geraet.LogAdr, geraet.io_addr);
                }
                else
                {
                    continue;
                }
            }

            if (pro != null)
                pList.Add(pro);

            return pList;
        }

        /// <summary>
        /// Works in two passes: the first checks everything, the second writes. Nothing is changed
        /// unless every check passes. Return codes: -2 for a missing station property, -1 for a
        /// missing IP or "0" item, -3 for an I/O device before any central device, -4 for a missing
        /// I/O item, -5 when the station count differs, and 1 on success.
        /// </summary>
        public static int SetAdrConfig(SaPropertyList pList)
        {
            List<WmBibliothek.XML_Geraet> liste = Geraeteliste();

            int iCpu = 0;
            int iAnwenderM = 0;
            int iIoM = 0;

            SaProperty pro = null;
            foreach (WmBibliothek.XML_Geraet geraet in liste)
            {
                if (geraet is WmBibliothek.XML_Zentralgeraet)
                {
                    iCpu += 1;
                    string key = "Station_" + geraet.Station;
                    pro = pList.Find(key);

                    if (pro == null)
                        return -2;

                    if (pro.GetItemValue("IP") == null)
                        return -1;
                    if (pro.GetItemValue("0") == null)
                        return -1;

                }
                else if (geraet is WmBibliothek.XML_IoGeraet)
                {
                    if (pro == null)
                        return -3;
                    iAnwenderM += 1;
                    string key = geraet.LogAdr;
                    if (pro.GetItemValue(key) == null)
                        return -4;
                    iIoM += 1;
                }
            }

            // Extra properties make the config fail. Example: two central devices but three
            // properties in pList gives -5.
            if (iCpu != pList.Count)
                return -5;

            if (iAnwenderM != iIoM)
                return -6;


            // The first pass has confirmed every lookup here, so Find and GetItemValue return
            // values. pro is set again at each central device, so I/O values come from the
            // preceding station's property.
            foreach (WmBibliothek.XML_Geraet geraet in liste)
            {
                if (geraet is WmBibliothek.XML_Zentralgeraet)
                {
                    string key = "Station_" + geraet.Station;
                    pro = pList.Find(key);
                    String value = pro.GetItemValue("IP");
                    geraet.IpAdr = value;
                    value = pro.GetItemValue("0");
                    // The IP is written through IpAdr, while the I/O address goes into the
                    // "Io_Adr" standard property, for both CPUs and I/O devices.
                    geraet.m_PropListStd["Io_Adr"].Wert = value;
                }
                else if (geraet is WmBibliothek.XML_IoGeraet)
                {
                    string key = geraet.LogAdr;
                    String value = pro.GetItemValue(key);
                    geraet.m_PropListStd["Io_Adr"].Wert = value;
                }
            }

            // The project is marked modified and the hardware model is saved only after every
            // value has been written.
            DataBase.Anlage anlage = Daten.CurrentProjekt;
            anlage.Modified = true;
            anlage.HwCfg.SaveHardwaremodell(true);

            return 1;
        }

        /// <summary>
        /// Modemzuordnung
        /// </summary>

        public static WmBibliothek.XML_Modem FindModem(uint cpuID)
        {
            // Returns the first modem whose CpuID equals the given id, or null when the device
            // list is missing or no modem matches.
            WmBibliothek.HwGeraete Geraeteliste = Globals.Geraete_Liste as WmBibliothek.HwGeraete;
            if (Geraeteliste == null)
                return null;

            foreach (WmBibliothek.HwGeraeteItem item in Geraeteliste)
            {
                if (!(item.Geraet is WmBibliothek.XML_Modem))
                    continue;

                WmBibliothek.XML_Modem modem = (WmBibliothek.XML_Modem)item.Geraet;
                uint cid = modem.CpuID;

                if (cid == cpuID)
                    return modem;
            }

            return null;
        }

        /// <summary>
        /// Interface entry point. It returns the ModemTyp value boxed as object.
        /// </summary>
        public object I_GetBACnetModemTyp(uint uiIdCpu)
        {
            return GetBACnetModemTyp(uiIdCpu);
        }



        /// <summary>
        /// Reads the "Aktiv" flag of three named connections of the CPU's modem. Dial-in only gives
        /// Ptmp, dial-out only gives Pdtd, and both give PtmpPdtd. When both dial flags are off, an
        /// active direct connection gives PtpDirect. When there is no modem or nothing is active,
        /// the result is ohneModem.
        /// </summary>
        public static ModemTyp GetBACnetModemTyp(uint uiIdCpu)
        {
            WmBibliothek.XML_Modem modem = FindModem(uiIdCpu);

            if (modem != null)
            {
                SaPropertyListList Conns = modem.Verbindungen;

                SaPropertyList PtpDir = Conns.Find("BACNET_PTP_DIRECT_CONNECTION");
                SaPropertyList Ptmp = Conns.Find("BACNET_PTP_DIAL_IN");
                SaPropertyList Pdtd = Conns.Find("BACNET_PTP_DIAL_OUT");

                // Dial-in and dial-out are checked first. The direct connection is considered when
                // neither dial entry is active, or one of the two is missing.
                if ((Ptmp != null) && (Pdtd != null))
                {
                    bool aktiv_Ptmp = GpConvert.ToBool(Ptmp.GetValue("Aktiv"));
                    bool aktiv_Pdtd = GpConvert.ToBool(Pdtd.GetValue("Aktiv"));

                    if (aktiv_Ptmp == true && aktiv_Pdtd == false)
                        return ModemTyp.Ptmp;
                    if (aktiv_Ptmp == false && aktiv_Pdtd == true)
                        return ModemTyp.Pdtd;

                    if (aktiv_Ptmp == true && aktiv_Pdtd == true)
                        return ModemTyp.PtmpPdtd;

                }
                if (PtpDir != null)
                {
                    bool aktiv_direkt = GpConvert.ToBool(PtpDir.GetValue("Aktiv"));
                    if (aktiv_direkt)
                        return ModemTyp.PtpDirect;
                }
            }

            return ModemTyp.ohneModem;
        }

        #endregion Kommunikation

        /// <summary>
        /// The return type varies. An empty SaPropertyList is returned when the CPU is not in
        /// CpuTabID. m_PListModbus is returned when it is set, otherwise m_oModbusExt, and null
        /// when neither is set. Callers must check the type they receive.
        /// </summary>
        public static object ModbusInfo(uint CpuID)
        {
            SaPropertyList list = new SaPropertyList();
            WmBibliothek.XML_Zentralgeraet  geraet = FindCpuTabId(CpuID);
            if (geraet == null)
                return list;

            if (geraet.m_PListModbus != null)
                return geraet.m_PListModbus;

            if (geraet.m_oModbusExt != null)
                return geraet.m_oModbusExt;

            return null;
        }

        /// <summary>
        /// Always returns a new ModbusExtension. It is default-constructed for an unknown CPU, and
        /// otherwise constructed from the CPU's m_oModbusExt.
        /// </summary>
        public static WmBibliothek.ModbusExtension ModbusExtensionInfo(uint CpuID)
        {
            WmBibliothek.XML_Zentralgeraet geraet = FindCpuTabId(CpuID);
            if (geraet == null)
                return new WmBibliothek.ModbusExtension();

            return new WmBibliothek.ModbusExtension(geraet.m_oModbusExt);
        }


        public static List<WmBibliothek.XML_ModbusGeraet> GetModbusGeraete(uint cpuID)
        {
           // Delegates to SaHwTabUtils.FindModbusList with the CPU id and returns its list.
           List<WmBibliothek.XML_ModbusGeraet> geraeteList = WmBibliothek.SaHwTabUtils.FindModbusList(cpuID);
           return geraeteList;
        }
    }
}
