/*
 * Wraps one exported item (a signal, parameter, schedule or calendar object, or a bare name) and
 * exposes its attributes for export. The wrapped object is held untyped in m_DpktRef: the Is*
 * checks test its runtime type, and the typed getters cast it back or return null. For signals and
 * parameters, attributes come from an XML property string that is parsed on demand into a cached
 * SaProperty. Most flags and values read named items from that SaProperty and return 0, false or
 * an empty string when there are no properties. SetStationen fills the station data that Station
 * reads back, and the comparers sort on Station together with m_prio and Name.
 */
using System.Collections;
using System.Text.RegularExpressions;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.DbUtils;
using IXRIRIO.GrafPro.Datentypen;

namespace IXRIRIO.GrafPro.HwUtils
{

    public class ExportDpkt
    {
        public enum FILTER : int
        {
            NONE = -1,
            FALSE = 0,
            TRUE = 1
        }

        /// <summary>
        /// Holds the wrapped item as object; its runtime type drives every Is* check and typed
        /// getter. It stays null for the name-only and default constructors.
        /// </summary>
        protected internal object m_DpktRef;
        /// <summary>
        /// First entry of the list passed to SetStationen; when nonzero it takes precedence in
        /// Station.
        /// </summary>
        protected internal uint m_QuellStation;
        protected internal string m_Name;
        /// <summary>
        /// Substring found by the last MatchPattern call, or empty when nothing matched.
        /// </summary>
        protected internal string m_Match;
        protected internal Regex m_Regex;
        protected internal bool m_bAuswahl = false;
        /// <summary>
        /// Cache behind Properties; stays null until an XML string parses successfully.
        /// </summary>
        protected internal SaProperty m_Prop = null;
        /// <summary>
        /// Station numbers stored as keys with null values; SortedList keeps keys ascending, so the
        /// first key is the lowest station.
        /// </summary>
        protected internal SortedList m_Stationen = null;
		protected internal RegexOptions m_RegexOptions = RegexOptions.None;
        protected internal uint m_LParID = 0;
        protected internal string m_strLParaWert = "";

		/// <summary>
		/// Second sort key after Station: signals 1, parameters 2, schedules 3, calendars 4. Items
		/// built from a name alone keep 0 and so sort ahead of signals in the same station.
		/// </summary>
		public uint m_prio = 0;

        public ExportDpkt(CSaGPItemDatenpunkt sig)
        {
            m_DpktRef = sig;
            m_Name = sig.Name;
			m_prio = 1; //Signal
        }
        public ExportDpkt(CSaGPItemParameter par)
		{
            m_DpktRef = par;
            m_Name = par.Name;
			m_prio = 2; //Parameter
        }
        public ExportDpkt(CSaGPItemSchedule zp)
		{
            m_DpktRef = zp;
            m_Name = zp.Name;
			m_prio = 3; //Schedule Objects
		}
        public ExportDpkt(CSaGPItemCalendar cal)
		{
            m_DpktRef = cal;
            m_Name = cal.Name;
			m_prio = 4; //Calendar Objects
		}

        public ExportDpkt(string strName)
        {
            // m_DpktRef stays null, so every Is* check is false and Properties returns null.
            this.m_Name = strName;
        }

        // copy constructor
        public ExportDpkt(ExportDpkt src)
        {
            // Only the reference, name and station list are taken over. The SortedList instance is
            // shared with src, not copied, and m_QuellStation and m_prio keep their initial zero.
            this.m_DpktRef = src.Obj;
            this.m_Name = src.Name;
            this.m_Stationen = src.m_Stationen;
        }

        // constructor for invalid exportDpkt parameter
        public ExportDpkt()
        {
            this.m_DpktRef = null;
            this.m_Name = "";
            this.m_Stationen = null;
        }

