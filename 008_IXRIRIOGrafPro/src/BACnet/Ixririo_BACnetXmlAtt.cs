/*
 * Wraps the XML property string of a BACnet-style object as an SaProperty and gives named read and
 * write access to its items. The constructor parses the string once and indexes the items by name
 * in a Hashtable. Item reads, writes and deletes then work on that index and on the SaProperty
 * item list together, and BuildPropertyString writes the changed set back as one string. On top of
 * this sit typed accessors for the known item names, the multistate text list, the merging of two
 * sets of the same type and the display formatting of raw values by object type.
 */
using System;
using System.Collections;
using System.Collections.Generic;


using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;

using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.XmlFB;

namespace IXRIRIO.GrafPro.BACnet
{
    /// <summary>
    /// Klasse zur Ergänzung von <see cref="SaPropertyItem"/> um 
    /// BACnet Eigenschaften
    /// </summary>
    public class Ixririo_BACnetXmlAtt
    {
        // Konstanten
        public const string STR_LISTE   = "<Liste>";
        public const string STR_UNDEF   = "....";   


        /// <summary>
        /// Unterteilt die angegebene Zeile anhand <paramref name="cTrenner"/> in Parameter.
        /// <para>Text, welcher mit <paramref name="cIdentText"/> eingefasst ist, 
        /// wird als Text behandelt und der Trenner innerhalb dieses Textes wird ignoriert.</para>
        /// <para>Steht in einem mit <paramref name="cIdentText"/> eingefassten Text das 
        /// Zeichen <paramref name="cIdentText"/>, dann muss es verdoppelt werden.</para>
        /// </summary>
        /// <param name="listResult">Liste in der die Einzelteile aufgenommen werden</param>
        /// <param name="strLine">Zeile, die aufgedröselt werden soll</param>
        /// <param name="cTrenner">Einzelteiletrenner</param>
        /// <param name="cIdentText">Trenner der Texteingrenzung</param>
        public static void SplitASCIILine(List<string> listResult, string strLine, 
            char cTrenner, char cIdentText)
        {
            // Sicherheitshalber alte Liste löschen
            listResult.Clear();

            // An empty line leaves the cleared list empty. A trailing empty segment is never
            // added, so "a," gives only a, while "a,,b" gives a, an empty string and b.
            if (strLine.Length > 0)
            {
                // aktuell zu bauendes Segment
                string strActSeg = "";
                // markiert ob vorherige Zeichen <space> waren
                bool blSpaceBefor = false;
                // markiert ob vorherige Parameter verdoppelt wurden
                bool bText = false;
                // Auslese loop
                for (int i = 0; i < strLine.Length; i++)
                {
                    // Example with ',' and '"': a,"b,c",d gives a | b,c | d. A single text
                    // identifier only toggles text mode, while a doubled identifier inside text
                    // adds one identifier character.
                    char c = strLine[i];


                    // Spaces am Anfang ignorieren
                    if ((bText == false) && (c == ' '))
                    {
                        // Outside text, spaces are dropped wherever they stand when the separator
                        // is not a space, so a b,c gives ab and c; inside text they are kept.
                        if (cTrenner != ' ')
                        {
                            continue;
                        }
                        else if ((cTrenner == ' ') && (blSpaceBefor == true))
                        {
                            // With a space separator only the first space of a run is kept, so
                            // several spaces in a row split just once; blSpaceBefor is not updated
                            // on this skip and stays true through the run. A leading space
                            // therefore adds an empty first segment.
                            continue;
                        }
                    }

                    // Spaces werden markiert
                    blSpaceBefor = (c == ' ');
                    


                    // Segment abschließen
                    if ((bText == false) && (c == cTrenner))
                    {
                        // Segment abspeichern
                        listResult.Add(strActSeg);
                        // Segment leeren
                        strActSeg = "";
                    }
                    // Text-Kennung
                    else if (c == cIdentText)
                    {
                        // Only inside text does a doubled identifier count as one literal
                        // character; outside text each identifier just toggles the mode, so two of
                        // them there add nothing.
                        if (bText && (i + 1 < strLine.Length) && (strLine[i + 1] == cIdentText))
                        {
                            // verdoppelte Text-Kennung als Zeichen übernehmen
                            strActSeg += c;
                            // Skips the second identifier of the pair so that it does not toggle
                            // text mode.
                            i++;
                        }
                        else
                        {
                            // Text-Modus wechseln
                            bText = !bText;
                        }
                    }
                    else
                    {   // alle anderen Zeichen analysieren

                        // akuelles Zeichen anhängen
                        strActSeg += c;
                    }
                }

                // evtl. offenes Segment abschließen
                if (strActSeg.Length > 0) listResult.Add(strActSeg);
            }
        }// public static void SplitASCIILine(...

        #region privateSachen

