/*
 * Describes one output port of a function block in the same way XML_Input describes an input. The
 * constructor reads the port's XML attributes, applies defaults and normalises them, and resolves
 * a BACnet signal type from definition nodes among the same children. A copy constructor
 * duplicates a port and attaches a new update callback. Unlike the input, it holds no Kng, KlRef
 * or KlDef data. After construction only Use and AutoPar change, and a real change of Use is
 * pushed to the IBausteinUpdate callback.
 */
using System;
using System.Xml;
using System.Collections;

using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.Exception;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.BACnet;

namespace IXRIRIO.GrafPro.XmlFB
{
    /// <summary>
    /// IdentStr "O" marks an output; it implements IChangePortProperties but not
    /// IKennlinienReferenzProperties.
    /// </summary>
    [Serializable()]
    public class XML_Output : IComparable, IPortProperties, IChangePortProperties
    {
        #region const string

        /// <summary>
        /// Attribute names read by the constructor; AutoPar, AutoName and AutoDimText are read
        /// there through the XML_Input constants, which hold the same strings.
        /// </summary>
        public const string const_Nr = "Nr";
        public const string const_Bezeichnung = "Bezeichnung";
        public const string const_Required = "Required";
        public const string const_SignalTyp = "SignalTyp";
        public const string const_Group = "Group";
        public const string const_Color = "Color";
        public const string const_Use = "Use";
        public const string const_ColorBez = "ColorBezeichnung";
        public const string const_AutoPar = "AutoPar";
        public const string const_AutoName = "AutoName";
        public const string const_AutoDimText = "AutoDimText";
        public const string const_BACnet = "BACNET";
        public const string const_BACWERT = "BACWERT";
        public const string const_BACEIN_SRC = "BACEIN_SRC";
        public const string const_BACDIM_SRC = "BACDIM_SRC";
        public const string const_GPAUTODP = "GPAUTODP";
        public const string const_BACAUTODP = "BACAUTODP";

        public const string const_REV = "Rev";
        public const string const_UsePortProperty = "UsePortProperty";
        #endregion
        #region private member

        /// <summary>
        /// Stays 0 unless a positive Nr is parsed; in that case every other field keeps its initial
        /// value.
        /// </summary>
        private int m_iNr = 0;

        private string m_strBezeichnung = "";
        private string m_strGroup = "";
        private string m_strColor = "";
        private string m_strSignalTyp = "";
        /// <summary>
        /// Null unless the SignalTyp attribute is exactly TYP_BACNET and a definition node of that
        /// name is found.
        /// </summary>
        private XML_TypBacNet m_oSignalTyp = null;
        private string m_strColorBez = "";

        private bool m_bRequired = false;
        /// <summary>
        /// Extern by default and changed afterwards only through the Use setter.
        /// </summary>
        private XmlPortUse m_Use = XmlPortUse.Extern;

        private bool m_bAutoPar = false;
        private bool m_bAutoName = false;
        private bool m_bAutoDimText = false;


        protected string m_strBACnetLnkDesc = "";
        protected string m_strBACWERT = "";
        protected string m_strBACEIN_SRC = "";
        protected string m_strBACDIM_SRC = "";
        protected string m_strBACAUTODP = "";
        protected string m_strGPAUTODP = "";

        protected string m_strRev = "";
        protected string m_strUsePortProperty = "";

        /// <summary>
        /// Receives BausteinUpdate calls when Use changes; while null, no notification is sent.
        /// </summary>
        IBausteinUpdate m_IFUpdate = null;

        #endregion

        #region public