        //--------  set the dependent stations
        public void SetStationen(System.Collections.Generic.List<uint> liste)
        {
            // Replaces any earlier station set. Example: [0, 7, 3] gives m_QuellStation 0 and keys
            // {3, 7}, so Station returns 3; [5] gives m_QuellStation 5. An empty list leaves
            // m_QuellStation 0 and no keys.
            m_Stationen = new SortedList();
            if (liste.Count == 0)
            {
                m_QuellStation = 0;
            }
            else
            {
                m_QuellStation = liste[0];  // 1st item
                foreach (uint stat in liste)
                {
                    if (stat == 0) continue;    // =0 means not in a directory structure
					// SortedList.Add throws on a key already present, so the list must not repeat
					// a nonzero station.
					m_Stationen.Add(stat, null);
                }
            }
        }
        /// <summary>
        /// On first access, parses the XML property string of a signal or parameter. The result is
        /// cached only when FromXmlString succeeds; otherwise null is returned and the next access
        /// parses again. Other wrapped kinds always give null.
        /// </summary>
        public SaProperty Properties
        {
            get
            {
                if(m_Prop == null)
                {
                    if(IsSignal)
                    {
                        CSaGPItemDatenpunkt sig = (CSaGPItemDatenpunkt)m_DpktRef;
                        if(sig.Properties != null)
                        {
                            string xStr = sig.Properties;
                            SaProperty p = new SaProperty();
                            if(p.FromXmlString(xStr))
                            {
                                m_Prop = p;
                            }
                        }

                    }
                    else if(IsParameter)
                    {
                        CSaGPItemParameter par = (CSaGPItemParameter)m_DpktRef;
                        if(par.Properties != null)
                        {
                            string xStr = par.Properties;
                            SaProperty p = new SaProperty();
                            if(p.FromXmlString(xStr))
                            {
                                m_Prop = p;
                            }
                        }
                    }
                }
                return m_Prop;
            }
        }
        public int ExportFlag
        {
            get
            {
                if (Properties == null) return 0;
                return Properties.GetItemInt("Export");
            }
        }
        public bool IsAnalog
        {
            get
            {
                if (Properties == null) return false;
                // IsAnalog, IsBinary and IsMultistate classify the point by the prefix of the
                // property set's name: ANA, BIN or MULT.
                return Properties.Name.StartsWith("ANA");
            }
        }	// std. Analog
        public bool IsBinary
        {
            get
            {
                if (Properties == null) return false;
                return Properties.Name.StartsWith("BIN");
            }
        }	// std. Binary
        public bool IsTimeRef
        {
            get
            {
                if (Properties == null) return false;
                return (Properties.Name.StartsWith("IXRIRIO_REF_BINARY_T"));
            }
        }
        public bool IsMultistate
        {
            get
            {
                if (Properties == null) return false;
                return Properties.Name.StartsWith("MULT");
            }
        }

        /// <summary>
        /// Reads a different enable item per class: Limit_Enable for ANA property sets,
        /// Alarm_Value_Enable for BIN ones, and 0 for anything else.
        /// </summary>
        public int AlarmFlag
        {
            get
            {
                if (Properties == null) return 0;
                string s = Properties.Name;
                if (s.StartsWith("ANA"))
                    return Properties.GetItemInt("Limit_Enable");
                else if (s.StartsWith("BIN"))
                    return Properties.GetItemInt("Alarm_Value_Enable");
                else
                    return 0;
            }
        }
        public int AlarmValue
        {
            get
            {
                if (Properties == null) return 0;
                string s = Properties.Name;
                if (s.StartsWith("BIN"))
                    return Properties.GetItemInt("Alarm_Value");
                else
                    return 0;
            }
        }
        /// <summary>
        /// Like AlarmValue, but iDefault replaces 0 when there are no properties or the set is not
        /// BIN. It is also passed to GetItemInt as the fallback for a missing item.
        /// </summary>
        public int AlarmValueD(int iDefault)
        {
            if (Properties == null) return iDefault;
            string s = Properties.Name;
            if (s.StartsWith("BIN"))
                return Properties.GetItemInt("Alarm_Value" , iDefault);
            else
                return iDefault;
        }

        public int ArchieveFlag
        {
            get
            {
                if (Properties == null) return 0;
                return Properties.GetItemInt("Arch");
            }
        }
        
        public int ArchieveGLTFlag
        {
            get
            {
                if (Properties == null) return 0;
                return Properties.GetItemInt("ArchGLT");
            }
        }