        /// <summary>
        /// Index from item name to SaPropertyItem over the items of m_oProp. Both hold the same
        /// item objects, so a change made through the index shows up in BuildPropertyString. A
        /// missing name gives null from the indexer, not an exception.
        /// </summary>
        private Hashtable m_tabItem = new Hashtable();
        /// <summary>
        /// The parsed property set; its item list and its name are what BuildPropertyString and
        /// Name read.
        /// </summary>
        private E33_Utils.SaProperty m_oProp = null;
        #endregion // privateSachen

        #region Konstruktor/Destruktor
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="strXMLAtt">zu analysierender XML-Eigenschaftsstring</param>
        public Ixririo_BACnetXmlAtt(string strXMLAtt)
        {
                // The whole string is parsed here once; later reads never look at the original
                // string again.
                m_oProp = new SaProperty(strXMLAtt);
            foreach (SaPropertyItem item in m_oProp.Items)
            {
                // When a name occurs more than once, only its first item is indexed. The later
                // ones stay in the item list and are written out again, but cannot be read or set
                // by name.
                if (!m_tabItem.ContainsKey(item.Bezeichnung)) 
                    m_tabItem.Add(item.Bezeichnung, item);
            }
        }
        #endregion // Konstruktor/Destruktor


        #region Overrides

        /// <summary>
        /// Ausgabe des Eigenschaftsstrings als Text
        /// </summary>
        public override string ToString()
        {
            // An empty property string falls back to the default object text.
            string strDecription = BuildPropertyString();
            if (strDecription.Length > 0) return strDecription;

            return base.ToString();
        }
        #endregion // Overrides

        #region Converter




        public string BuildPropertyString()
        {
            // Only CR LF pairs are removed, so the result fits on one line; a lone LF would stay.
            string strProps = m_oProp.ToXmlString();
            // Zeilenumbrüche wieder rausnehmen
            return strProps.Replace("\r\n", "");
        }
        #endregion // Converter

        #region Allg. Objekteigenschaften

        public List<SaPropertyItem> EnumBACnetProp()
        {
            // The order follows the Hashtable, not the item order of the XML, and a duplicated
            // name appears only once, with its first item.
            List<SaPropertyItem> tbl = new List<SaPropertyItem>();

            IDictionaryEnumerator enumerat = m_tabItem.GetEnumerator();
            while (enumerat.MoveNext())
            {
                SaPropertyItem item = enumerat.Value as SaPropertyItem;
                if (item != null) tbl.Add(item);
            }

            return tbl;
        }
        /// <summary>
        /// Überprüft ob die BACnet Eigenschaft im Object verfügbar ist
        /// </summary>
        public bool IsBACnetPropAvailable(string strName)
        {
            // Tests presence only: an item with an empty value still counts as available.
            SaPropertyItem item = m_tabItem[strName] as SaPropertyItem;
            return (item != null);
        }
        /// <summary>
        /// Liest eine Objekteigenschaft, wie z.B. "Low_Limit" oder "ScrollSchritt" aus.
        /// </summary>
        /// <param name="strValue">Ausgelesene Eigenscahft als String</param>
        /// <param name="strName">Name aus dem Object_Ref String, ohne "="-Zeichen</param>
        /// <returns>true: eigenschaft vorhanden</returns>
        public bool GetBACnetProp(out string strValue, string strName)
        {
            // strValue is set even on failure, so callers get an empty string rather than null for
            // a missing item.
            strValue = "";

            SaPropertyItem item = m_tabItem[strName] as SaPropertyItem;
            if(item != null)
            {
                strValue = item.Wert;
                return true;
            }
            return false;
        }

        public string GetBACnetProp(string strName)
        {
            string strValue;

            // An empty result cannot tell a missing item from one whose value is empty; the out
            // overload or IsBACnetPropAvailable can.
            if (GetBACnetProp(out strValue, strName)) return strValue;
            return "";
        }
        /// <summary>
        /// Schreibt eine Objekteigenschaft, wie z.B. "Low_Limit" in das angegebene Object_Ref String.
        /// Works with .Items
        /// </summary>
        /// <param name="strValue">Einzutragender Wert</param>
        /// <param name="strName">Name aus dem Object_Ref String, ohne "="-Zeichen</param>
        /// <returns>
        /// true: eigenschaft konnte eingearabeitet werden (bei fehlender Eigenschaft wird diese ggf. angeligt)
        /// </returns>
        public bool SetBACnetProp(string strValue, string strName)
        {
            // An existing item is changed in place, which also changes the SaProperty list, since
            // both hold the same object.
            SaPropertyItem item = m_tabItem[strName] as SaPropertyItem;
            // Item vorhanden
            if (item != null)
            {
                item.Wert = strValue;
                return true;
            }

            // Item nicht vorhanden -> erzeugen und anhängen
            item = new SaPropertyItem(strName, strValue);
            // A new item goes into the SaProperty list, so it is written out, and into the index,
            // so later calls find it; the method therefore returns true in every case.
            m_oProp.Items.Add(item);
            m_tabItem.Add(strName, item);
            return true;
        }
        /// <summary>
        /// Die BACnet Eigenschaft wird aus dem XML-String gelöscht
        /// </summary>
        public bool DeleteBACnetProp(string strName)
        {
            // The item is removed from the SaProperty list first. The return value comes only from
            // the index and is false when the name was not indexed, which
            // SetBACnetPropMultiStateTxtList uses to stop deleting.
            m_oProp.RemoveItem(strName);
            SaPropertyItem item = m_tabItem[strName] as SaPropertyItem;
            if (item != null)
            {
                m_tabItem.Remove(strName);
                return true;
            }
            return false;
        }