        #region Konstruktor
        public XML_Output(XmlNode cNode, IBausteinUpdate IFUpdate)
        {
            m_IFUpdate = IFUpdate;
            // Among cNode's children, the one matched by cNode's own name holds the attributes,
            // and the same list is later searched for the signal type definition.
            ArrayList list = XmlUtil.FindChildren(cNode);
            System.Xml.XmlNode xmlNode = XML_ShareFunc.GetXmlNode(cNode.Name, list);
            if (xmlNode != null)
            {
                XML_AttributList lis = new XML_AttributList(xmlNode);
                if (lis != null && lis.Count > 0)
                {
                    // Throws when the Nr value is not a valid integer, because Int32.Parse rejects
                    // it.
                    m_iNr = Int32.Parse(lis.GetValue(XML_Output.const_Nr));
                    if (m_iNr > 0)
                    {
                        m_strBezeichnung = lis.GetValue(XML_Output.const_Bezeichnung);
                        m_strGroup = lis.GetValue(XML_Output.const_Group);
                        m_strColor = lis.GetValue(XML_Output.const_Color);
                        m_strSignalTyp = lis.GetValue(XML_Output.const_SignalTyp);
                        m_strBACnetLnkDesc = lis.GetValue(XML_Output.const_BACnet);
                        string tmp;
                        // A non-blank BACWERT is kept trimmed and lowercased and makes
                        // IsPortVisible false.
                        tmp = lis.GetValue(XML_Output.const_BACWERT).Trim();
                        if (tmp.Length > 0)
                        {
                            m_strBACWERT = tmp.ToLower(); 
                        }

                        m_strBACEIN_SRC = lis.GetValue(XML_Output.const_BACEIN_SRC);
                        m_strBACDIM_SRC = lis.GetValue(XML_Output.const_BACDIM_SRC);
                        m_strBACAUTODP = lis.GetValue(XML_Output.const_BACAUTODP);
                        m_strGPAUTODP = lis.GetValue(XML_Output.const_GPAUTODP);

                        // The line name defaults to "Black" when none is given.
                        m_strColorBez = lis.GetValue(XML_Output.const_ColorBez);
                        if (m_strColorBez.Length <= 0)
                            m_strColorBez = "Black";

                        // Anything other than "intern" in any case, including an empty value,
                        // yields Extern.
                        tmp = lis.GetValue(XML_Output.const_Use).ToLower();
                        if (tmp == "extern")
                            m_Use = XmlPortUse.Extern;
                        else if (tmp == "intern")
                            m_Use = XmlPortUse.Intern;
                        else
                            m_Use = XmlPortUse.Extern;

                        // Each flag is true only for the word "yes", ignoring case.
                        tmp = lis.GetValue(XML_Input.const_AutoPar).ToLower();
                        m_bAutoPar = tmp == "yes";

                        tmp = lis.GetValue(XML_Input.const_AutoName).ToLower();
                        m_bAutoName = tmp == "yes";

                        tmp = lis.GetValue(XML_Input.const_AutoDimText).ToLower();
                        m_bAutoDimText = tmp == "yes";

                        // Only the first character decides: any value starting with "Y" or "y"
                        // marks the port as required.
                        tmp = lis.GetValue(XML_Output.const_Required).ToUpper();
                        m_bRequired = tmp.Length > 0 && tmp[0] == 'Y';

                        // ReadTypData compares the raw name with TYP_BACNET exactly and
                        // case-sensitively to decide whether a signal type exists.
                        m_oSignalTyp = XML_SignalTyp.ReadTypData(list, m_strSignalTyp, BacNetObjProperty.Ident.Signal);

                        m_strRev = lis.GetValue(XML_Output.const_REV).ToLower();
                        m_strUsePortProperty = lis.GetValue(XML_Output.const_UsePortProperty).ToLower();
                    }
                }
            }
        }
        #region override
        /// <summary>
        /// object.ToString gives the full type name, and the signal type list follows after " - "
        /// when present.
        /// </summary>
        public override string ToString()
        {
            return base.ToString() + (m_oSignalTyp != null ? " - " + m_oSignalTyp.ToString() : "");
        }
        #endregion

        /// <summary>
        /// Realisiert die flache Kopie
        /// </summary>
        /// <param name="val">Quelle</param>
        public XML_Output(XML_Output val, IBausteinUpdate IFUpdate)
        {
            // The new callback replaces the source's; the remaining plain fields are assigned one
            // by one.
            m_IFUpdate = IFUpdate;
            m_iNr = val.m_iNr;
            m_strBezeichnung = val.m_strBezeichnung;
            m_strGroup = val.m_strGroup;
            m_strColor = val.m_strColor;
            m_strSignalTyp = val.m_strSignalTyp;

            // Cloning gives the copy its own property array, though the BacNetObjProperty entries
            // inside are the same objects as in the source.
            m_oSignalTyp = val.m_oSignalTyp != null ? (XML_TypBacNet)val.m_oSignalTyp.Clone() : null;
            m_strColorBez = val.m_strColorBez;

            m_bAutoPar = val.m_bAutoPar;
            m_bAutoName = val.m_bAutoName;
            m_bAutoDimText = val.m_bAutoDimText;

            m_bRequired = val.m_bRequired;
            m_Use = val.m_Use;
            m_strBACnetLnkDesc = val.m_strBACnetLnkDesc;

            m_strBACWERT = val.m_strBACWERT;
            m_strBACEIN_SRC = val.m_strBACEIN_SRC;
            m_strBACDIM_SRC = val.m_strBACDIM_SRC;
            m_strBACAUTODP = val.m_strBACAUTODP;
            m_strGPAUTODP = val.m_strGPAUTODP;
            m_strRev = val.m_strRev;
            m_strUsePortProperty = val.m_strUsePortProperty;
        }
        #endregion
        #region IComparable interface
        /// <summary>
        /// Compares by Nr with any IPortProperties, so outputs and inputs can be ordered together;
        /// other objects are reported through Func.CHECK and then treated as equal.
        /// </summary>
        public int CompareTo(object obj)
        {
            IPortProperties ip = obj as IPortProperties;
            if (null != ip)
                return Nr.CompareTo(ip.Nr);
            else
                Func.CHECK(true, 0xFFFF, "object is not a IPortProperties", System.Reflection.MethodBase.GetCurrentMethod());
            return 0;
        }
        #endregion
        #region old Access Funktions
        /// <summary>
        /// Liefert den Kommentar aus der 1. Komponente des 1. RefValue
        /// </summary>
        /// <returns>der Kommentar</returns>
        public string GetBezeichnung()
        {
            // Takes DefaultKommentar from the first BACnet property of the signal type; it returns
            // "" when there is no type, no property or only whitespace, and otherwise the trimmed,
            // translated text.
            XML_TypBacNet typ = this.SignalTyp;
            if (typ != null)
            {
                if (typ.NumProperties > 0)
                {
                    BacNetObjProperty prop = typ.GetBacNetObjProperties(0);
                    if (prop != null)
                    {
                        Ixririo_BACnetXmlAtt att = new Ixririo_BACnetXmlAtt(prop.Eigenschaften);
                        string strKommentar = att.GetBACnetProp("DefaultKommentar");
                        strKommentar = strKommentar.Trim();
                        if (strKommentar.Length > 0)
                            return LangUtils.TranslateCond(strKommentar);
                    }
                }
            }
            return "";
        }
        #endregion
        #endregion
        #region public properties
        public string IdentStr
        {
            get { return "O"; }
        }

