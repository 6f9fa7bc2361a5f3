/*
 * Builds a fixed text layout from a property list. One table maps each property name to one or two
 * text elements with column spans. A second table maps row numbers to the names placed in that
 * row, left cell first. The constructor stores a font and alignments, then Initialize fills both
 * tables. GetGridText yields the names of a row, and GetTextElemente turns each name into elements
 * paired with spans after stripping an "$RTU:" or "$TCP:" prefix. UsedValueWithoutFixValue filters
 * the externally set UsedValue list down to names that exist in the property table but sit in no
 * grid row.
 */
#region Using directives
using System;
using System.Collections.Generic;
using IXRIRIO.E33_Utils;

using IXRIRIO.GrafPro.GProPDFBaseObjects;
#endregion



namespace IXRIRIO.GrafPro.GProPDFModbusDPList
{
    /// <summary>
    /// Both lookup tables are filled once per instance by Initialize and afterwards only read by
    /// the public methods; UsedValue is the only state set from outside.
    /// </summary>
    public class CModbusDPListInformation6611X : CModbusDPListInformationBase
    {            

        


        
        /// <summary>
        /// Font and alignments copied into every element made by CreateBaseTextElement; Initialize
        /// does not read them.
        /// </summary>
        protected THorizontalAlignment m_BaseHorizontalAlignment;
        protected TVertikalAlignment  m_BaseVertikalAlignment;
        protected CPDFBaseFont m_BaseFont = null;

        
        /// <summary>
        /// Maps an unprefixed name to its elements in left-to-right order. Title entries hold one
        /// element with span 4 or 2, and label entries hold the label and its "Wert" value with
        /// span 1 each. Keys are unique because Initialize inserts them with Add.
        /// </summary>
        protected Dictionary<string, List<PropTextElement>> m_tabPropertyForTextElement = new Dictionary<string,List<PropTextElement>>();
        /// <summary>
        /// Maps a row number to the names in that row. Null in a list stands for a blank cell and
        /// an empty string for a cell that yields no elements.
        /// </summary>
        protected Dictionary<int, List<string>> m_tabGridTextElement = new Dictionary<int, List<string>>();


        #region Constructor


        /// <summary>
        /// Initialize runs last, so both tables are complete when the constructor returns. A second
        /// Initialize call on the same instance would throw ArgumentException from Dictionary.Add
        /// at the first repeated key.
        /// </summary>
        public CModbusDPListInformation6611X(CPDFBaseFont a_BaseFont,
                                             THorizontalAlignment a_BaseHorizontalAlignment,
                                             TVertikalAlignment a_BaseVertikalAlignment,
                                             SaPropertyList informationProperty) : base(informationProperty)
        {
           

            
           

            m_BaseFont = a_BaseFont;
            m_BaseHorizontalAlignment = a_BaseHorizontalAlignment;
            m_BaseVertikalAlignment = a_BaseVertikalAlignment;

            Initialize();

        }

        #endregion

        #region protected
        /// <summary>
        /// Creates a fresh element with no property behind it, used for blank cells; each call
        /// returns a new instance, though all of them share the same m_BaseFont object.
        /// </summary>
        protected  CPDFBaseTextElement  CreateBaseTextElement() 
        {
            CPDFBaseTextElement a = new CPDFBaseTextElement();
            a.font = m_BaseFont;
            a.horizontalAlignment = m_BaseHorizontalAlignment;
            a.vertikalAlignment = m_BaseVertikalAlignment;
            return a;
        }