        /// <summary>
        /// Liefert den Namen der BACnet Eigenschaften, z.B. "ANALOG_VALUE"
        /// </summary>
        public string Name
        {
            get
            {
                // The element name of the parsed XML, such as ANALOG_VALUE; FormatValue,
                // FormatValueEx, the color lookup and CombineAttributes all switch on it.
                return m_oProp.Name;
            }
        }


        public BACnet_Object_Type GetBACnetTyp()
        {
            // ParseObjectType accepts the type name or its number code, trimmed, and gives NONE
            // for anything else.
            return XML_BACnet.ParseObjectType(Name);
        }
        #endregion // Allg. Objekteigenschaften

        #region kombinieren von Eigenschaftslisten
        /// <summary>
        /// Returns -1 when the two sets have different names; otherwise it returns the number of
        /// items that were added to or changed in att.
        /// </summary>
        static public int CombineAttributes(Ixririo_BACnetXmlAtt att, Ixririo_BACnetXmlAtt attToCombine)
        {
            int iCombineCount = 0;
            // haben die beiden Eigenschaftslisten gleiche Typen
            if (att.Name.CompareTo(attToCombine.Name) == 0)
            {
                foreach (SaPropertyItem xmlAtt in attToCombine.m_oProp.Items)
                { // Datenpunkt nicht mit  übertragen 
                    if (xmlAtt.Bezeichnung == "Export")
                    {
                    }
                    else
                    { 
                        // Eigenschaft nur übernehmen, wenn diese nicht in der Liste auftaucht 
                        // und die Liste auch überhaupt schon xml-Eigenschaften enthält.
                        string strValue;
                        // Items missing from att are added, and present ones are overwritten only
                        // when the value differs. Example: att has Units K; the other set has
                        // Units K, Low_Limit 5 and Export 1. Only Low_Limit is added, Export is
                        // skipped, and the result is 1.
                        if (att.GetBACnetProp(out strValue, xmlAtt.Bezeichnung))
                    {
                        // nachschauen ob Werte abweichen (nur wenn abweichend setzen, sonst
                        // die Meldungsanzahl im GPLib erhöht sich immer um eins bei dem
                        // Eintrag der gleichläuft)
                        if (strValue != xmlAtt.Wert) 
                        {
                            att.SetBACnetProp(xmlAtt.Wert, xmlAtt.Bezeichnung);
                            iCombineCount++;
                        }
                    }
                    else
                    {
                        att.SetBACnetProp(xmlAtt.Wert, xmlAtt.Bezeichnung);
                        iCombineCount++;
                    }
                    }

                }
                return iCombineCount;
            }
            return -1;
        }

        /// <summary>
        /// Liest den Namen der BACnet Eigenschaft aus dem XMl-String aus
        /// </summary>
        public static string GetAttName(string strXMLAtt)
        {
            // Parses the whole string only to read the element name.
            Ixririo_BACnetXmlAtt att = new Ixririo_BACnetXmlAtt(strXMLAtt);
           return att.Name;
        }
        #endregion // kombinieren von Eigenschaftslisten