        public string LParaWert
        {
            get
            {
                return m_strLParaWert;
            }
            set
            {
                m_strLParaWert = value;
            }
        }
  
        // Getter/Setter.
        public SortedList Stationen
        {
            get { return m_Stationen; }
        }
		public uint Station
		{
			get
			{
                if (m_QuellStation != 0) return m_QuellStation; // use the source station first (if have any)

                // Otherwise uses the lowest key in m_Stationen; with no list, or an empty one, the
                // result is 0.
                if(m_Stationen != null)
                {
                    foreach(uint stat in m_Stationen.Keys)
                    {
                        return stat;    // use the 1st in list as default 
                    }
                }
                return 0;
			}
		}

        public bool Auswahl
        {
            get { return m_bAuswahl; }
            set { m_bAuswahl = value; }
        }
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
        public string Einheit
        {
            get
            {
                // Requires Properties to be non-null. The no-units marker and an empty value both
                // give an empty unit; any other value goes through LangUtils.TranslateCond.
                string str = Properties.GetItemValue("Units");
                if (str == "$dim_no-units" || str =="") 
                    return "";
                else
                    return LangUtils.TranslateCond(str);
            }
        }
        public string MinVal
        {
            get
            {
                string minv = Properties.GetItemValue("Min_Pres_Value");
                // Decimal commas are turned into points, e.g. "12,5" becomes "12.5"; MaxVal, GwMin
                // and GwMax do the same.
                return minv.Replace(",",".");
            }
        }

        public string MaxVal
        {
            get
            {
                string maxv = Properties.GetItemValue("Max_Pres_Value");
                return maxv.Replace(",",".");
            }
        }

        public string GwMin
        {
            get
            {
                string minlim = Properties.GetItemString("Low_Limit");
                return minlim.Replace(",",".");
            }
        }

        public string GwMax
        {
            get
            {
                string maxlim = Properties.GetItemString("High_Limit");
                return maxlim.Replace(",",".");
            }
        }

        public string IniValue
        {
            get
            {
                string v = Properties.GetItemValue("IniValue");
                // A null or empty IniValue item yields "0".
                return (v != null && v != "")? v.Replace(",", ".") : "0";
            }
        }
        
        public string Wert
        {
            get 
            {
                if(IsParameter)
                {
                    // Only parameters carry a value here; other kinds give an empty string.
                    string val = Parameter.Wert;
                    return val.Replace(",",".");
                }
                else
                    return "";
            }
        }

        public string Text0
        {
            get
            {
                if(Properties == null) return "";
                // m_Prop can be read directly because the Properties call just above has filled it
                // whenever it returned non-null; Text1 relies on the same.
                return LangUtils.TranslateCond(m_Prop.GetItemString("txt0"));
            }
        }
        public string Text1
        {
            get
            {
                if(Properties == null) return "";
                return LangUtils.TranslateCond(m_Prop.GetItemString("txt1"));
            }
        }
        public bool IsSignal
        {
            get { return m_DpktRef is CSaGPItemDatenpunkt; }
        }
        public bool IsParameter
        {
            get { return m_DpktRef is CSaGPItemParameter; }
        }

        public bool IsListenParameter
        {
            get { return m_DpktRef is CSaGPItemListenParameter; }
        }

        public uint LParID
        {
            get
            {
                return m_LParID;
            }
            set
            {
                m_LParID = value;
            }
        }
        
        public bool IsSchedule
        {
            get { return m_DpktRef is CSaGPItemSchedule; }
        }
        public bool IsCalendar
        {
            get { return m_DpktRef is CSaGPItemCalendar; }
        }
        public object Obj
        {
            get { return m_DpktRef; }
        }

        public BACnet_Object_Type ParseObjectType
        {
            get
            {
                // Requires Properties to be non-null; the property set's name is mapped to a
                // BACnet object type.
                BACnet_Object_Type TestObjectType = XML_BACnet.ParseObjectType(Properties.Name);
                return TestObjectType;
            }
        }

