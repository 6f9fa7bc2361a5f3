/*
 * Read-only view of one Modbus data point (ModbusDpkt). The point is taken either by ID through
 * SaHwTabUtils.GetModbusDpkt or directly. Most getters treat a missing point as empty and return
 * "", 0, false or, for KommSperre, true. Analog and binary values are read in two steps: the
 * owning XML_ModbusGeraet supplies the property key through GetAnaFldName or GetBinFldName, and
 * that key is then read from the point's Xml_Prop. The XML_ModbusGeraet getter and the ToString
 * overloads use the point without a null check.
 */
using System.Windows.Forms;
using IXRIRIO.E33_Utils;
using IXRIRIO.GrafPro.WmBibliothek;

namespace IXRIRIO.GrafPro.HwUtils
{
    public class ModInfo : IXRIRIO.E33_Utils.GrafPro.IfModInfo 
    {
        /// <summary>
        /// Every getter below except XML_ModbusGeraet first checks this for null.
        /// </summary>
        private ModbusDpkt m_Dpkt = null;

        public ModInfo(uint ModbusID)
        {
            m_Dpkt = SaHwTabUtils.GetModbusDpkt(ModbusID);
        }
        public ModInfo(ModbusDpkt dpkt)
        {
            m_Dpkt = dpkt;
        }

        public string Name
        {
            get {
                // HwInfo.Modbus_GetDpktName gets the point even when it is null.
                return HwInfo.Modbus_GetDpktName(m_Dpkt);

            }
        }
        public string Bezeichnung
        {
            get {
                if (m_Dpkt != null)
                    return m_Dpkt.Bezeichnung;
                return "";
            }
        }
        public string Kommentar
        {
            get
            {
                if (m_Dpkt != null)
                    return m_Dpkt.Kommentar;
                return "";
            }
        }
        public uint Register
        {
            get {
                if (m_Dpkt != null)
                    return m_Dpkt.Register;
                return 0;
            }
        }
        public bool IsAnalog
        {
            get
            {
                if (m_Dpkt != null)
                    return m_Dpkt.IsAnalog;
                return false;
            }
        }
        public string Einheit
        {
            get
            {
                if (m_Dpkt != null)
                {
                    // The property key is not fixed here; the Modbus device maps "Einheit" to the
                    // key that is then read from Xml_Prop.
                    string fld = m_Dpkt.m_Modbus.GetAnaFldName("Einheit");
                    return m_Dpkt.Xml_Prop.GetItemString(fld);
                }
                return "";
            }
        }

        public string NkStelle
        {
            get
            {
                if (m_Dpkt != null)
                {
                    return m_Dpkt.NkStelle;
                }
                return "";
            }
        }
        public uint NkStelleUI
        {
            get
            {
                if (m_Dpkt != null)
                    return m_Dpkt.NkStelleUI;
                return 0;
            }
        }

        public string DPNR_UG
        {
            get
            {
                if (m_Dpkt != null)
                {
                    // Same two-step lookup as Einheit with "UebertrBerAnfang"; DPNR_OG, ID_UG and
                    // ID_OG repeat it with their own names.
                    string fld = m_Dpkt.m_Modbus.GetAnaFldName("UebertrBerAnfang");     
                    return m_Dpkt.Xml_Prop.GetItemString(fld);
                }
                return "";
            }
        }
        public string DPNR_OG
        {
            get
            {
                if (m_Dpkt != null)
                {
                    string fld = m_Dpkt.m_Modbus.GetAnaFldName("UebertrBerEnde");
                    return m_Dpkt.Xml_Prop.GetItemString(fld);
                }
                return "";
            }
        }
        public string ID_UG
        {
            get
            {
                if (m_Dpkt != null)
                {
                    string fld = m_Dpkt.m_Modbus.GetAnaFldName("AnzBerAnfang");
                    return m_Dpkt.Xml_Prop.GetItemString(fld);
                }
                return "";
            }
        }
        public string ID_OG
        {
            get
            {
                if (m_Dpkt != null)
                {
                    string fld = m_Dpkt.m_Modbus.GetAnaFldName("AnzBerEnde");
                    return m_Dpkt.Xml_Prop.GetItemString(fld);
                }
                return "";
            }
        }
        public string Text_0
        {
            get
            {
                if (m_Dpkt != null)
                {
                    // Binary texts resolve their key through GetBinFldName instead of the analog
                    // mapping.
                    string fld = m_Dpkt.m_Modbus.GetBinFldName("Text_0");
                    return m_Dpkt.Xml_Prop.GetItemString(fld);
                }
                return "";
            }
        }
        public string Text_1
        {
            get
            {
                if (m_Dpkt != null)
                {
                    string fld = m_Dpkt.m_Modbus.GetBinFldName("Text_1");
                    return m_Dpkt.Xml_Prop.GetItemString(fld);
                }
                return "";
            }
        }
        public XML_ModbusGeraet XML_ModbusGeraet
        {
            get
            {
                // When the device has IdGeraet 0, it is filled in from the data point, which
                // changes the shared XML_ModbusGeraet itself.
                XML_ModbusGeraet mg = m_Dpkt.m_Modbus;
                if (mg.IdGeraet == 0)
                    mg.IdGeraet = m_Dpkt.IDGeraet;
                return mg;
            }
        }
        public bool KommSperre
        {
            get
            {
                // A missing data point or device is reported as blocked.
                if (m_Dpkt == null)
                    return true; 
                if (m_Dpkt.m_Modbus == null)
                    return true; 
                return m_Dpkt.m_Modbus.KommSperre;
            }
        }
        public string ToString(float fValue)
        {
            // All four ToString overloads forward formatting, optionally with a decimal separator,
            // to the data point.
            return m_Dpkt.ToString(fValue);
        }
        public string ToString(double dValue)
        {
            return m_Dpkt.ToString(dValue);
        }
        public string ToString(float fValue, string sDecimalSeparator)
        {
            return m_Dpkt.ToString(fValue, sDecimalSeparator);
        }
        public string ToString(double dValue, string sDecimalSeparator)
        {
            return m_Dpkt.ToString(dValue, sDecimalSeparator);
        }

        // Geraetetyp:  stimmt der Name des Vorlagengeraetes mit dem Geraetetyp Überein?
        public string Geraetetyp
        {
            get
            {
                // Without a data point or template the type is an empty string.
                if (m_Dpkt != null)
                    if (m_Dpkt.Vorlage != null)
                        return m_Dpkt.Vorlage.Geraetetyp;
                return "";                
            }
        }

        // zum abspeichern in DB-Datei der Modbusdpkte
        public uint LogAdr
        {
            get
            {
                // The logical address comes from the owning Modbus device and is 0 when the point
                // or device is missing.
                if ((m_Dpkt != null) && (m_Dpkt.m_Modbus != null))
                    return m_Dpkt.m_Modbus.LogAdrUInt;
                return 0;
            }
        }
    }
    
}