        #region EigenschaftZugriff
        /// <summary>
        /// Each Have_ property only tests whether the item exists, and the matching property reads
        /// or writes the item of the same name; setting creates the item when it is missing.
        /// </summary>
        public bool Have_Units
        {
            get
            {
                return IsBACnetPropAvailable("Units");
            }
        }
        /// <summary>
        /// Text items are returned as stored, and as an empty string when missing.
        /// </summary>
        public string Units
        {
            get
            {
                return GetBACnetProp("Units");
            }
            set
            {
                SetBACnetProp(value, "Units");
            }
        }
        public bool Have_Min_Pres_Value
        {
            get
            {
                return IsBACnetPropAvailable("Min_Pres_Value");
            }
        }
        public double Min_Pres_Value
        {
            get
            {
                string s = GetBACnetProp("Min_Pres_Value");
                return GpConvert.ToDouble(s);
            }
            set
            {
                string s = GpConvert.ReplaceDecimalSeparator(value.ToString());
                SetBACnetProp(s, "Min_Pres_Value");
            }
        }
        public bool Have_Max_Pres_Value
        {
            get
            {
                return IsBACnetPropAvailable("Max_Pres_Value");
            }
        }
        public double Max_Pres_Value
        {
            get
            {
                string s = GetBACnetProp("Max_Pres_Value");
                return GpConvert.ToDouble(s);
            }
            set
            {
                string s = GpConvert.ReplaceDecimalSeparator(value.ToString());
                SetBACnetProp(s, "Max_Pres_Value");
            }
        }
        public bool Have_Low_Limit
        {
            get
            {
                return IsBACnetPropAvailable("Low_Limit");
            }
        }
        public double Low_Limit
        {
            get
            {
                string s = GetBACnetProp("Low_Limit");
                return GpConvert.ToDouble(s);
            }
            set
            {
                string s = GpConvert.ReplaceDecimalSeparator(value.ToString());
                SetBACnetProp(s, "Low_Limit");
            }
        }
        public bool Have_High_Limit
        {
            get
            {
                return IsBACnetPropAvailable("High_Limit");
            }
        }
        public double High_Limit
        {
            get
            {
                string s = GetBACnetProp("High_Limit");
                return GpConvert.ToDouble(s);
            }
            set
            {
                string s = GpConvert.ReplaceDecimalSeparator(value.ToString());
                SetBACnetProp(s, "High_Limit");
            }
        }
        public bool Have_Limit_Enable
        {
            get
            {
                return IsBACnetPropAvailable("Limit_Enable");
            }
        }
        /// <summary>
        /// Flags are stored as "1" or "0" and read back through GpConvert.ToBool.
        /// </summary>
        public bool Limit_Enable
        {
            get
            {
                string s = GetBACnetProp("Limit_Enable");
                return GpConvert.ToBool(s);
            }
            set
            {
                string s = value == true ? "1" : "0";
                SetBACnetProp(s, "Limit_Enable");
            }
        }
        public bool Have_ArchDeadBand
        {
            get
            {
                return IsBACnetPropAvailable("ArchDeadBand");
            }
        }
        public double ArchDeadBand
        {
            get
            {
                string s = GetBACnetProp("ArchDeadBand");
                return GpConvert.ToDouble(s);
            }
            set
            {
                string s = GpConvert.ReplaceDecimalSeparator(value.ToString());
                SetBACnetProp(s, "ArchDeadBand");
            }
        }
        /// <summary>
        /// Have_B_States and Have_M_States test the same item "states", and B_States and M_States
        /// read and write it too, so binary and multistate code share one count.
        /// </summary>
        public bool Have_B_States
        {
            get
            {
                return IsBACnetPropAvailable("states");
            }
        }
        public string B_States
        {
            get
            {
                return GetBACnetProp("states");
            }
            set
            {
                SetBACnetProp(value, "states");
            }
        }
        public bool Have_Inactive_Text
        {
            get
            {
                return IsBACnetPropAvailable("Inactive_Text");
            }
        }
        public string Inactive_Text
        {
            get
            {
                return GetBACnetProp("Inactive_Text");
            }
            set
            {
                SetBACnetProp(value, "Inactive_Text");
            }
        }
        public bool Have_Active_Text
        {
            get
            {
                return IsBACnetPropAvailable("Active_Text");
            }
        }
        public string Active_Text
        {
            get
            {
                return GetBACnetProp("Active_Text");
            }
            set
            {
                SetBACnetProp(value, "Active_Text");
            }
        }
        public bool Have_txt0
        {
            get
            {
                return IsBACnetPropAvailable("txt0");
            }
        }
        public string txt0
        {
            get
            {
                return GetBACnetProp("txt0");
            }
            set
            {
                SetBACnetProp(value, "txt0");
            }
        }
        public bool Have_txt1
        {
            get
            {
                return IsBACnetPropAvailable("txt1");
            }
        }
        public string txt1
        {
            get
            {
                return GetBACnetProp("txt1");
            }
            set
            {
                SetBACnetProp(value, "txt1");
            }
        }
        public bool Have_Alarm_Value
        {
            get
            {
                return IsBACnetPropAvailable("Alarm_Value");
            }
        }
        /// <summary>
        /// Stored as the integer's text and parsed back with GpConvert.ToInt.
        /// </summary>
        public int Alarm_Value
        {
            get
            {
                string s = GetBACnetProp("Alarm_Value");
                return GpConvert.ToInt(s);
            }
            set
            {
                SetBACnetProp(value.ToString(), "Alarm_Value");
            }
        }
        public bool Have_Alarm_Value_Enable
        {
            get
            {
                return IsBACnetPropAvailable("Alarm_Value_Enable");
            }
        }
        public bool Alarm_Value_Enable
        {
            get
            {
                string s = GetBACnetProp("Alarm_Value_Enable");
                return GpConvert.ToBool(s);
            }
            set
            {
                string s = value == true ? "1" : "0";
                SetBACnetProp(s, "Alarm_Value_Enable");
            }
        }
        public bool Have_Number_Of_States
        {
            get
            {
                return IsBACnetPropAvailable("Number_Of_States");
            }
        }
        /// <summary>
        /// Number_Of_States is kept as raw text; SetBACnetPropMultiStateTxtList deletes it in
        /// favour of "states".
        /// </summary>
        public string Number_Of_States
        {
            get
            {
                return GetBACnetProp("Number_Of_States");
            }
            set
            {
                SetBACnetProp(value, "Number_Of_States");
            }
        }
        /// <summary>
        /// Same item as Have_B_States.
        /// </summary>
        public bool Have_M_States
        {
            get
            {
                return IsBACnetPropAvailable("states");
            }
        }
        public string M_States
        {
            get
            {
                return GetBACnetProp("states");
            }
            set
            {
                SetBACnetProp(value, "states");
            }
        }
        public uint GetBACnetPropMultiStateMaxItem()
        {
            // A missing, non-numeric or too small value gives the default. Example: "5" gives 5,
            // while "1", "0" or "" give 8.
            string value = GetBACnetProp("max_states").Trim();
            uint uiMax;

            if (!uint.TryParse(value, out uiMax)) uiMax = 0;
            return (uint)(uiMax >= 2 ? uiMax : 8);
        }
        public BACnetAttList GetBACnetPropMultiStateTxtList()
        {
            BACnetAttList stateTxtList = null;
            string strStateTxtList;
            // A State_Text item takes priority: it is split at commas, with double quotes
            // enclosing texts, by SplitASCIILine. Only without it are the "states" count and the
            // items txt0, txt1, … used.
            if (GetBACnetProp(out strStateTxtList, "State_Text"))
            {
                stateTxtList = new BACnetAttList(strStateTxtList);
            }
            else
            {
                // Anzahl der Status ergeben sich aus dem Eintrag
                // des States Zeichens
                uint uiLength;
                // A missing or non-numeric count gives an empty list. Example: states "3" with
                // only txt0 and txt1 present gives three entries, the third an empty string,
                // because GetBACnetProp returns "" for txt2.
                if(!uint.TryParse(GetBACnetProp("states"), out uiLength)) uiLength = 0;

                // Liste der Einzelstatus
                stateTxtList = new BACnetAttList();
                // Size is set before SetAt because SetAt ignores any index at or beyond the size.
                stateTxtList.Size = uiLength;

                for (uint ui = 0; ui < uiLength; ui++)
                {
                    string strTxt = GetBACnetProp("txt" + ui.ToString());
                    stateTxtList.SetAt(ui, strTxt);
                }
            }

            return stateTxtList;
        }

