/*
 * Builds per-CPU summaries from the central devices in the global hardware device list. A CpuInfo
 * copies identity, address and station values from an XML_Zentralgeraet once, at construction. It
 * keeps a reference to that device, so the BACnet, property and Modbus members read it live. The
 * Modbus members all start from the "Schnittstelle3" property, which holds either a numeric code
 * or a display name. When that code is 256 and the device's Modbus extension is valid, the
 * extension answers the slave and TCP-client questions instead of the plain code. CpuInfoList
 * wraps every central device in the list and sorts them with CompareCpuInfo.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.WmBibliothek;

namespace IXRIRIO.GrafPro.HwUtils
{
    /// <summary>
    /// Identity and Modbus facts for one central device; the public fields are a snapshot taken
    /// when the object is built.
    /// </summary>
    public class CpuInfo
    {
        public uint Station = 0;    //ServiceAdr
        public int ID = 0;
        public string strTyp;
        public int PlanID = 0;
        public int AsID = 0;
        public string AS_Name;
        public string IpAdr;

        private bool m_KommSperre = false;
        /// <summary>
        /// Keeps 1000 only when GetCpuInfo returns early; otherwise the device's own PingTimeout
        /// replaces it.
        /// </summary>
        public int PingTimeout = 1000;      //in ms

        /// <summary>
        /// Stays null when the item's device is not an XML_Zentralgeraet; of the members below,
        /// only the two SupportCpu properties test for that.
        /// </summary>
        private XML_Zentralgeraet m_Geraet = null;
        
        /// <summary>
        /// Looks the item up again in Globals.Geraete_Liste by Cpu.IdGeraet, so values come from
        /// the list entry rather than straight from the passed object.
        /// </summary>
        public CpuInfo(XML_Zentralgeraet Cpu)
        {
            HwGeraete HwGeraeteList = Globals.Geraete_Liste as HwGeraete;
            HwGeraeteItem HwGeraeteItem = HwGeraeteList[Cpu.IdGeraet];
            GetCpuInfo(HwGeraeteItem);
        }
        public CpuInfo(uint GeraeteID)
        {
            HwGeraete HwGeraeteList = Globals.Geraete_Liste as HwGeraete;
            HwGeraeteItem HwGeraeteItem = HwGeraeteList[GeraeteID];
            GetCpuInfo(HwGeraeteItem);
        }
        public CpuInfo(HwGeraeteItem item)
        {
            GetCpuInfo(item);
        }
        /// <summary>
        /// Leaves every field at its default when the item's device is not a central device.
        /// </summary>
        private void GetCpuInfo(HwGeraeteItem item)
        {
            if ((item.Geraet is XML_Zentralgeraet) == false) return ;
                       
            XML_Zentralgeraet grZentralgeraet = (XML_Zentralgeraet)item.Geraet;
            AsID = (int)grZentralgeraet.IdAS;
            IpAdr = grZentralgeraet.IpAdr;       
            
            // AS_Name fuellen
            Automationsstationen myAsListe = Globals.AS_Liste as Automationsstationen;
            // When no automation station has this IdAS, AS_Name stays unset while the rest is
            // still filled.
            Automationsstation myAs = myAsListe.FindId(grZentralgeraet.IdAS);
            if (myAs != null)
                AS_Name = myAs.Name;
            
            ID     = (int)item.ID;
            Station = grZentralgeraet.StationUInt;
            PlanID = item.ID_Plan;
            strTyp = item.IdBibl;
            m_KommSperre = grZentralgeraet.KommSperre;
            PingTimeout = grZentralgeraet.PingTimeout;
            m_Geraet = grZentralgeraet;
        }
        public XML_Zentralgeraet Geraet
        {
            get { return m_Geraet; }
        }
        public bool BACnetDevice
        {
            get
            {
                // Outside a BACnet project this is false without touching Geraet.
                if ( Globals.BACnetProject==false)
                    return false;
                return Geraet.BACnetDevice;
            }
        }
        public uint BACnetID
        {
            get { return Geraet.BACnetID; }
            set { Geraet.BACnetID = value;  }
        }
        /// <summary>
        /// The getter is true when the stored flag is set or IpAdr fails TypeCheck.IsIpAddr. The
        /// setter only changes the flag, so setting false does not unblock a CPU whose address is
        /// rejected.
        /// </summary>
        public bool KommSperre
        {
            get
            {
                if (m_KommSperre)
                    return true;
                if (TypeCheck.IsIpAddr(IpAdr) == false)
                    return true;
                return false;
            }
            set
            {
                m_KommSperre = value;
            }
        }
        public uint uID
        {
            get { return (uint)ID; }
        }
        //------------------------------
        // Zugriff auf das Property-Objekt
        //------------------------------
        public SaPropertyList Eigenschaften
        {
            get { return m_Geraet.Eigenschaften; }
        }
        /// <summary>
        /// Maps the normalized ModbusState text to a numeric code, for example "Modbus RTU Slave"
        /// to 2 and "aktiv" to 256. Unknown text gives 0.
        /// </summary>
        public uint ModbusStateUI
        {
            get
            {
                uint uiModbusState = 0;
                switch(ModbusState)
                {
                    case "-":
                    case "0":
                        uiModbusState = 0;
                        break;
                    case "Modbus RTU Master":
                    case "1":
                        uiModbusState = 1;
                        break;
                    case "Modbus RTU Slave":
                    case "2":
                        uiModbusState = 2;
                        break;
                    case "Modbus TCP Client":
                    case "3":
                        uiModbusState = 3;
                        break;
                    // Neuer Eintrag
                    case "aktiv":
                    case "256":
                        uiModbusState = 256;
                        break;
                    default:
                        break;
                }
                return uiModbusState;
            }
        }
        public string ModbusState
        {
            get
            {
                // ExtractModusValue runs before the switch, so both stored codes and display names
                // reach it in a common form.
                string s1 = Eigenschaften.GetValue("Schnittstelle3");
                s1 = ModbusConfigFunc.ExtractModusValue(s1);
                string strState = "-";
                // Normalizes to display names: "3" becomes "Modbus TCP Client" and "256" becomes
                // "aktiv". "0" and any unrecognized value stay "-".
                switch (s1)
                {
                    case "-":
                    case "Modbus RTU Master":
                    case "Modbus RTU Slave":
                    case "Modbus TCP Client":
                        strState = s1;
                        break;
                    case "0":
                        break;
                    case "1":
                        strState = "Modbus RTU Master";
                        break;
                    case "2":
                        strState = "Modbus RTU Slave";
                        break;
                    case "3":
                        strState = "Modbus TCP Client";
                        break;
                    // Neuer Eintrag
                    case "aktiv":
                        strState = s1;
                        break;
                    case "256":
                        strState = "aktiv";
                        break;
                    default:
                        break;
                }
                return strState;
            }
        }
        /// <summary>
        /// Reverse mapping for storage: a display name or a code becomes the numeric string. For
        /// example, "Modbus TCP Client" gives "3", and anything unrecognized gives "0".
        /// </summary>
        public string ModbusStateDbString(string a_strNewVal)
        {
            a_strNewVal = ModbusConfigFunc.ExtractModusValue(a_strNewVal);
            string strState;
            switch (a_strNewVal)
            {
                case "1":
                case "Modbus RTU Master":
                    strState = "1";
                    break;
                case "2":
                case "Modbus RTU Slave":
                    strState = "2";
                    break;
                case "3":
                case "Modbus TCP Client":
                    strState = "3";
                    break;
                case "256":
                case "aktiv":
                    strState = "256";
                    break;
                case "0":
                case "-":
                default:
                    strState = "0";
                    break;
            }
            return strState;
        }
        public bool ModbusSlave
        {
            get
            {                 
                // The extension decides only when it exists, reports IsValid and the state code is
                // 256. Otherwise a slave is exactly state code 2.
                if ((m_Geraet.m_oModbusExt != null) && (m_Geraet.m_oModbusExt.IsValid) && (this.ModbusStateUI == 256))
                {                   
                    return m_Geraet.m_oModbusExt.IsModbusSlave;
                }
                else
                {
                    return (this.ModbusStateUI == 2); // 2
                }

            }
        }
        public int ModbusSlaveStation
        {
            get
            {
                // Same gate as ModbusSlave. On the extension path, the first entry of
                // StationModbusSlave is the station, or 0 when the list is empty.
                if ((m_Geraet.m_oModbusExt != null) && (m_Geraet.m_oModbusExt.IsValid) && (this.ModbusStateUI == 256))
                {
                    List<int> oIdValues = m_Geraet.m_oModbusExt.StationModbusSlave;
                    if (oIdValues.Count >= 1)
                        return oIdValues[0];
                    else
                       return 0;
                }
                else
                {
                    // The fallback reads "SlaveAdr" from the Modbus property list; null or empty
                    // gives 0.
                    string a_SlaveAdr = m_Geraet.m_PListModbus.GetValue("SlaveAdr");
                    if ((a_SlaveAdr != null) && (a_SlaveAdr != ""))
                        return GpConvert.ToInt(a_SlaveAdr);
                    else
                        return 0; // Modbus - Master: 0
                }
            }
        }
        public bool IsModbusTcpClient
        {
            get
            {
                // Same gate. Without a valid extension at state 256, a TCP client is exactly state
                // code 3.
                if ((m_Geraet.m_oModbusExt != null) && (m_Geraet.m_oModbusExt.IsValid) && (this.ModbusStateUI == 256))
                {
                    return m_Geraet.m_oModbusExt.IsModbusTcpClient;
                }
                return (this.ModbusStateUI == 3); // 3
            }
        }
        public bool SupportCpuUtf8_JsonFormat
        {
            get
            {
                // Null-guarded, so it is false for items that were not central devices.
                if (m_Geraet != null)
                    return m_Geraet.SupportCpuUtf8_JsonFormat;
                return false;
            }
        }
        public bool SupportCpuModbusZuordnung
        {
            get
            {
                if (m_Geraet != null)
                    return m_Geraet.SupportCpuModbusZuordnung;
                return false;
            }
        }
    }

    /// <summary>
    /// Sorted list of CpuInfo for every central device currently in the global device list.
    /// </summary>
    public class CpuInfoList
    {
        private List<CpuInfo> m_CpuList = null;

        public CpuInfoList()
        {
            m_CpuList = new List<CpuInfo>();

            HwGeraete HwGeraeteList = Globals.Geraete_Liste as HwGeraete;
            // An absent or differently typed device list leaves an empty but usable list.
            if (HwGeraeteList == null)
                return;

            foreach (HwGeraeteItem item in HwGeraeteList)
            {
                if ((item.Geraet is XML_Zentralgeraet)==false)
                    continue;
                XML_Zentralgeraet myZentralgeraet = (XML_Zentralgeraet)item.Geraet;
                CpuInfo ci = new CpuInfo(item);
                m_CpuList.Add(ci);
            }
            // CompareCpuInfo sets the order callers see in CpuListe.
            m_CpuList.Sort(new CompareCpuInfo());
        }
        public List<CpuInfo> CpuListe
        {
            get { return m_CpuList; }
        }
        /// <summary>
        /// Looks the station up through HwInfo.FindCpuByAdr, not in m_CpuList.
        /// </summary>
        public CpuInfo FindCpu(uint uiStation)
        {
            return HwInfo.FindCpuByAdr(uiStation);
        }
        public CpuInfo FindCpu(string strStation)
        {
            // GpConvert.ToUInt turns the text into a station number before the lookup.
            uint uiStation = GpConvert.ToUInt(strStation);
            return FindCpu(uiStation);
        }
    }

    /// <summary>
    /// Plain holder for device data with no logic of its own.
    /// </summary>
    public class GeraetInfo
    {
        public int LogAdr = 0;
        public int ID = 0;
        public string strTyp;
        public int PlanID = 0;
        public string AS_Name;

        public GeraetInfo()
        {
        }
    }
}