        public string Kommentar
        {
            get
            {
                // Each kind returns its own comment, or its name when the comment is empty; items
                // without a wrapped object give an empty string.
                if (IsSignal)
                {
                    string str = Signal.Kommentar;
                    return (str.Length > 0)? str : Signal.Name;
                }
                else if (IsParameter)
                {
                    string str = Parameter.Kommentar;
                    return (str.Length > 0)? str : Parameter.Name;
                }
                else if (IsSchedule)
                {
                    string str = Schedule.Kommentar;
                    return (str.Length > 0)? str : Schedule.Name;
                }
                else if (IsCalendar)
                {
                    string str = Calendar.Kommentar;
                    return (str.Length > 0)? str : Calendar.Name;
                }
                else
                    return "";
            }
        }

        // eigentliche Daten
        public CSaGPItemDatenpunkt Signal  // Kapselung des Handle
        {
            get 
            {
                if(IsSignal) return (CSaGPItemDatenpunkt)m_DpktRef;
                else return null;
            }
        }
        public CSaGPItemParameter Parameter  // Kapselung des Handle
        {
            get 
            {
                if(IsParameter) return (CSaGPItemParameter)m_DpktRef;
                else return null;

            }
        }
        public CSaGPItemSchedule Schedule  // Kapselung des Handle
        {
            get 
            {
                if(IsSchedule) return (CSaGPItemSchedule)m_DpktRef;
                else return null;
            }
        }
        public CSaGPItemCalendar Calendar  // Kapselung des Handle
        {
            get 
            {
                if(IsCalendar) return (CSaGPItemCalendar)m_DpktRef;
                else return null;
            }
        }

        public uint uID // Kapselung des Handle
        {
            get
            {
                // Signal.ID is cast to uint; items without a wrapped object give 0.
                if (IsSignal) return (uint)Signal.ID;
                else if (IsParameter) return Parameter.ID;
                else if (IsSchedule) return Schedule.ID;
                else if (IsCalendar) return Calendar.ID;
                else return 0;
            }
        }

        /// <summary>
        /// Options used when MatchPattern next builds its Regex.
        /// </summary>
        public RegexOptions RegexOptions
        {
            get
            {
                return m_RegexOptions;
            }
            set
            {
                m_RegexOptions = value;
            }
        }

        public string Match
        {
            get
            {
                return m_Match;
            }
        }

        public string ArchiveTotZone
        {
            get
            {
                if (IsSignal)
                {
                    // Reads ArchDeadBand from the raw property string rather than from the cached
                    // Properties, with "1.0" when the attribute is absent; kinds other than
                    // signals and parameters give an empty string.
                    Ixririo_BACnetXmlAtt attProp = new Ixririo_BACnetXmlAtt(Signal.Properties);
                    return (attProp.Have_ArchDeadBand) ? attProp.GetBACnetProp("ArchDeadBand") : "1.0";
                }
                else if (IsParameter)
                {
                    Ixririo_BACnetXmlAtt attProp = new Ixririo_BACnetXmlAtt(Parameter.Properties);
                    return (attProp.Have_ArchDeadBand) ? attProp.GetBACnetProp("ArchDeadBand") : "1.0";
                }
                else
                    return "";
            }
        }

        /// <summary>
        /// MatchPattern
        /// </summary>
        /// <param name="strPattern"></param>
        /// <returns>true: matched, false: not matched/error</returns>
        public bool MatchPattern(string strPattern)
        {
            try
            {
                // Cleared first so that a failed or throwing match leaves no earlier result
                // behind.
                m_Match = "";
                // The regex is built anew on each call with the current m_RegexOptions and
                // searched in m_Name from index 0. For example, pattern "\d+" on name "AB12C" sets
                // m_Match to "12".
                m_Regex = new Regex(strPattern, m_RegexOptions);
                System.Text.RegularExpressions.Match m = m_Regex.Match(m_Name, 0);
                if (m != null && m.Success)
                {
                    m_Match = m.Value;
                    return (true);
                }
                return(false);
            }
            catch (System.SystemException e)
            {
                // An invalid or null pattern makes the Regex constructor throw an
                // ArgumentException, which is a SystemException. The message is shown to the user
                // and the call reports no match.
                MessageBoxSa.ShowException(e.Message, LangUtils.Translate("MsgExport6615_Eingabefehler"));
                return(false);
            }
        }
    }
}