        /// <summary>
        /// Gives the same list as the overload without arguments and also reports the number of
        /// states: the size of the State_Text list, or else the parsed "states" count.
        /// </summary>
        public BACnetAttList GetBACnetPropMultiStateTxtList(out uint uiNumberOfStates)
        {
            BACnetAttList stateTxtList = null;
            uiNumberOfStates = 0;
            string strStateTxtList;
            if (GetBACnetProp(out strStateTxtList, "State_Text"))
            {
                stateTxtList = new BACnetAttList(strStateTxtList);
                uiNumberOfStates = stateTxtList.Size;
            }
            else
            {
                uint uiLength;
                // Anzahl der Status ergeben sich aus dem Eintrag
                // des States Zeichens
                if (!uint.TryParse(GetBACnetProp("states"), out uiLength)) uiLength = 0;

                uiNumberOfStates = uiLength;
                
                // Liste der Einzelstatus
                stateTxtList = new BACnetAttList();
                stateTxtList.Size = uiLength;

                for (uint ui = 0; ui < uiLength; ui++)
                {
                    string strTxt = GetBACnetProp("txt" + ui.ToString());
                    stateTxtList.SetAt(ui, strTxt);
                }
            }

            return stateTxtList;
        }


        public bool SetBACnetPropMultiStateTxtList(BACnetAttList value)
        {
            // The State_Text and Number_Of_States items are removed so that readers fall back to
            // "states" and txt0, txt1, …, which are written next.
            DeleteBACnetProp("Number_Of_States");
            DeleteBACnetProp("State_Text");

            uint ui = 0;
            // value must not be null; its size is written as the new count.
            SetBACnetProp(value.Size.ToString(), "states");
            for (ui = 0; ui < value.Size; ui++)
            {
                string strItem;
                // GetAt succeeds here because ui stays below the size.
                value.GetAt(out strItem, ui);
                SetBACnetProp(strItem, "txt" + ui.ToString());
            }
            // überschüssige Zustandsbeschreibungen im XML-String löschen
            bool blDelRet = true;
            // Deletes txtN, txtN+1, … from the new size N on until a name is not found. Example:
            // five old texts and three new ones write txt0 to txt2, delete txt3 and txt4, and stop
            // at txt5.
            while(blDelRet) 
            {
                blDelRet = DeleteBACnetProp("txt" + ui.ToString());
                ++ui;
            }
            

            // Returns true in every case.
            return true;
        }
        public bool Have_IniValue
        {
            get
            {
                return IsBACnetPropAvailable("IniValue");
            }
        }
        public string IniValue
        {
            get
            {
                return GetBACnetProp("IniValue");
            }
            set
            {
                SetBACnetProp(value, "IniValue");
            }
        }
        public bool Have_Export
        {
            get
            {
                return IsBACnetPropAvailable("Export");
            }
        }
        public bool Export
        {
            get
            {
                string s = GetBACnetProp("Export");
                // CombineAttributes never copies this item from another set.
                return GpConvert.ToBool(s);
            }
            set
            {
                string s = value == true ? "1" : "0";
                SetBACnetProp(s, "Export");
            }
        }
        public bool Have_Arch
        {
            get
            {
                return IsBACnetPropAvailable("Arch");
            }
        }
        public bool Arch
        {
            get
            {
                string s = GetBACnetProp("Arch");
                return GpConvert.ToBool(s);
            }
            set
            {
                string s = value == true ? "1" : "0";
                SetBACnetProp(s, "Arch");
            }
        }
        public bool Have_ArchTimeCycle
        {
            get
            {
                return IsBACnetPropAvailable("ArchTimeCycle");
            }
        }
        /// <summary>
        /// Archive cycle kept as integer text; XML_BACnet_Init_Typ presets 10 for signals.
        /// </summary>
        public int ArchTimeCycle
        {
            get
            {
                string s = GetBACnetProp("ArchTimeCycle");
                return GpConvert.ToInt(s);
            }
            set
            {
                SetBACnetProp(value.ToString(), "ArchTimeCycle");
            }
        }
        public bool Have_ArchGLT
        {
            get
            {
                return IsBACnetPropAvailable("ArchGLT");
            }
        }
        public bool ArchGLT
        {
            get
            {
                string s = GetBACnetProp("ArchGLT");
                return GpConvert.ToBool(s);
            }
            set
            {
                string s = value == true ? "1" : "0";
                SetBACnetProp(s, "ArchGLT");
            }
        }

