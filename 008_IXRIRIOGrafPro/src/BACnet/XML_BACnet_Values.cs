using System.Collections.Generic;
using System.Linq;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;


namespace IXRIRIO.GrafPro.BACnet
{
    #region Analog Value
    public class XML_ANALOG_VALUE : XML_BACnet
    {
        /// <summary>
        /// Const for Unit of BACnet Value.
        /// </summary>
        public const string const_Units = "Units";

        /// <summary>
        /// Const for Min Press Value of BACnet Value.
        /// </summary>
        public const string const_Min_Pres_Value = "Min_Pres_Value";

        /// <summary>
        /// Const for Max Press Value of BACnet Value.
        /// </summary>
        public const string const_Max_Pres_Value = "Max_Pres_Value";

        /// <summary>
        /// Const for Low Limit of BACnet Value.
        /// </summary>
        public const string const_Low_Limit = "Low_Limit";

        /// <summary>
        /// Const for High Lmit of BACnet Value.
        /// </summary>
        public const string const_High_Limit = "High_Limit";

        /// <summary>
        /// Const for Limit Enable of BACnet Value.
        /// </summary>
        public const string const_Limit_Enable = "Limit_Enable";

        public const string const_ArchDeadBand = "ArchDeadBand";
    }
    #endregion

    #region Binary Value
    public class XML_BINARY_VALUE : XML_BACnet
    {
        /// <summary>
        /// Const for number of states of BACnet Binary Value.
        /// </summary>
        public const string const_States = "states";

        /// <summary>
        /// Const for Inactive Text of BACnet Value.
        /// </summary>
        public const string const_Inactive_Text = "Inactive_Text";

        /// <summary>
        /// Const for Active Text of BACnet Value.
        /// </summary>
        public const string const_Active_Text = "Active_Text";

        public const string const_Text0 = "txt0";
        public const string const_Text1 = "txt1";

        /// <summary>
        /// Const for Alarm Value of a BACnet Value.
        /// </summary>
        public const string const_Alarm_Value = "Alarm_Value";

        /// <summary>
        /// Const for Alarm Value Enable of a BACnet Value.
        /// </summary>
        public const string const_Alarm_Value_Enable = "Alarm_Value_Enable";

    }
    #endregion

    #region Multistate Value
    public class XML_MULTISTATE_VALUE : XML_BACnet
    {
        /// <summary>
        /// Const for the State_Text of BACnet Value.
        /// </summary>
        public const string const_State_Text = "State_Text";

        /// <summary>
        /// Const for Number of States of a BACnet Value.
        /// </summary>
        public const string const_Number_Of_States = "Number_Of_States";

        public const string const_Number_Of_StatesNew = "states";

        public const string const_MaxStates = "max_states";
    }
    #endregion

    #region Variables used by the SAM-Software
    /// <summary>
    /// Class holding all necessary properties of a IXRIRIO Datapoint.
    /// </summary>
    public class XML_IXRIRIO_DP_PROPERTY
    {
        /// <summary>
        /// Const for start value of a IXRIRIO Datapoint.
        /// </summary>
        public const string const_IniValue = "IniValue";

        /// <summary>
        /// Const for export flag of a IXRIRIO Datapoint.
        /// </summary>
        public const string const_Export = "Export";

        /// <summary>
        /// Const to archive the values of this datapoint.
        /// </summary>
        public const string const_Arch = "Arch";

        /// <summary>
        /// Const for the time of archive
        /// </summary>
        public const string const_TimeArch = "ArchTimeCycle";

        /// <summary>
        /// Const for the pool, ie where the dp shall be assigned in OPCMgr
        /// </summary>
        public const string const_Pool = "Pool";

        /// <summary>
        /// Const for the import of glt, dp-funct.
        /// </summary>
        public const string const_ArchGLT = "ArchGLT";

        /// <summary>
        /// Const for Modbus, if a dp is Modbus-Slave.
        /// </summary>
        public const string const_ModbusSlave = "ModbusSlave";

        /// <summary>
        /// Const for Modbus-Registeraddress.
        /// </summary>
        public const string const_ModbusReg = "ModbusReg";

        /// <summary>
        /// Const for Modbus register scaling.
        /// </summary>
        public const string const_ModbusSkal = "ModbusSkal";

        /// <summary>
        /// Const for the use of modbus function codes 5.
        /// </summary>
        public const string const_ModbusErw = "ModbusErw";

        /// <summary>
        /// Const for the use of modbus function codes 15.
        /// </summary>
        public const string const_ModbusUseRegCL = "ModbusUseRegCL";

        /// <summary>
        /// Const for the last coil register function code 5 / 15.
        /// </summary>
        public const string const_ModbusLastCLReg = "ModbusLastCLReg";

        /// <summary>
        /// Const for the last holding register function code 6 / 16.
        /// </summary>
        public const string const_ModbusLastHRReg = "ModbusLastHRReg";

        /// <summary>
        /// Cosnt for Modbus, if a dp is Modbus-Slave.
        /// </summary>
        public const string const_ModbusSlaveKat = "ModbusSlaveKat";

        // Benutzerrolle
        public const string const_SecurityRole = "Benutzerrolle";

        public const string const_ScrollSchritt = "ScrollSchritt";


        // holding all necessary values for a modbus scaling
        public const string const_ModbusSkalListe = "0.001, 0.01, 0.1, 1, 10, 100, 1000";
        public const string const_ModbusSkalDefault = "1";