        /// <summary>
        /// Each Find call is made once here, and its result is kept in PropTextElement.Prop.
        /// GetTextElemente later builds elements from that stored result instead of searching the
        /// property list again.
        /// </summary>
        protected override void Initialize()
        {
            #region TextElement -> Informationen

            // The spans of a grid row add up to 4. For example, row 1 holds Firma alone with span
            // 4, and row 2 does the same with Modbusliste.
            m_tabPropertyForTextElement.Add("Firma", new List<PropTextElement>() { new PropTextElement() { Prop = m_informationProperty.Find("Firma"), Span = 4 } });
            m_tabPropertyForTextElement.Add("Modbusliste", new List<PropTextElement>() { new PropTextElement() { Prop = m_informationProperty.Find("Modbusliste"), Span = 4 } });
            // Span 2 makes this title fill the right half of row 4, next to the two span-1
            // elements of StationAutomationsstation.
            m_tabPropertyForTextElement.Add("Projektinformationen", new List<PropTextElement>() { new PropTextElement() { Prop = m_informationProperty.Find("Projektinformationen"), Span = 2 }});
            // The four Modbus_Title entries and Modbus_Empty are placed in no grid row, so
            // GetGridText never yields them. They are reached by name through GetTextElemente and
            // are kept by UsedValueWithoutFixValue.
            m_tabPropertyForTextElement.Add("Modbus_Title_RTU_Master", new List<PropTextElement>() { new PropTextElement() { Prop = m_informationProperty.Find("Modbus_Title_RTU_Master"), Span = 2 } });
            m_tabPropertyForTextElement.Add("Modbus_Title_TCP_Client", new List<PropTextElement>() { new PropTextElement() { Prop = m_informationProperty.Find("Modbus_Title_TCP_Client"), Span = 2 } });         
            m_tabPropertyForTextElement.Add("Modbus_Title_RTU_Slave", new List<PropTextElement>() { new PropTextElement() { Prop = m_informationProperty.Find("Modbus_Title_RTU_Slave"), Span = 2 } });
            m_tabPropertyForTextElement.Add("Modbus_Title_TCP_Server", new List<PropTextElement>() { new PropTextElement() { Prop = m_informationProperty.Find("Modbus_Title_TCP_Server"), Span = 2 } });   
            m_tabPropertyForTextElement.Add("Modbus_Empty", new List<PropTextElement>()  { new PropTextElement() {Prop=m_informationProperty.Find("Modbus_Empty"),  Span=2}});

            #region Allgemeine Information
            // Station Automationsstation
            m_tabPropertyForTextElement.Add("StationAutomationsstation", new List<PropTextElement>() {
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("StationAutomationsstation"),  Span=1},
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("StationAutomationsstationWert"),  Span=1}
            });
            // Kommentar
            m_tabPropertyForTextElement.Add("Kommentar", new List<PropTextElement>() {
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("Kommentar"),  Span=1},
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("KommentarWert"),  Span=1}
            });
            // Station Modbus-Geräte
            m_tabPropertyForTextElement.Add("StationModbusGeräte", new List<PropTextElement>() {
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("StationModbusGeräte"),  Span=1},
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("StationModbusGeräteWert"),  Span=1}
            });
            // Elemente unter Modbus-Geräte
            m_tabPropertyForTextElement.Add("Baudrate", new List<PropTextElement>() {
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("Baudrate"),  Span=1},
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("BaudrateWert"),  Span=1}
            });
            // Every label entry has the same shape: the property under the key, then the property
            // under the key plus "Wert", each with span 1, so one such name fills 2 spans.
            m_tabPropertyForTextElement.Add("Datenbits", new List<PropTextElement>() {
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("Datenbits"),  Span=1},
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("DatenbitsWert"),  Span=1}
            });
            m_tabPropertyForTextElement.Add("Parität", new List<PropTextElement>() {
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("Parität"),  Span=1},
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("ParitätWert"),  Span=1}
            });
            m_tabPropertyForTextElement.Add("Stoppbits", new List<PropTextElement>() {
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("Stoppbits"),  Span=1},
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("StoppbitsWert"),  Span=1}
            });
            m_tabPropertyForTextElement.Add("Betriebsart", new List<PropTextElement>() {
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("Betriebsart"),  Span=1},
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("BetriebsartWert"),  Span=1}
            });
            m_tabPropertyForTextElement.Add("AntwortWartezeiten", new List<PropTextElement>() {
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("AntwortWartezeiten"),  Span=1},
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("AntwortWartezeitenWert"),  Span=1}
            });
            m_tabPropertyForTextElement.Add("Telegrammwiederholungen", new List<PropTextElement>() {
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("Telegrammwiederholungen"),  Span=1},
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("TelegrammwiederholungenWert"),  Span=1}
            });
            m_tabPropertyForTextElement.Add("Uhrzeitsynchronisation", new List<PropTextElement>() {
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("Uhrzeitsynchronisation"),  Span=1},
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("UhrzeitsynchronisationWert"),  Span=1}
            });
            m_tabPropertyForTextElement.Add("Parameteraktualisierung", new List<PropTextElement>() {
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("Parameteraktualisierung"),  Span=1},
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("ParameteraktualisierungWert"),  Span=1}
            });
            m_tabPropertyForTextElement.Add("Laufzeitfaktor", new List<PropTextElement>() {
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("Laufzeitfaktor"),  Span=1},
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("LaufzeitfaktorWert"),  Span=1}
            });
            m_tabPropertyForTextElement.Add("Toleranzband", new List<PropTextElement>() {
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("Toleranzband"),  Span=1},
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("ToleranzbandWert"),  Span=1}
            });
            m_tabPropertyForTextElement.Add("Framesicherung", new List<PropTextElement>() {
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("Framesicherung"),  Span=1},
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("FramesicherungWert"),  Span=1}
            });
            m_tabPropertyForTextElement.Add("Framepause", new List<PropTextElement>() {
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("Framepause"),  Span=1},
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("FramepauseWert"),  Span=1}
            });
            m_tabPropertyForTextElement.Add("Diagnoseflags", new List<PropTextElement>() {
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("Diagnoseflags"),  Span=1},
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("DiagnoseflagsWert"),  Span=1}
            }); 
            // No entry from Baudrate through SlaveAdr appears in m_tabGridTextElement. These are
            // therefore names that UsedValueWithoutFixValue can keep.
            m_tabPropertyForTextElement.Add("AnzahlVerbindungen", new List<PropTextElement>() {
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("AnzahlVerbindungen"),  Span=1},
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("AnzahlVerbindungenWert"),  Span=1}
            });
            m_tabPropertyForTextElement.Add("Port", new List<PropTextElement>() {
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("Port"),  Span=1},
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("PortWert"),  Span=1}
            });
            m_tabPropertyForTextElement.Add("SlaveAdr", new List<PropTextElement>() {
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("SlaveAdr"),  Span=1},
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("SlaveAdrWert"),  Span=1}
            });
            // Every entry from here down to DritteÄnderungBemerkung is placed in the right-hand
            // cell of one of rows 5 to 23.
            m_tabPropertyForTextElement.Add("Automationsstationen", new List<PropTextElement>() { 
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("Automationsstationen"),  Span=1},
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("AutomationsstationenWert"),  Span=1}
            });
            m_tabPropertyForTextElement.Add("Zentralgeräte", new List<PropTextElement>() {
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("Zentralgeräte"),  Span=1},
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("ZentralgeräteWert"),  Span=1}
            }); 
            m_tabPropertyForTextElement.Add("Unterstationen", new List<PropTextElement>() {
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("Unterstationen"),  Span=1},
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("UnterstationenWert"),  Span=1}
            });
            m_tabPropertyForTextElement.Add("AnzBediengeräte", new List<PropTextElement>() {
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("AnzBediengeräte"),  Span=1},
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("AnzBediengeräteWert"),  Span=1}
            });
            m_tabPropertyForTextElement.Add("ProjektModbusGeräte", new List<PropTextElement>() {
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("ProjektModbusGeräte"),  Span=1},
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("ProjektModbusGeräteWert"),  Span=1}
            });
            m_tabPropertyForTextElement.Add("Kunde", new List<PropTextElement>() {
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("Kunde"),  Span=1},
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("KundeWert"),  Span=1}
            });
            m_tabPropertyForTextElement.Add("Projekt", new List<PropTextElement>() {
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("Projekt"),  Span=1},
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("ProjektWert"),  Span=1}
            });  
            m_tabPropertyForTextElement.Add("Kommisionsnummer", new List<PropTextElement>() {
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("Kommisionsnummer"),  Span=1},
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("KommisionsnummerWert"),  Span=1}
            }); 
            m_tabPropertyForTextElement.Add("Bearbeiter", new List<PropTextElement>() {
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("Bearbeiter"),  Span=1},
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("BearbeiterWert"),  Span=1}
            }); 
            m_tabPropertyForTextElement.Add("Erstellt", new List<PropTextElement>() {
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("Erstellt"),  Span=1},
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("ErstelltWert"),  Span=1}
            }); 
            m_tabPropertyForTextElement.Add("Bemerkung", new List<PropTextElement>() {
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("Bemerkung"),  Span=1},
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("BemerkungWert"),  Span=1}
            }); 
            m_tabPropertyForTextElement.Add("ErsteÄnderung", new List<PropTextElement>() {
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("ErsteÄnderung"),  Span=1},
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("ErsteÄnderungWert"),  Span=1}
            });
            m_tabPropertyForTextElement.Add("ErsteÄnderungBemerkung", new List<PropTextElement>() {
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("ErsteÄnderungBemerkung"),  Span=1},
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("ErsteÄnderungBemerkungWert"),  Span=1}
            }); 
            m_tabPropertyForTextElement.Add("ZweiteÄnderung", new List<PropTextElement>() {
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("ZweiteÄnderung"),  Span=1},
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("ZweiteÄnderungWert"),  Span=1}
            }); 
            m_tabPropertyForTextElement.Add("ZweiteÄnderungBemerkung", new List<PropTextElement>() {
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("ZweiteÄnderungBemerkung"),  Span=1},
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("ZweiteÄnderungBemerkungWert"),  Span=1}
            });
            m_tabPropertyForTextElement.Add("DritteÄnderung", new List<PropTextElement>() {
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("DritteÄnderung"),  Span=1},
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("DritteÄnderungWert"),  Span=1}
            }); 
            m_tabPropertyForTextElement.Add("DritteÄnderungBemerkung", new List<PropTextElement>() {
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("DritteÄnderungBemerkung"),  Span=1},
                                                                            new PropTextElement() {Prop=m_informationProperty.Find("DritteÄnderungBemerkungWert"),  Span=1}
            });  
           
            #endregion


            // Grid list
            m_tabGridTextElement.Add(1, new List<string>() { "Firma" });
            m_tabGridTextElement.Add(2, new List<string>() { "Modbusliste" });
            // Row 3 has no entry, so GetGridText(3) returns null. Row 4 is worked out as
            // StationAutomationsstation with 1+1 spans plus Projektinformationen with 2, a total
            // of 4, the same width as Firma in row 1.
            m_tabGridTextElement.Add(4, new List<string>() { "StationAutomationsstation", "Projektinformationen" });
            m_tabGridTextElement.Add(5, new List<string>() { "Kommentar", "Automationsstationen" });
            m_tabGridTextElement.Add(6, new List<string>() { "StationModbusGeräte", "Zentralgeräte" });
            // The left-hand cell here is null and not string.Empty, because string.Empty leads to
            // an empty element list and not to a blank cell of span 2.
            m_tabGridTextElement.Add(7, new List<string>() { null, "Unterstationen" });
            // From row 7 on, a null left-hand cell produces one blank element with span 2, which
            // keeps the right-hand column in place.
            m_tabGridTextElement.Add(8, new List<string>() { null, "AnzBediengeräte" });
            m_tabGridTextElement.Add(9, new List<string>() { null, "ProjektModbusGeräte" });
            // The empty right-hand name matches no key, so row 10 yields only the blank left cell
            // of span 2 and nothing after it.
            m_tabGridTextElement.Add(10, new List<string>() { null, "" });
            m_tabGridTextElement.Add(11, new List<string>() { null, "Kunde" });
            m_tabGridTextElement.Add(12, new List<string>() { null, "Projekt" });
            m_tabGridTextElement.Add(13, new List<string>() { null, "Kommisionsnummer" });
            m_tabGridTextElement.Add(14, new List<string>() { null, "Bearbeiter" });
            m_tabGridTextElement.Add(15, new List<string>() { null, "Erstellt" });
            m_tabGridTextElement.Add(16, new List<string>() { null, "Bemerkung" });
            m_tabGridTextElement.Add(17, new List<string>() { null, "" });
            m_tabGridTextElement.Add(18, new List<string>() { null, "ErsteÄnderung" });
            m_tabGridTextElement.Add(19, new List<string>() { null, "ErsteÄnderungBemerkung" });
            m_tabGridTextElement.Add(20, new List<string>() { null, "ZweiteÄnderung" });
            m_tabGridTextElement.Add(21, new List<string>() { null, "ZweiteÄnderungBemerkung" });
            m_tabGridTextElement.Add(22, new List<string>() { null, "DritteÄnderung" });
            m_tabGridTextElement.Add(23, new List<string>() { null, "DritteÄnderungBemerkung" });
            // Rows 24 to 30 each hold only a blank left cell. Any row number above 30 or below 1
            // has no entry and makes GetGridText return null.
            m_tabGridTextElement.Add(24, new List<string>() { null, "" });
            m_tabGridTextElement.Add(25, new List<string>() { null, "" });
            m_tabGridTextElement.Add(26, new List<string>() { null, "" });
            m_tabGridTextElement.Add(27, new List<string>() { null, "" });
            m_tabGridTextElement.Add(28, new List<string>() { null, "" });
            m_tabGridTextElement.Add(29, new List<string>() { null, "" });
            m_tabGridTextElement.Add(30, new List<string>() { null, "" });


        #endregion


        }

        /// <summary>
        /// Both prefixes are five characters long, hence Substring(5). Example: "$TCP:Port" becomes
        /// "Port", while "Port" and "$ABC:Port" are returned unchanged. The comparison is
        /// case-sensitive, and strName must not be null because StartsWith is called on it.
        /// </summary>
        protected string RemoveKennerFromName(string strName)
        {
            string str=strName;

            if (str.StartsWith("$RTU:") ||str.StartsWith("$TCP:"))
                str = str.Substring(5);
            return str;
        }
        #endregion

        #region public
        /// <summary>
        /// Returns a new list on each call. A known name yields one pair per PropTextElement in
        /// table order, each element built by makeTextElement from the stored property. Any unknown
        /// name, including an empty string, yields an empty list.
        /// </summary>
        public List<KeyValuePair<CPDFBaseTextElement, int>> GetTextElemente(String strName)
        {
            List<KeyValuePair<CPDFBaseTextElement, int>> list = new List<KeyValuePair<CPDFBaseTextElement, int>>();
            // Null is handled before any lookup, since Dictionary.ContainsKey would throw
            // ArgumentNullException on a null key.
            if (strName == null)
                list.Add(new KeyValuePair<CPDFBaseTextElement, int>(CreateBaseTextElement(), 2));
            else
            {
                // The prefix is removed before the lookup, so "$RTU:Baudrate" returns the same two
                // elements as "Baudrate".
                string str = RemoveKennerFromName(strName);
                if (m_tabPropertyForTextElement.ContainsKey(str))
                {
                    List<PropTextElement> tmp = m_tabPropertyForTextElement[str];

                    // Example: "Kunde" yields two pairs, the Kunde label element and the KundeWert
                    // element, each paired with span 1.
                    foreach (PropTextElement temp in tmp)
                        list.Add(new KeyValuePair<CPDFBaseTextElement, int>(temp != null ? makeTextElement(temp.Prop) : CreateBaseTextElement(), temp.Span));
                }
            }

            return list;
        }

        /// <summary>
        /// Returns the stored list itself, not a copy, so changing it changes what later calls
        /// return. Row numbers without an entry, such as 0, 3 or 31, give null, and callers must
        /// test for it.
        /// </summary>
        public List<string> GetGridText(int iZeile)
        {
            if (m_tabGridTextElement.ContainsKey(iZeile))
                return m_tabGridTextElement[iZeile];   
            return null;           
        }
        

       


      
        /// <summary>
        /// Must be assigned before UsedValueWithoutFixValue is called; that method enumerates it,
        /// and a null value would throw NullReferenceException.
        /// </summary>
        public List<KeyValuePair<string, List<object>>> UsedValue { get; set; }
            

        /// <summary>
        /// Keeps the UsedValue entries whose unprefixed names are in the property table but in no
        /// grid row, in UsedValue order. Each kept entry has its original key and value list.
        /// Example: "$RTU:Baudrate" is kept because Baudrate has no grid row, "Kunde" is dropped
        /// because row 11 shows it, and a name missing from the property table is dropped as well.
        /// </summary>
        public List<KeyValuePair<string, List<object>>> UsedValueWithoutFixValue()
        {
            List<KeyValuePair<string, List<object>>> list = new List<KeyValuePair<string, List<object>>>();
            // A copy is trimmed so that m_tabPropertyForTextElement keeps every key for later
            // GetTextElemente calls. The copy shares the same element lists, which are only read
            // here.
            Dictionary<string, List<PropTextElement>> tmp = new Dictionary<string, List<PropTextElement>>(m_tabPropertyForTextElement);

            foreach (KeyValuePair<int, List<string>> temp in m_tabGridTextElement)
            {
                // Null and blank cells are skipped because they stand for blank or empty cells
                // rather than keys. The null test also keeps ContainsKey from throwing
                // ArgumentNullException.
                foreach (string tempval in temp.Value)
                    if (tempval != null && tempval.Trim().Length > 0
                        && tmp.ContainsKey(tempval))
                        tmp.Remove(tempval);
            }

            foreach (KeyValuePair<string, List<object>> temp in UsedValue)
            {
                // The prefix is stripped only for the lookup; the added entry keeps temp.Key, so
                // callers still see "$RTU:" or "$TCP:". Repeated keys in UsedValue are all kept,
                // each as its own entry.
                string key = RemoveKennerFromName(temp.Key);
                if (tmp.ContainsKey(key))
                    list.Add(new KeyValuePair<string, List<object>>(temp.Key, temp.Value));
            }
            return list;

        }

        #endregion
    }
}
