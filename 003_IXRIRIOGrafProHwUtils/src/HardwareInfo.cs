/*
 * Provides sort orders for hardware devices and CPU entries, and the data holders for Modbus slave
 * data points. CompareXML_Geraete groups devices by the station of the CPU that HwInfo.FindCpu
 * finds for each one, then ranks them inside a group by device kind and address. CModbusSlaveDpkt
 * holds a point's ID, register, extension and signal flag. CModbusSlaveDpktEx wraps one such
 * point, forwards its core values to it, and adds a name, comment, plan info and a properties
 * string from which the list of substitute texts is built. CModbusSlaveDpktEx1 adds a list of plan
 * infos.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.E33_Utils;

namespace IXRIRIO.GrafPro.HwUtils
{
    /// <summary>
    /// Vergleichsklasse für XML_Geraet
    /// </summary>
    public class CompareXML_Geraete : IComparer<XML_Geraet>
    {
        #region IComparer<XML_Geraet> Members
        /// <summary>
        /// Sorts ascending, first by the CPU's station number and then by a rank computed the same
        /// way for x and y.
        /// </summary>
        int IComparer<XML_Geraet>.Compare(XML_Geraet x, XML_Geraet y)
        {
            int nCpuX, nCpuY; //Station der CPU
            // The CPU found for a device supplies the primary key, so devices of different CPUs
            // never interleave.
            XML_Zentralgeraet cpuX= HwInfo.FindCpu(x);
            nCpuX = GpConvert.ToInt(cpuX.Station);
            XML_Zentralgeraet cpuY = HwInfo.FindCpu(y);
            nCpuY = GpConvert.ToInt(cpuY.Station);
            if (nCpuX < nCpuY) return -1;
            else if (nCpuX > nCpuY) return 1;
            else
            {
                // Rank inside one CPU: the central device is -1 and comes first, others use their
                // logical address, and a modem is 1000 so it comes last.
                int nStationX = 100, nStationY = 100;
                if (x is XML_Zentralgeraet) nStationX = -1;
                else if (x is XML_ModbusGeraet)
                {
                    nStationX = (int)((XML_ModbusGeraet)x).StationsNrUInt;
                }
                else if (x is XML_Modem)
                {
                    nStationX = 1000;
                }
                else nStationX = GpConvert.ToInt(x.LogAdr);

                // Modbus ranks are moved past the address range: station 0 becomes 500 and station
                // 5 becomes 105, so it sorts after an IO device with address 20 but before one
                // with address 200.
                if (x is XML_ModbusGeraet)
                { if (nStationX == 0) nStationX = 500; else nStationX += 100; }

                if (y is XML_Zentralgeraet) nStationY = -1;
                else if (y is XML_ModbusGeraet)
                {
                    nStationY = (int)((XML_ModbusGeraet)y).StationsNrUInt;
                }
                else if (y is XML_Modem)
                {
                    nStationY = 1000;
                }
                else nStationY = GpConvert.ToInt(y.LogAdr);

                if (y is XML_ModbusGeraet)
                { if (nStationY == 0) nStationY = 500; else nStationY += 100; }


                // Equal ranks within the same CPU give 0, so the order between such devices is
                // left to the sort algorithm.
                if (nStationX < nStationY) return -1;
                else if (nStationX > nStationY) return 1;
                else return 0;
            }
        }
        #endregion
    }
    /// <summary>
    /// Vergleichsklasse für CpuInfo
    /// </summary>
    public class CompareCpuInfo : IComparer<CpuInfo>
    {
        #region IComparer<CpuInfo> Members

        /// <summary>
        /// Orders by Station ascending; entries with equal stations compare as 0.
        /// </summary>
        int IComparer<CpuInfo>.Compare(CpuInfo x, CpuInfo y)
        {
            CpuInfo cX = (CpuInfo)x;
            CpuInfo cY = (CpuInfo)y;
            if (cX.Station < cY.Station)
                return -1;
            else if (cX.Station > cY.Station)
                return 1;
            else
                return 0;
        }
        #endregion
    }

    /// <summary>
    /// Modbus-Slave Datenpunkt
    /// </summary>
    public class CModbusSlaveDpkt
    {
        public enum DPErw : int
        { SINGLE, TYP1, TYP2 }

        uint m_ID;
        int m_Register;
        BACnet_Object_Type m_oType;
        DPErw m_Erw;
        bool m_IsSignal = false;
        /// <summary>
        /// Stays 0 until set; ToString shows it in brackets.
        /// </summary>
        int m_ItemNum = 0;

        /// <summary>
        /// Type is not set here and keeps the enum's default until assigned.
        /// </summary>
        public CModbusSlaveDpkt(uint a_uiID, int a_Register, DPErw a_Erw, bool a_IsSignal)
        {
            m_ID = a_uiID;
            m_Register = a_Register;
            m_Erw = a_Erw;
            m_IsSignal = a_IsSignal;
        }
        public uint DpktID
        {
            get { return m_ID; }
        }
        public int Register
        {
            get { return m_Register; }
            set { m_Register = value; }
        }
        public BACnet_Object_Type Type
        {
            get { return m_oType; }
            set { m_oType = value; }
        }
        public DPErw Erw
        {
            get { return m_Erw; }
            set { m_Erw = value; }
        }
        public bool IsSignal
        {
            get { return m_IsSignal; }
        }

        public int ItemNum
        {
            get { return m_ItemNum; }
            set { m_ItemNum = value; }
        }


        /// <summary>
        /// Extraktion der Properties
        /// </summary>
        public static SaProperty GetProperty(string a_string)
        {
            // A null or empty string gives null; any other text goes to SaProperty unchanged.
            if (a_string == null || a_string == "")
                return null;
            SaProperty ret = new SaProperty(a_string);
            return ret;
        }

        public override string ToString()
        {
            // Example: register 40001, ID 26, ItemNum 0, SINGLE and a signal give "  40001 |
            // 0x0000001A | [0] | SINGLE | SIG". The register is padded to seven characters.
            string str = m_Register.ToString().PadLeft(7) + " | 0x" + m_ID.ToString("X8") + " | ["
                + m_ItemNum.ToString() + "] | " + m_Erw.ToString() + " | " + (m_IsSignal ? "SIG" : "PARA");
            return str;
        }
    }
    /// <summary>
    /// Holds a reference to the base point, so setting Register here also changes that
    /// CModbusSlaveDpkt for every other holder of it.
    /// </summary>
    public class CModbusSlaveDpktEx
    {
        CModbusSlaveDpkt m_dpkt;
        string m_strName; // richtiger Dpkt-Name mit Fremdschränkung!
        string m_Kommentar;
        string m_PlanInfo;
        string m_strProperties;
        public CModbusSlaveDpktEx(CModbusSlaveDpkt a_basis)
        {
            m_dpkt = a_basis;
        }
        public uint DpktID
        {
            get { return m_dpkt.DpktID; }
        }
        public string Name
        {
            get { return m_strName; }
            set { m_strName = value; }
        }
        public int Register
        {
            get { return m_dpkt.Register; }
            set { m_dpkt.Register = value; }
        }
        public string RegisterString
        {
            get { return m_dpkt.Register.ToString(); }
        }
        public bool IsSignal
        {
            get { return m_dpkt.IsSignal; }
        }
        public string Kommentar
        {
            get { return m_Kommentar; }
            set { m_Kommentar = value; }
        }
        public string PlanInfo
        {
            get { return m_PlanInfo; }
            set { m_PlanInfo = value; }
        }
        public string Properties
        {
            get { return m_strProperties; }
            set { m_strProperties = value; }
        }
        public int ItemNum
        {
            get { return m_dpkt.ItemNum; }
        }
        /// <summary>
        /// Liste der Ersatztexte
        /// </summary>
        public System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, string>> Ersatztexte(bool bTranslate = true)
        {
            // Returns null while Properties is unset. Otherwise the properties string is parsed as
            // BACnet attributes, and one pair per multistate text is returned in the dictionary's
            // enumeration order.
            if (m_strProperties != null)
            {
                System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, string>> ret =
                    new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, string>>();
                Ixririo_BACnetXmlAtt att = new Ixririo_BACnetXmlAtt(m_strProperties);
                System.Collections.Generic.Dictionary<int, string> msDict = att.GetBACnetPropMultiStateTxtList().ToDictionary();
                foreach (System.Collections.Generic.KeyValuePair<int, string> kv in msDict)
                {
                    string s = kv.Value;
                    // With bTranslate the text is passed through ManageEST together with its key.
                    // Without it, the raw text from the properties is kept.
                    if (bTranslate)
                        s = GrafPro.Bibliothek.ManageEST.TranslateEST(kv.Key, kv.Value, null);
                    ret.Add(new System.Collections.Generic.KeyValuePair<int, string>(kv.Key, s));
                }
                return ret;
            }
            else
                return null;
        }
    }
    public class CModbusSlaveDpktEx1 : CModbusSlaveDpktEx
    {
        /// <summary>
        /// Null until assigned through ListPlanInfo.
        /// </summary>
        System.Collections.Generic.List<string> m_ListPlanInfo;
        public CModbusSlaveDpktEx1(CModbusSlaveDpkt a_basis)
            : base(a_basis)
        {
        }
        
        public System.Collections.Generic.List<string> ListPlanInfo
        {
            get { return m_ListPlanInfo; }
            set { m_ListPlanInfo = value; }
        }
    }
}