        public bool Have_Pool
        {
            get
            {
                return IsBACnetPropAvailable("Pool");
            }
        }
        public string Pool
        {
            get
            {
                return GetBACnetProp("Pool");
            }
            set
            {
                SetBACnetProp(value, "Pool");
            }
        }


        /// <summary>
        /// Formatiert die angegebene Zeichenkette <paramref name="strValue"/>, entsprechend
        /// der Einstellungen in der XML-Eigenschaft.
        /// </summary>
        /// <param name="strValue">einzutragender Wert</param>
        /// <param name="strOverrideName">wenn Angegeben, dann wird dieser Name anstelle
        /// der internen XML-Datei-Typ-Bezeichnung genutzt.</param>
        public string FormatValue(string strValue, string strOverrideName)
        {
            // strValue must not be null. Empty input after trimming gives " *** " for every type.
            strValue = strValue.Trim();
            if(strValue.Length == 0) 
            {
                return " *** ";
            }
            if(strValue == " *** ") return strValue;

            // A non-blank override name replaces the object's own name for the type choice, so one
            // property set can be shown as another type.
            string strUseBacName = strOverrideName.Trim().Length > 0 ? 
                strOverrideName
                : Name;
            // A name not listed below, such as IXRIRIO_ANALOG_T, returns the trimmed input
            // unchanged.
            switch (strUseBacName)
            {
                case "ANALOG_VALUE":
                case "ANALOG_LIST":
                    // Value
                    string strAnaVal = "";
                    double dValue;
                    // The decimal separator is normalised before parsing; a failed parse shows the
                    // raw text as A(...).
                    if (Double.TryParse(
                        E33_Utils.GpConvert.ReplaceDecimalSeparator(strValue),
                        out dValue))
                    {
                        // Decimals come from the ScrollSchritt item when its value is one of the
                        // table steps; a missing item or a step outside the table keeps the
                        // default 0.1, so one decimal. Example: ScrollSchritt 0.01 and value
                        // 21.456 give 21.46 plus the unit, while ScrollSchritt 0.3 gives 21.5.
                        KeyValuePair<string, double> ksScrollSchritt = GrafProScrollSchritte.GetDefaultScrollSchritt;
                        if (IsBACnetPropAvailable("ScrollSchritt"))
                        {
                            double dScroll;
                            dScroll = GpConvert.ToDouble(GetBACnetProp("ScrollSchritt"));
                            object litObjScrollSchritt = GrafProScrollSchritte.GetScrollSchritt(dScroll);
                            if(litObjScrollSchritt != null && 
                            litObjScrollSchritt is System.Collections.Generic.KeyValuePair<string, double>)
                            ksScrollSchritt = (KeyValuePair<string, double>)litObjScrollSchritt;
                        }


                        int iNKSfromScrollSchritt;
                        iNKSfromScrollSchritt = GrafProScrollSchritte.GetNKSfromScrollSchritt(ksScrollSchritt);
                        string strNKSfromScrollSchritt = iNKSfromScrollSchritt.ToString();

                        string strUnit;
                        strUnit = E33_Utils.GrafPro.LangUtils.TranslateCond(GetBACnetProp("Units"));
                        // A unit that translates to the same text as $dim_no-units is dropped, but
                        // the space before it stays, so 21.5 without a unit becomes "21.5 ".
                        if (strUnit == E33_Utils.GrafPro.LangUtils.TranslateCond("$dim_no-units")) strUnit = "";
                        // The F format uses the current culture, so the decimal separator shown
                        // follows that culture.
                        strAnaVal = dValue.ToString("F" + strNKSfromScrollSchritt) + " " + strUnit;
                    }
                    strValue = (strAnaVal == "") ? "A(" + strValue + ")" : strAnaVal;
                    break;


                case "BINARY_VALUE":
                case "BINARY_LIST":
                case "IXRIRIO_REF_BINARY_T":
                    // True
                    string strBinVal = "";
                    // ok, da es nicht überall Verwendet wird überprüfen wir es
                    int iBinValue;
                    // Only 0 and 1 pick a text, from txt0 and txt1; other integers, non-integers
                    // or an empty text give B(...).
                    if (Int32.TryParse(strValue, out iBinValue))
                    {
                        SaPluginInterface.IErsatztexteTranslator ErsatzTxtTran;
                        // When Globals.Ersatztexte returns a translator for the value, the text
                        // goes through it; otherwise LangUtils.Translate is used with 2 as its
                        // second argument.
                        ErsatzTxtTran = E33_Utils.GrafPro.Globals.Ersatztexte(iBinValue) as SaPluginInterface.IErsatztexteTranslator; 
                        if (ErsatzTxtTran != null)
                        {
                            if (iBinValue == 0)
                                strBinVal = ErsatzTxtTran.GetTextFrom(GetBACnetProp("txt0"), null);
                            else if (iBinValue == 1)
                                strBinVal = ErsatzTxtTran.GetTextFrom(GetBACnetProp("txt1"), null);
                        }
                        else
                        {
                            if (iBinValue == 0)
                                strBinVal = LangUtils.Translate(GetBACnetProp("txt0"), 2);
                            else if (iBinValue == 1)
                                strBinVal = LangUtils.Translate(GetBACnetProp("txt1"), 2);
                        }
                    }
                    strValue = (strBinVal == "") ? "B(" + strValue + ")" : strBinVal;
                    break;


                case "DIGITAL_VALUE":
                case "DIGITAL_LIST":
                    // Wert
                    string strDigVal = "";
                    int iDigValue;
                    // Integers are normalised, so "+007" becomes "7"; anything else shows as
                    // D(...).
                    if (Int32.TryParse(strValue, out iDigValue))
                    {
                        strDigVal = iDigValue.ToString();
                    }
                    strValue = (strDigVal == "") ? "D(" + strValue + ")" : strDigVal;
                    break;



                case "MULTISTATE_VALUE":
                case "MULTISTATE_LIST":
                    // String des Status
                    BACnetAttList stateTxtList = GetBACnetPropMultiStateTxtList();
                    string strMultiVal = "";

                    uint uiActState;
                    if( uint.TryParse(strValue, out uiActState))
                    {
                        SaPluginInterface.IErsatztexteTranslator ErsatzTxtTran;
                        ErsatzTxtTran = E33_Utils.GrafPro.Globals.Ersatztexte((int)uiActState) as SaPluginInterface.IErsatztexteTranslator; 
                        if (ErsatzTxtTran != null)
                        {
                            // The list indexer returns an empty string for an index beyond the
                            // list, so an unknown state passes an empty string to the translator.
                            strMultiVal = ErsatzTxtTran.GetTextFrom(stateTxtList[uiActState], null);
                        }
                        else
                        {
                            // Without a translator the bound is checked here, and an out-of-range
                            // state translates an empty string.
                            strMultiVal = LangUtils.Translate((stateTxtList.Size > uiActState) ? stateTxtList[uiActState] : "", 2);
                        }
                    }
                    // Any empty result shows the raw value as MS(...).
                    strValue = (strMultiVal == "") ? "MS(" + strValue + ")" : strMultiVal;
                    break;
            }
            return strValue;
        }

