/*
 * Fills an XML property string with default items for a new data point. Each string method parses
 * the input with Ixririo_BACnetXmlAtt, applies the shared defaults, adds its type's own defaults
 * and returns BuildPropertyString, so the result has no CR LF line breaks. The shared defaults are
 * layered: DefaultAll sets Export, DefaultSig adds archive settings for signals, and DefaultPara
 * adds nothing beyond DefaultAll. Most defaults are written only when their item is missing, so
 * values already present are kept.
 */
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.E33_Utils;

namespace IXRIRIO.GrafPro.BACnet
{
    public class XML_BACnet_Init_Typ
    {
        #region AllSig&Para
        /// <summary>
        /// Changes and returns the same instance, so callers may ignore or reassign the result;
        /// Export defaults to "0".
        /// </summary>
        public static Ixririo_BACnetXmlAtt DefaultAll(Ixririo_BACnetXmlAtt oBAC)
        {
            if(!oBAC.Have_Export)
                oBAC.SetBACnetProp("0", "Export");
            return oBAC;
        }
        #endregion

        #region Signale
        /// <summary>
        /// DefaultAll runs first; signals then get archiving off ("0") and an archive cycle of 10
        /// when those items are missing.
        /// </summary>
        public static Ixririo_BACnetXmlAtt DefaultSig(Ixririo_BACnetXmlAtt oBAC)
        {
            oBAC = DefaultAll(oBAC);
            if (!oBAC.Have_Arch)
                oBAC.SetBACnetProp("0", "Arch");
            if (!oBAC.Have_ArchTimeCycle)
                oBAC.SetBACnetProp("10", "ArchTimeCycle");

            return oBAC;
        }
        public static string DefaultSigAna(string strEigenschaften)
        {
            Ixririo_BACnetXmlAtt oBAC = new Ixririo_BACnetXmlAtt(strEigenschaften);
            oBAC = DefaultSig(oBAC);

                // Analog signals: Units gets the $dim_no-units placeholder, which FormatValue
                // recognises and shows without a unit. The value range defaults to -99999.9 to
                // 99999.9, the limits to 0 with limit checking off, and the archive deadband to
                // 1.0.
                if (!oBAC.Have_Units)
                    oBAC.SetBACnetProp("$dim_no-units", "Units");
                if (!oBAC.Have_IniValue)
                    oBAC.SetBACnetProp("0", "IniValue");
                if (!oBAC.Have_Min_Pres_Value)
                    oBAC.SetBACnetProp("-99999.9", "Min_Pres_Value");
                if (!oBAC.Have_Max_Pres_Value)
                    oBAC.SetBACnetProp("99999.9", "Max_Pres_Value");

                if (!oBAC.Have_Limit_Enable)
                    oBAC.SetBACnetProp("0", "Limit_Enable");
                if (!oBAC.Have_Low_Limit)
                    oBAC.SetBACnetProp("0", "Low_Limit");
                if (!oBAC.Have_High_Limit)
                    oBAC.SetBACnetProp("0", "High_Limit");
                if (!oBAC.Have_ArchGLT)
                    oBAC.SetBACnetProp("0", "ArchGLT");
                if (!oBAC.Have_ArchDeadBand)
                    oBAC.SetBACnetProp("1.0", "ArchDeadBand");

            return oBAC.BuildPropertyString();
        }

        public static string DefaultSigBin(string strEigenschaften)
        {
            Ixririo_BACnetXmlAtt oBAC = new Ixririo_BACnetXmlAtt(strEigenschaften);
            oBAC = DefaultSig(oBAC);

                if (!oBAC.Have_txt0)
                    oBAC.SetBACnetProp("0", "Inactive_Text");
                if (!oBAC.Have_txt1)
                    oBAC.SetBACnetProp("1", "Active_Text");
                if (!oBAC.Have_IniValue)
                    oBAC.SetBACnetProp("0", "IniValue");
                // Alarm checking starts off, with an alarm value of 1 already set.
                if (!oBAC.Have_Alarm_Value_Enable)
                    oBAC.SetBACnetProp("0", "Alarm_Value_Enable");
                if (!oBAC.Have_Alarm_Value)
                    oBAC.SetBACnetProp("1", "Alarm_Value");
                if (!oBAC.Have_ArchGLT)
                    oBAC.SetBACnetProp("0", "ArchGLT");

            return oBAC.BuildPropertyString();
        }

        public static string DefaultSigMultiState(string strEigenschaften)
        {
            Ixririo_BACnetXmlAtt oBAC = new Ixririo_BACnetXmlAtt(strEigenschaften);
            oBAC = DefaultSig(oBAC);

                // A multistate signal starts with two states when no count exists;
                // GetBACnetPropMultiStateTxtList reads this count.
                if (!oBAC.Have_M_States)
                    oBAC.SetBACnetProp("2", "states");
                if (!oBAC.Have_txt0)
                    oBAC.SetBACnetProp("0", "Inactive_Text");
                if (!oBAC.Have_txt1)
                    oBAC.SetBACnetProp("1", "Active_Text");
                if (!oBAC.Have_IniValue)
                    oBAC.SetBACnetProp("0", "IniValue");

            return oBAC.BuildPropertyString();
        }
        