        public int Nr
        {
            get { return m_iNr; }
        }

        public string Bezeichnung
        {
            // Translated through LangUtils.TranslateCond on each read, while the field keeps the
            // raw text.
            get { return LangUtils.TranslateCond(m_strBezeichnung); }
        }

        public string Group
        {
            get { return m_strGroup; }
        }

        /// <summary>
        /// Farbe der Signalleitung
        /// </summary>
        public string NameColor
        {
            get { return m_strColor; }
        }

        public string SignalTypName
        {
            get { return m_strSignalTyp; }
        }

        /// <summary>
        /// SignalTyp and SignalTypProperties hand out the same object under two types.
        /// </summary>
        public XML_TypBacNet SignalTyp
        {
            get { return m_oSignalTyp; }
        }

        public ISignalTypProperties SignalTypProperties
        {
            get { return m_oSignalTyp; }
        }

        public bool Required
        {
            get { return m_bRequired; }
        }

        /// <summary>
        /// Liefert die Information ueber den BACNet-Eintrag
        /// fuer den Gesrichtspunkt (Product Categorie) Benutzeroberflaeche
        /// </summary>
        public string BACnetLnkDesc
        {
            get { return m_strBACnetLnkDesc; }
        }

        public string BACWERT
        {
            get { return m_strBACWERT; }
        }
        public string BACEIN_SRC
        {
            get { return m_strBACEIN_SRC; }
        }
        public string BACDIM_SRC
        {
            get { return m_strBACDIM_SRC; }
        }

        public string BACAUTODP
        {
            get { return m_strBACAUTODP; }
        }

        public string GPAUTODP
        {
            get { return m_strGPAUTODP; }
        }

        public bool IsPortVisible
        {
            get
            {
                // True only if BACWERT, BACAUTODP and GPAUTODP are all empty after trimming; for
                // instance a GPAUTODP of " x " hides the port.
                bool mitWert = BACWERT.Trim().Length > 0;
                bool mitBACAUTODP = BACAUTODP.Trim().Length > 0;
                bool mitGPAUTODP = GPAUTODP.Trim().Length > 0;

                return !mitWert && !mitBACAUTODP && !mitGPAUTODP;
            }
        }

        /// <summary>
        /// Bezeichnung der Signalleitung
        /// </summary>
        public string ColorBezeichnung
        {
            get { return m_strColorBez; }
        }

        public bool AutoPar
        {
            get { return m_bAutoPar; }
        }

        public bool AutoName
        {
            get { return m_bAutoName; }
        }

        public bool AutoDimText
        {
            get { return m_bAutoDimText; }
        }

        public string Rev
        {
            get { return m_strRev; }
        }

        public string UsePortProperty
        {
            get { return m_strUsePortProperty; }
        }
        #endregion

        public XmlPortUse Use
        {
            get { return m_Use; }
            set
            {
                // Only an actual change of value is stored and reported to m_IFUpdate.
                if (m_Use != value)
                {
                    m_Use = value;
                    if(null != m_IFUpdate)
                        m_IFUpdate.BausteinUpdate(this);
                }
            }
        }

        public void SetNewProperties(XmlPortUse valUse, bool bAutoPar)
        {
            // AutoPar is assigned first so that an update triggered by the Use change observes it;
            // when Use stays the same, nothing is reported.
            m_bAutoPar = bAutoPar;
            Use = valUse;
        }
    }
}