        /// <summary>
        /// Formatiert die angegebene Zeichenkette <paramref name="strValue"/>, entsprechend
        /// der Einstellungen in der XML-Eigenschaft.
        /// </summary>
        /// <param name="strValue">einzutragender Wert</param>
        public string FormatValue(string strValue)
        {
            // Formats by the object's own type name.
            return FormatValue (strValue, "");
        }

        /// <summary>
        /// Variant for the object's own type only, with no override. Empty input gets no " *** ",
        /// failures show "XML-Def.: ???", list types show STR_LISTE, and no Ersatztexte translator
        /// is asked. IXRIRIO_REF_BINARY_T and other unlisted types return the trimmed input; a null
        /// value throws.
        /// </summary>
        public string FormatValueEx(string strValue)
        {
            strValue = strValue.Trim();
            switch (Name)
            {
                case "ANALOG_VALUE":
                    // Value
                    string strAnaVal = "";
                    double dValue;
                    if (Double.TryParse(
                        E33_Utils.GpConvert.ReplaceDecimalSeparator(strValue),
                        out dValue))
                    {
                        // Decimals and unit follow the same rules as in FormatValue.
                        KeyValuePair<string, double> ksScrollSchritt = GrafProScrollSchritte.GetDefaultScrollSchritt;
                        if (IsBACnetPropAvailable("ScrollSchritt"))
                        {
                            double dScroll;
                            dScroll = GpConvert.ToDouble(GetBACnetProp("ScrollSchritt"));
                            object litObjScrollSchritt = GrafProScrollSchritte.GetScrollSchritt(dScroll);
                            if(litObjScrollSchritt != null && litObjScrollSchritt is KeyValuePair<string, double>)
                            ksScrollSchritt = (KeyValuePair<string, double>)litObjScrollSchritt;
                        }


                        int iNKSfromScrollSchritt;
                        iNKSfromScrollSchritt = GrafProScrollSchritte.GetNKSfromScrollSchritt(ksScrollSchritt);
                        string strNKSfromScrollSchritt = iNKSfromScrollSchritt.ToString();

                        string strUnit;
                        strUnit = E33_Utils.GrafPro.LangUtils.TranslateCond(GetBACnetProp("Units"));
                        if (strUnit == E33_Utils.GrafPro.LangUtils.TranslateCond("$dim_no-units")) strUnit = "";

                        strAnaVal = dValue.ToString("F" + strNKSfromScrollSchritt) + " " + strUnit;
                    }
                    strValue = (strAnaVal == "") ? "XML-Def.: ???" : strAnaVal;
                    break;


                case "BINARY_VALUE":
                    // True
                    string strBinVal = "";
                    // ok, da es nicht überall Verwendet wird überprüfen wir es
                    int iBinValue;
                    if (Int32.TryParse(strValue, out iBinValue))
                    {
                        // Only 0 and 1 are mapped; other values end as the XML-Def.: ??? text.
                        if (iBinValue == 0)
                        {
                            strBinVal = LangUtils.Translate(GetBACnetProp("txt0"), 2);
                        }
                        else
                            if (iBinValue == 1)
                        {
                            strBinVal = LangUtils.Translate(GetBACnetProp("txt1"), 2);
                        }
                    }
                    strValue = (strBinVal == "") ? "XML-Def.: ???" : strBinVal;
                    break;


                case "DIGITAL_VALUE":
                    // Wert
                    string strDigVal = "";
                    int iDigValue;
                    if (Int32.TryParse(strValue, out iDigValue))
                    {
                        strDigVal = iDigValue.ToString();
                    }
                    strValue = (strDigVal == "") ? "XML-Def.: ???" : strDigVal;
                    break;


                case "MULTISTATE_VALUE":
                    // String des Status
                    BACnetAttList stateTxtList = GetBACnetPropMultiStateTxtList();
                    string strMultiVal = "";

                    uint uiActState;
                    if (uint.TryParse(strValue, out uiActState))
                    {
                        strMultiVal = LangUtils.Translate((stateTxtList.Size > uiActState) ? stateTxtList[uiActState] : "", 2);
                    }
                    strValue = (strMultiVal == "") ? "XML-Def.: ???" : strMultiVal;
                    break;

                case "BINARY_LIST":
                case "ANALOG_LIST":
                case "MULTISTATE_LIST":
                case "DIGITAL_LIST":
                    // List types ignore the input value entirely.
                    strValue = STR_LISTE;
                    break;

            }
            return strValue;
        }