        public static string DefaultSigDigital(string strEigenschaften)
        {
            Ixririo_BACnetXmlAtt oBAC = new Ixririo_BACnetXmlAtt(strEigenschaften);
            oBAC = DefaultSig(oBAC);

            // Digital signals need only the start value beyond the shared signal defaults.
            if (!oBAC.Have_IniValue)
                oBAC.SetBACnetProp("0", "IniValue");
            return oBAC.BuildPropertyString();
        }

        public static string DefaultSigRefBinaryT(string strEigenschaften)
        {
            // Empty or whitespace-only input is replaced by an empty IXRIRIO_REF_BINARY_T element
            // before parsing. Null input throws here.
            if (!(strEigenschaften.Trim().Length>0))
                strEigenschaften = "<IXRIRIO_REF_BINARY_T />";
            Ixririo_BACnetXmlAtt oBAC = new Ixririo_BACnetXmlAtt(strEigenschaften);
            oBAC = DefaultSig(oBAC);

            if (!oBAC.Have_IniValue)
                oBAC.SetBACnetProp("0", "IniValue");
            return oBAC.BuildPropertyString();
        }
        #endregion

        #region Parameter
        /// <summary>
        /// Parameters get no Arch or ArchTimeCycle; analog ones add ArchGLT 0 and ArchDeadBand 1.0,
        /// binary ones only ArchGLT.
        /// </summary>
        public static string DefaultParaAna(string strEigenschaften)
        {
            Ixririo_BACnetXmlAtt oBAC = new Ixririo_BACnetXmlAtt(strEigenschaften);
            oBAC = DefaultPara(oBAC);

                if (!oBAC.Have_ArchGLT)
                    oBAC.SetBACnetProp("0", "ArchGLT");
                if (!oBAC.Have_ArchDeadBand)
                    oBAC.SetBACnetProp("1.0", "ArchDeadBand");
 
            return oBAC.BuildPropertyString();
        }

        public static string DefaultParaBin(string strEigenschaften)
        {
            Ixririo_BACnetXmlAtt oBAC = new Ixririo_BACnetXmlAtt(strEigenschaften);
            oBAC = DefaultPara(oBAC);

                if (!oBAC.Have_ArchGLT)
                    oBAC.SetBACnetProp("0", "ArchGLT");

            return oBAC.BuildPropertyString();
        }

        /// <summary>
        /// Parameters share only the Export default, so this just calls DefaultAll.
        /// </summary>
        public static Ixririo_BACnetXmlAtt DefaultPara(Ixririo_BACnetXmlAtt oBAC)
        {
            oBAC = DefaultAll(oBAC);
            return oBAC;
        }
        
        public static string DefaultParaDigital(string strEigenschaften)
        {
            Ixririo_BACnetXmlAtt oBAC = new Ixririo_BACnetXmlAtt(strEigenschaften);
            oBAC = DefaultPara(oBAC);
            // Digital and multistate parameters get nothing beyond Export.
            return oBAC.BuildPropertyString();
        }

        public static string DefaultParaMultiState(string strEigenschaften)
        {
            Ixririo_BACnetXmlAtt oBAC = new Ixririo_BACnetXmlAtt(strEigenschaften);
            oBAC = DefaultPara(oBAC);
            return oBAC.BuildPropertyString();
        }
        
        /// <summary>
        /// List parameters of every kind get only the Export default.
        /// </summary>
        public static string DefaultListenParaAna(string strEigenschaften)
        {
            Ixririo_BACnetXmlAtt oBAC = new Ixririo_BACnetXmlAtt(strEigenschaften);
            oBAC = DefaultPara(oBAC);
            return oBAC.BuildPropertyString();
        }

        public static string DefaultListenParaBin(string strEigenschaften)
        {
            Ixririo_BACnetXmlAtt oBAC = new Ixririo_BACnetXmlAtt(strEigenschaften);
            oBAC = DefaultPara(oBAC);
            return oBAC.BuildPropertyString();
        }
        
        public static string DefaultListenParaDigital(string strEigenschaften)
        {
            Ixririo_BACnetXmlAtt oBAC = new Ixririo_BACnetXmlAtt(strEigenschaften);
            oBAC = DefaultPara(oBAC);
            return oBAC.BuildPropertyString();
        }

        public static string DefaultListenParaMultiState(string strEigenschaften)
        {
            Ixririo_BACnetXmlAtt oBAC = new Ixririo_BACnetXmlAtt(strEigenschaften);
            oBAC = DefaultPara(oBAC);
            return oBAC.BuildPropertyString();
        }
        #endregion
    }
}// END OF NAMESPACE IXRIRIO.GrafPro.BACnet