        public const string const_ModbusUnsignedMin = "0";
        public const string const_ModbusUnsignedMax = "65535";

        public const string const_ModbusSignedMin = "-32768";
        public const string const_ModbusSignedMax = "32767";
    }
    #endregion

    #region IXRIRIO Visudata Properties
    /// <summary>
    /// Class holding all necessary properties of a IXRIRIO Visu Data.
    /// </summary>
    public class XML_IXRIRIO_VISUDATA_PROPERTY
    {
        // visu
        // tags in GPX
        public const string const_IdGrafik = "IdGrafik";
    }
    #endregion

    /// <summary>
    /// ###################################################################################
    ///         Klasse zur schnellen Erstellung von Listen für PLGrid
    ///         ermöglicht die Darstellung von Strings
    /// ###################################################################################
    /// </summary>
    public class BACnetAttList
    {
        #region "protected attributes"
        /// <summary>
        /// Kept in step with m_list.Count by every writer below; GetAt and SetAt check bounds
        /// against this value.
        /// </summary>
        private uint m_uiSize = 0;
        private List<string> m_list = new List<string>();
        #endregion "protected attributes"

        #region "ctors/ dtor"
        public BACnetAttList()
        {
        }

        /// <summary>
        /// Parses a comma-separated list in which double quotes group text containing commas.
        /// </summary>
        public BACnetAttList(string strlistOld)
        {
            Ixririo_BACnetXmlAtt.SplitASCIILine(m_list, strlistOld, ',', '"');
            m_uiSize = (uint)m_list.Count;
        }
        #endregion "ctors/ dtor"
        #region "public accessors"
        /// <summary>
        /// Setting this truncates the list or pads it with empty strings, keeping existing entries
        /// by index.
        /// </summary>
        public uint Size //public get / set function
        {
            get
            {
                return m_uiSize;
            }
            set
            {
                var newList= new List<string>((int)value);
                for (int i=0; i < value; i++)
                {
                    if (i < m_uiSize)
                        newList.Insert(i,m_list[i]);
                    else
                        newList.Insert(i, "");
                }
                m_uiSize = value;
                m_list = newList;
            }
        }

        /// <summary>
        /// Like Size, but new slots are filled from defaultAttPara's "txt&lt;i&gt;" property first,
        /// then from the first Ersatztexte entry for i, and finally from the index itself (for
        /// example, slot 3 becomes "3").
        /// </summary>
        public void ConvertListToNewSize(uint uiSize,Ixririo_BACnetXmlAtt defaultAttPara )
        {
            var newList= new List<string>((int)uiSize);

            var key = "txt";
            for (int i = 0; i < uiSize; i++)
            {
                if (i < m_uiSize)
                {
                    newList.Insert(i, m_list[i]);
                }
                else
                    {
                        string strNew = "";
                        if (defaultAttPara != null)
                        {
                        strNew = defaultAttPara.GetBACnetProp(key+i.ToString());
                        }
                        // GetBACnetProp is expected to return a non-null string here; strNew is
                        // read without a null check.
                        if (!(strNew.Length > 0))
                        {
                            var aList = Globals.Ersatztexte(i) as List<string>;
                            if (aList != null && aList.Count>0)
                                strNew = aList[0];
                            else
                                strNew = i.ToString();
                        }
                    newList.Insert(i, strNew);
                    }
            }
            m_uiSize = uiSize;
            m_list = newList;
        }
        
        /// <summary>
        /// Out of range yields false, and strValue is set to empty.
        /// </summary>
        public bool GetAt(out string strValue,uint uiIdx)
        {
            strValue = "";
            if (uiIdx < m_uiSize)
            {
                strValue = m_list[(int)uiIdx];
                return true;
            }
            else
                return false;
        }
        public bool SetAt(uint uiIdx, string strValue)
        {
            if (uiIdx < m_uiSize)
            {
                m_list[(int)uiIdx] = strValue;
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// The i argument is passed straight to the translator; an explicit LangUtilsDyn instance
        /// takes precedence over the static translator.
        /// </summary>
        public List<string> TranslateListOfStates(int i,LangUtilsDyn inst=null)
        {
            if(inst!=null)
                return inst.Translate(m_list, i);
            return LangUtils.Translate(m_list,i);
        }
        #endregion "public accessors"
        #region "public assignment operator overloaded"

        //request an element from list
        //[] = operator
        public string this[uint uiIdx] //indexer named this
        {
            // Out-of-range reads return an empty string instead of throwing.
            get
            {
                if (uiIdx < m_list.Count)
                    return m_list[(int)uiIdx];
                else
                    return "";
            }
        }
        #endregion "public assignment operator overloaded"
        #region "convert to text list, or dictionary"
        public List<string> ToStringList()
        {
            var retList= new List<string>();

            for(uint i=0; i<Size;i++)
            {
                retList.Add(this[i]);
            }

            return retList;
        }
        /// <summary>
        /// Keys are positions 0 to Size-1.
        /// </summary>
        public Dictionary<int, string> ToDictionary()
        {
            var retList= new Dictionary<int, string>();

            for(uint i=0; i<Size;i++)
            {
                retList.Add((int)i, this[i]);
            }

            return retList;
        }
        #endregion "convert to text list, or dictionary"
    }// END OF BACnetAttList
}// END OF NAMESPACE IXRIRIO.GrafPro.BACnet