        public string GetTypDPColorName()
        {
            // Looks up the color by the object's own type name.
            return GetTypDPColorName(Name);
        }
        public static string GetTypDPColorName(string strName)
        {
            // Goes through ParseObjectType, so a numeric code such as "2" gives the same color as
            // ANALOG_VALUE.
            return GetTypDPColorName(XML_BACnet.ParseObjectType(strName));
        }
        public static string GetTypDPColorName(BACnet_Object_Type type)
        {
            // DIGITAL_VALUE, DIGITAL_LIST, IXRIRIO_ANALOG_T, IXRIRIO_BINARY_T and NONE fall
            // through to the final Black, as does ALL through its own branch.
            if (type == BACnet_Object_Type.ANALOG_VALUE)
                return "DarkRed";
            else if (type == BACnet_Object_Type.BINARY_VALUE)
                return "DarkBlue";
            else if (type == BACnet_Object_Type.MULTISTATE_VALUE)
                return "Green";
            else if (type == BACnet_Object_Type.ANALOG_LIST)
                return "Pink";
            else if (type == BACnet_Object_Type.BINARY_LIST)
                return "LightBlue";
            else if (type == BACnet_Object_Type.MULTISTATE_LIST)
                return "GreenYellow";
            else if (type == BACnet_Object_Type.IXRIRIO_REF_BINARY_T)
                return "Gray";
            else if (type == BACnet_Object_Type.ALL)
                return "Black";
            return "Black";

        }


        #endregion // EigenschaftZugriff
    }




}
