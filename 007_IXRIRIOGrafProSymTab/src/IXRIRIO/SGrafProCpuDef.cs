using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace IXRIRIO
{
    namespace GrafPro
    {
        namespace SymTab
        {
            /// <summary>
            /// Klasse enthält alle in der Dll GPro6610... vorhandenen Funktionen
            /// </summary>
            public class Cpu6610
            {
                /// <summary>
                /// Konvertiert eine angegebne Ini Datei in eine bin-Datei <br/>
                /// benötigte Parameter für Importdatei <br/>
                /// PM01_CpuAllgData_001 <br/> 
                /// CpuAllgData="n" n=Stationsnummer "n"<br/>
                /// benötigte Parameter für Symboltabelle in der Importdatei <br/> 
                /// = 02_SymbTabPM_Cpu<br/>
                /// wenn alle diese Parameter erfüllt sind dann brauchen diese Parameter nicht<br/>
                /// gesetzt werden <br/>
                /// SW_Reset_03=<br/>
                /// BaseVersion_POT=<br/>
                /// BaseVersion_GPro=<br/>
                /// GenVersion_POT= <br/>
                /// GenVersion_GPro=<br/>
                /// lUhrzeitSymbTab= Zeit des Symboltabellenfiles im 64 Bit Filetime Format<br/>
                /// ausserdem muss der Vollständig Name der Datei übergen werden.
                /// </summary>
                /// <param name="outFileName"> char* Parameter enthält den vollständigen Dateipfad des <br/> 
                /// Ausgabefiles in Binärform</param>
                /// <param name="inFileName"> char* enthährt den vollständigen Dateipfad des Files <br/>
                /// in dem die Symboltabelle vorhanden ist</param>
                /// <param name="iLog"> int </param>
                [DllImport("GPro6610_ConvertIniToBin.dll", EntryPoint = "ConvertSymTabTextToBin")]
                public static extern string ConvertSymTabTextToBin(string outFileName, string inFileName, int iLog);


                /// <summary>
                /// Konvertiert eine bin Datei in eine ini Datei<br/>
                /// benötigte Parameter für Importdatei 
                /// 
                /// PM01_CpuAllgData_001 
                /// 
                /// CpuAllgData="n" n=Stationsnummer "n"
                /// 
                /// benötigte Parameter für Symboltabelle in der Importdatei 
                /// 
                /// = 02_SymbTabPM_Cpu
                /// 
                /// wenn alle diese Parameter erfüllt sind dann brauchen diese Parameter nicht
                /// 
                /// gesetzt werden 
                /// 	SW_Reset_03=
                /// 	BaseVersion_POT=
                /// 	BaseVersion_GPro=
                /// 	GenVersion_POT= 
                /// 	GenVersion_GPro=
                /// 	lUhrzeitSymbTab= Zeit des Symboltabellenfiles im 64 Bit Filetime Format
                /// 	ausserdem muss der Vollständig Name der Datei übergen werden.
                /// 	
                /// Die Parameter in pufIni sind nicht in der Datei vorhanden und werden hier <br/>
                /// nur erzeugt. Hierbei handelt es sich um folgende Parameter
                /// 
                /// CPUNumber=                 
                /// SBXAdr=
                /// ParEA_STA51=
                /// ParEA_End51=
                /// 
                /// </summary>
                /// <param name="outFileName"> char* enthährt den vollständigen Dateipfad des <br/> 
                /// Ausgabefiles in welches die Konvertierten Datein geschrieben werden</param>
                /// <param name="inFileName"> char* enthährt den vollständigen Dateipfad <br/>
                /// des Files in dem die Symboltabelle vorhanden ist</param>
                /// <param name="iLog"> int </param>
                [DllImport("GPro6610_ConvertIniToBin.dll", EntryPoint = "ConvertSymTabBinToText")]
                public static extern string ConvertSymTabBinToText(string outFileName, string inFileName, int iLog);

                /// <summary>
                /// Konvertiert eine bin Datei in eine ini Datei in einem angegebenen Buffer<br/>
                /// benötigte Parameter für Importdatei 
                /// 
                /// PM01_CpuAllgData_001 
                /// 
                /// CpuAllgData="n" n=Stationsnummer "n"
                /// 
                /// benötigte Parameter für Symboltabelle in der Importdatei 
                /// 
                /// = 02_SymbTabPM_Cpu
                /// 
                /// wenn alle diese Parameter erfüllt sind dann brauchen diese Parameter nicht
                /// 
                /// gesetzt werden 
                /// 	SW_Reset_03=
                /// 	BaseVersion_POT=
                /// 	BaseVersion_GPro=
                /// 	GenVersion_POT= 
                /// 	GenVersion_GPro=
                /// 	lUhrzeitSymbTab= Zeit des Symboltabellenfiles im 64 Bit Filetime Format
                /// 	ausserdem muss der Vollständig Name der Datei übergen werden.
                /// 	
                /// Die Parameter in pufIni sind nicht in der Datei vorhanden und werden hier <br/>
                /// nur erzeugt. Hierbei handelt es sich um folgende Parameter
                /// 
                /// CPUNumber=                 
                /// SBXAdr=
                /// ParEA_STA51=
                /// ParEA_End51=
                /// 
                /// </summary>
                /// <param name="OUT"> char* enthährt den Buffer in welchen die Konvertierten
                /// Datein geschrieben werden</param>
                /// <param name="iNumData"> long* enthährt die Anzahl an geschrieben Bytes bzw. Anzahl
                /// Der Bytes die gebraucht werden um alle Daten in den Buffer zu schreiben</param>
                /// <param name="iLenBuffOUT"> long beinhaltet die Länge des Buffer welcher als INI Buffer übergen wird</param>
                /// <param name="IN"> char* enthährt den Buffer des Files in dem die Symboltabelle vorhanden ist</param>
                /// <param name="iNumIN"> long enthält die zuklesenden Bytes des Buffers in Binärform </param>
                /// <param name="iLog"> int </param>
                [DllImport("GPro6610_ConvertIniToBin.dll", EntryPoint = "ConvertSymTabBinToTextInBuff", CharSet = CharSet.Ansi)]
                public static extern string ConvertSymTabBinToTextInBuff(
                    Byte[] OUT, 
                    ref int iNumData,
                    int iLenBuffOUT, 
                    Byte[] IN, 
                    int iNumIN, 
                    int iLog
                );

                /// <summary>
                /// Konvertiert eine ini Datei in eine bin Datei in einem angegebenen Buffer<br/>
                /// benötigte Parameter für Importbuffer
                /// <br/>
                /// <br/>
                /// "PM01_CpuAllgData_001"<br/>
                /// <br/>
                /// "CpuAllgData=" + strStationsNummer <br/>
                /// <br/>
                /// benötigte Parameter für Symboltabelle in der Importdatei <br/>
                /// <br/>
                /// = 02_SymbTabPM_Cpu<br/>
                /// <br/>
                /// wenn alle diese Parameter erfüllt sind dann brauchen diese Parameter nicht<br/>
                /// <br/>
                /// gesetzt werden <br/>
                /// <br/>
                /// 	SW_Reset_03=<br/>
                /// <br/>
                /// 	BaseVersion_POT=<br/>
                /// <br/>
                /// 	BaseVersion_GPro=<br/>
                /// <br/>
                /// 	GenVersion_POT= <br/> 
                /// <br/>	
                /// 	GenVersion_GPro=<br/>
                /// <br/>
                /// 	lUhrzeitSymbTab= Zeit des Symboltabellenfiles im 64 Bit Filetime Format<br/>
                /// <br/>
                /// 	ausserdem muss der Vollständig Name der Datei übergen werden.<br/>
                /// <br/>	
                /// Die Parameter in pufIni sind nicht in der Datei vorhanden und werden hier <br/>
                /// nur erzeugt. Hierbei handelt es sich um folgende Parameter<br/>
                /// <br/>
                /// CPUNumber=   <br/> 
                /// <br/>              
                /// SBXAdr=<br/>
                /// <br/>
                /// ParEA_STA51=<br/>
                /// <br/>
                /// ParEA_End51=<br/>
                /// <br/>
                /// </summary>
                /// <param name="OUT"> char* enthährt den Buffer in welchen die Konvertierten
                /// Datein geschrieben werden</param>
                /// <param name="iNumData"> long* enthährt die Anzahl an geschrieben Bytes bzw. Anzahl
                /// Der Bytes die gebraucht werden um alle Daten in den Buffer zu schreiben</param>
                /// <param name="iLenBuffOUT"> long beinhaltet die Länge des Buffer welcher als INI Buffer übergen wird</param>
                /// <param name="IN"> char* enthährt den Buffer des Files in dem die Symboltabelle vorhanden ist</param>
                /// <param name="iLenBuffIN"> long enthält die zuklesenden Bytes des Buffers in Binärform </param>
                /// <param name="iLog"> int </param>
                [DllImport("GPro6610_ConvertIniToBin.dll", EntryPoint = "ConvertSymTabTextToBinInBuff", CharSet = CharSet.Ansi)]
                public static extern string ConvertSymTabTextToBinInBuff(
                    Byte[] OUT,
                    ref int iNumData,
                    int iLenBuffOUT,
                    Byte[] IN,
                    int iLenBuffIN,
                    int iLog
                 );

                /// <summary>
                /// Konvertiert eine bin Datei in eine ini Datei in einem angegebenen Buffer<br/>
                /// benötigte Parameter für Importbuffer<br/>
                /// <br/>
                /// PM01_CpuAllgData_001 <br/>
                /// <br/>
                /// CpuAllgData="n" n=Stationsnummer "n"<br/>
                /// <br/>
                /// benötigte Parameter für Symboltabelle in der Importdatei <br/>
                /// <br/>
                /// = 02_SymbTabPM_Cpu<br/>
                /// <br/>
                /// wenn alle diese Parameter erfüllt sind dann brauchen diese Parameter nicht<br/>
                /// <br/>
                /// gesetzt werden <br/>
                /// <br/>
                /// 	SW_Reset_03=<br/>
                /// <br/>
                /// 	BaseVersion_POT=<br/>
                /// <br/>
                /// 	BaseVersion_GPro=<br/>
                /// <br/>
                /// 	GenVersion_POT= <br/>
                /// <br/> 
                /// 	GenVersion_GPro=<br/>
                /// <br/>
                /// 	lUhrzeitSymbTab= Zeit des Symboltabellenfiles im 64 Bit Filetime Format<br/>
                /// <br/>
                /// 	CPUNumber=n n:Stations Nummer<i/>
                /// <br/>	
                /// 	ausserdem muss der Vollständig Name der Datei übergen werden.<br/>
                /// <br/>	
                /// Die Parameter in IN sind nicht in der Datei vorhanden und werden hier <br/>
                /// nur erzeugt. Hierbei handelt es sich um folgende Parameter<br/>
                /// <br/>
                /// SBXAdr=<br/>
                /// <br/>
                /// ParEA_STA51=<br/>
                /// <br/>
                /// ParEA_End51=<br/>
                /// <br/>
                /// </summary>
                /// <param name="OUT"> char* enthährt den Buffer in welchen die Konvertierten
                /// Datein geschrieben werden</param>
                /// <param name="iNumData"> long* enthährt die Anzahl an geschrieben Bytes bzw. Anzahl
                /// Der Bytes die gebraucht werden um alle Daten in den Buffer zu schreiben</param>
                /// <param name="iLenBuffOUT"> long beinhaltet die Länge des Buffer welcher als INI Buffer übergen wird</param>
                /// <param name="IN"> char* enthährt den Buffer des Files in dem die Symboltabelle vorhanden ist</param>
                /// <param name="iNumIN"> long enthält die zuklesenden Bytes des Buffers in Binärform </param>
                /// <param name="iLog"> int </param>
                [DllImport("GPro6610_ConvertIniToBin.dll", EntryPoint = "ConvertSymTabBinDynamicToTextInBuff", CharSet = CharSet.Ansi)]
                public static extern string ConvertSymTabBinDynamicToTextInBuff(
                    Byte[] OUT,
                    ref int iNumData,
                    int iLenBuffOUT,
                    Byte[] IN,
                    int iNumIN,
                    int iLog
                );
            }

            /// <summary>
            /// Hilfsklasse
            /// </summary>
            public class BeschreibungAnalog
            {
                /// <summary>
                /// Starts as an empty string, not null.
                /// </summary>
                public string TEXT = "";
                /// <summary>
                /// Starts as an empty string, not null.
                /// </summary>
                public string BACUNITID = "";
            }

            /// <summary>
            /// Hilfsklasse
            /// </summary>
            public class BeschreibungText
            {
                /// <summary>
                /// Defaults to an empty string, but the constructor overwrites it with its
                /// argument.
                /// </summary>
                public string TEXT = "";

                /// <summary>
                /// The text is stored as given. A null argument replaces the empty-string default
                /// with null.
                /// </summary>
                public BeschreibungText(string strText)
                {
                    TEXT = strText;
                }
            }

            /// <summary>
            /// Hilfsklasse
            /// </summary>
            public class ItemListen
            {
                /// <summary>
                /// Stays 0 only until the constructor runs. The only constructor always sets it.
                /// </summary>
                private UInt32 m_uiID = 0;

                /// <summary>
                /// Starts empty. Entries are added by callers, and duplicates are not prevented.
                /// </summary>
                public List<UInt32> Liste = new List<UInt32>();

                /// <summary>
                /// The id is set only here. The number list in Liste starts empty.
                /// </summary>
                public ItemListen(UInt32 uiID)
                {
                    // No member shown here exposes the stored id.
                    m_uiID = uiID;
                }
            }

            /// <summary>
            /// Hilfsklasse
            /// </summary>
            public class OptimizeSymTab
            {
                /// <summary>
                /// 0x3EFF0000
                /// </summary>
                public UInt32 ListenID = 0x3EFF0000;

                /// <summary>
                /// Tabelle mit der Ausgegeben werden soll
                /// </summary>
                public System.Collections.Hashtable TabItemListen = new System.Collections.Hashtable();

                /// <summary>
                /// 0x230F0000
                /// </summary>
                public UInt32 BeschreibungsID = 0x230F0000;
                /// <summary>
                /// Tabellle mit der Ausgegeben werden soll
                /// </summary>
                public System.Collections.Hashtable TabItemBeschreibungen = new System.Collections.Hashtable();

                /// <summary>
                /// Created empty together with the other tables of this class, so it is never null
                /// after construction unless replaced.
                /// </summary>
                public System.Collections.Hashtable TabErsatztexte = new System.Collections.Hashtable();
            }

            /// <summary>
            /// Holds lookup tables used during export. Every table starts as null, so users must
            /// assign them before reading them.
            /// </summary>
            public class SymTabAccelerator
            {
                /// <summary>
                /// Tabelle in der mehrmals benötigt Stationsnummer abgelegt sind
                /// Id PlanAdapter -> uint Stationsnummer
                /// Verwendung Hauptsächlich für die Optimierung der Messstellenliste
                /// (z.B. FM Querverkehr bei FunkBus Projekten beschleunigt den Export
                /// auf das 10-80 fache)
                /// </summary>
                public System.Collections.Hashtable tabPlanIdToStationNr = null;

                /// <summary>
                /// Null until assigned from outside.
                /// </summary>
                public System.Collections.Hashtable tabAllExternDP = null;


                /// <summary>
                /// Vorbereitete Tabelle zur Optimierung der Symboltabelle
                /// </summary>
                public OptimizeSymTab tabOptimize = null;

                /// <summary>
                /// Tabelle welche für jede Station alle zugehörigen Planelemenete mit ihren Adressattributen enthält
                /// Id StationsNr -> Tabelle
                ///               | key : Id der Port Id  -> value 
                ///               |                               | key : Id der Planadapter -> value : uint Messstellenadresse
                /// </summary>
                public System.Collections.Hashtable tabIdPM = null;

                /// <summary>
                /// Tabelle mit allen in der Applikation vorhandenen Funktionsbausteinen als SymbTab-Innstanz<br/>
                /// ID -> DPList-Item <br/>
                /// Ursprüngliche Tabelle in der Klasse CAppDaten
                /// </summary>
                private System.Collections.Hashtable tabAllFbsOrig = null;
                /// <summary>
                /// Tabelle welche Spalten aller Parameter enhält welche als AddIn oder Funktionsbaustein<br/>
                /// benutzt wurden
                /// ID -> Tabelle <br/>
                ///              / key = Id Parameter
                ///                                  \ 
                ///                                   value = Id Spalte
                /// </summary>
                public System.Collections.Hashtable tabParaInPlaene = null;

                /// <summary>
                /// Tabelle welche Adressen aller Datenpunkte mit ihren Planelementen enthält
                /// Id StationsNr -> Tabelle
                ///               | key : Id des Planadapters -> value 
                ///               |                                  | key : Id Datenpunkte -> value : uint Messstellenadresse
                /// </summary>
                public System.Collections.Hashtable tabDpInPlaene = null;



                /// <summary>
                /// Tabelle welcher die ID's der Quellfuntkionsbausteine abhängig von der linksseitgen Signal-ID enthält
                /// </summary>
                public Dictionary<uint, Dictionary<uint ,uint>> tabSigIDtoSourceObjId = null;

                /// <summary>
                /// Null until assigned from outside. Keys are uint ids.
                /// </summary>
                public Dictionary<uint, SaPluginInterface.IOskarManager> tabDpToOskarInfo = null;


                /// <summary>
                /// All Signales with are references (for CalSched) on other stations
                /// ID of Signal -> value : System.Uint32 -> Id of referenced IDPPlanElement
                /// ID of Signal -> value : System.Windows.Forms.TreeNode -> Id of Reference TreeNode
                /// </summary>
                public Dictionary<uint, object> tabAllExternRefSig = null;


                /// <summary>
                /// All Parameters with are references (for CalSched) on other stations
                /// ID of Parameter -> value : System.Uint32 -> Id of referenced IDPPlanElement
                /// ID of Parameter -> value : System.Windows.Forms.TreeNode -> Id of Reference TreeNode
                /// </summary>
                public Dictionary<uint, object> tabAllExternRefPara = null;

                /// <summary>
                /// Tabelle mit allen in der Applikation vorhandenen Funktionsbausteinen als SymbTab-Innstanz<br/>
                /// ID -> DPList-Item <br/>
                /// Ursprüngliche Tabelle in der Klasse CAppDaten
                /// </summary>
                public System.Collections.Hashtable TAB_ALL_FBS
                {
                    // Returns a copy of the stored table, not the stored table itself.
                    get
                    {
                        // Every read builds and returns a new Hashtable. Adding or removing
                        // entries in the result does not change the stored table, and each read
                        // pays for a full copy of all entries.
                        System.Collections.Hashtable tabAllFbs = new System.Collections.Hashtable();
                        {
                            // The setter must have been called with a non-null table before the
                            // first read. Otherwise tabAllFbsOrig is still null and this line
                            // throws NullReferenceException.
                            System.Collections.IDictionaryEnumerator enumTab = this.tabAllFbsOrig.GetEnumerator();
                            while (enumTab.MoveNext())
                            {
                                // Each value must be a CSymbTabInfoFunktionsbaustein, or this cast
                                // throws InvalidCastException and the whole read fails.
                                GrafPro.Bibliothek.CSymbTabInfoFunktionsbaustein info = (GrafPro.Bibliothek.CSymbTabInfoFunktionsbaustein)(enumTab.Value);
                                // Keys must be boxed int values. A key stored as uint or another
                                // type fails this unboxing cast, even when the number is the same.
                                int iID = (int)(enumTab.Key);
                                // Each entry is rebuilt with the copy constructor, so callers get
                                // new instances rather than the stored ones. Add cannot meet a
                                // duplicate here because the source Hashtable already has unique
                                // keys.
                                tabAllFbs.Add(iID, new GrafPro.Bibliothek.CSymbTabInfoFunktionsbaustein(info));
                            }
                            // An empty stored table gives an empty, non-null result.
                            return tabAllFbs;
                        }
                    }
                    // Stores the caller's table without copying it.
                    set
                    {
                        // Only the reference is kept. Later changes to the passed table show up in
                        // every later read of TAB_ALL_FBS.
                        this.tabAllFbsOrig = value;
                    }
                }
            }

            /// <summary>
            /// Hilfsklasse
            /// </summary>
            public class TempDataCpu
            {
                /// <summary>
                /// Set once in the constructor and exposed through IdCPU.
                /// </summary>
                private UInt32 m_uiID = 0;
                /// <summary>
                /// Set once in the constructor and exposed through LogAdr.
                /// </summary>
                private UInt32 m_uiLogAdr = 0;

                /// <summary>
                /// Messstellenliste CPU
                /// </summary>
                public System.Text.StringBuilder SB_SymbTabPM = new System.Text.StringBuilder();
                /// <summary>
                /// Anzahl von Funktionsbausteinen
                /// </summary>
                public UInt32 uiNumItemFB = 0;
                /// <summary>
                /// Liste von Funktionsbausteinen
                /// </summary>
                public System.Text.StringBuilder SB_SymbTabFB = new System.Text.StringBuilder();
                /// <summary>
                /// Anzahl Eingangssignal
                /// </summary>
                public UInt32 uiNumItemEaSig = 0;
                /// <summary>
                /// Anzahl von Signalen
                /// </summary>
                public UInt32 uiNumItemSig = 0;
                /// <summary>
                /// Liste mit analogen Signalen
                /// </summary>
                public System.Text.StringBuilder SB_SymbTabAnaSig = new System.Text.StringBuilder();
                /// <summary>
                /// Liste mit digitalen Signalen
                /// </summary>
                public System.Text.StringBuilder SB_SymbTabBinSig = new System.Text.StringBuilder();
                /// <summary>
                /// Anzahl analoger Parameter
                /// </summary>
                public UInt32 uiNumItemPar = 0;
                /// <summary>
                /// Liste mit analogen Parametern
                /// </summary>
                public System.Text.StringBuilder SB_SymbTabAnaPar = new System.Text.StringBuilder();
                /// <summary>
                /// Liste mit digitalen Parametern
                /// </summary>
                public System.Text.StringBuilder SB_SymbTabBinPar = new System.Text.StringBuilder();
                /// <summary>
                /// Anzahl Meldeprioritäten
                /// </summary>
                public UInt32 uiNumItemMP = 0;
                /// <summary>
                /// Liste mit Meldeprioritäten
                /// </summary>
                public System.Text.StringBuilder SB_SymbTabMP = new System.Text.StringBuilder();
                /// <summary>
                /// Anzahl Quittiervariablen
                /// </summary>
                public UInt32 uiNumItemQV = 0;
                /// <summary>
                /// Liste mit Quittiervariablen
                /// </summary>
                public System.Text.StringBuilder SB_SymbTabQV = new System.Text.StringBuilder();
                /// <summary>
                /// Anzahl synchrone Parameter
                /// </summary>
                public UInt32 uiNumItemSyncPara = 0;
                /// <summary>
                /// Liste mit synchronen Parametern
                /// </summary>
                public System.Text.StringBuilder SB_SymbTabSyncPara = new System.Text.StringBuilder();
                /// <summary>
                /// Anzahl Logische Daten
                /// </summary>
                public UInt32 uiNumItemLogData = 0;
                /// <summary>
                /// Liste mit Logische Daten
                /// </summary>
                public System.Text.StringBuilder SB_SymbTabLogData = new System.Text.StringBuilder();
                /// <summary>
                /// Liste mit Listen usw.
                /// </summary>
                public System.Text.StringBuilder SB_SymbTabOptimize = new System.Text.StringBuilder();
                /// <summary>
                /// Anzahl CAlendarsched
                /// </summary>
                public UInt32 uiNumItemCalSched = 0;
                /// <summary>
                /// Liste mit CAlendarsched 
                /// </summary>
                public System.Text.StringBuilder SB_SymbTabCalSched = new System.Text.StringBuilder();

                /// <summary>
                /// Liste mit Schedulern
                /// </summary>
                public System.Text.StringBuilder SB_SymbTabSchedule = new System.Text.StringBuilder();
                /// <summary>
                /// Liste mit Kalendern
                /// </summary>
                public System.Text.StringBuilder SB_SymbTabCalendar = new System.Text.StringBuilder();

                /// <summary>
                /// The CPU id and logical address are fixed here. IdCPU and LogAdr offer no way to
                /// change them afterwards.
                /// </summary>
                public TempDataCpu(UInt32 uiID, UInt32 uiLogAdr)
                {
                    // Read back only through IdCPU.
                    m_uiID = uiID;
                    // Read back only through LogAdr.
                    m_uiLogAdr = uiLogAdr;
                }

                /// <summary>
                /// Joins the per-CPU sections in one fixed order. The order is PM, analog and
                /// binary signals, analog and binary parameters, schedules, calendars, FBs,
                /// optimisation data, CalSched, MP, log data, sync parameters, QV. Reordering these
                /// lines changes the layout of the export text. The uiNumItem counters are not
                /// written here.
                /// </summary>
                public string ConvertToString()
                {
                    // Each section is followed by a line break even when it is empty, so an empty
                    // section leaves a blank line. With all fourteen builders empty, the result is
                    // fourteen Environment.NewLine sequences and no other text.
                    System.Text.StringBuilder strBuilder = new StringBuilder();
                    // Messstellenliste Cpu
                    strBuilder.AppendLine(SB_SymbTabPM.ToString());
                    // Signalliste mit analogen Signalen
                    strBuilder.AppendLine(SB_SymbTabAnaSig.ToString());
                    // Signalliste mit binären Signalen
                    strBuilder.AppendLine(SB_SymbTabBinSig.ToString());
                    // Parameterliste mit analogen Parametern
                    strBuilder.AppendLine(SB_SymbTabAnaPar.ToString());
                    // Parameterliste mit binären Parametern
                    strBuilder.AppendLine(SB_SymbTabBinPar.ToString());
                    // Schedulerliste 
                    strBuilder.AppendLine(SB_SymbTabSchedule.ToString());
                    // Kalenderliste
                    strBuilder.AppendLine(SB_SymbTabCalendar.ToString());
                    // Funktionsbausteine
                    strBuilder.AppendLine(SB_SymbTabFB.ToString());
                    // Alle Optimierungsdaten
                    strBuilder.AppendLine(SB_SymbTabOptimize.ToString());
                    // Alle Kalkulationsaktions
                    strBuilder.AppendLine(SB_SymbTabCalSched.ToString());
                    // Meldeprioritäten
                    strBuilder.AppendLine(SB_SymbTabMP.ToString());
                    // Eventlog
                    strBuilder.AppendLine(SB_SymbTabLogData.ToString());
                    // Synchrone Parameter
                    strBuilder.AppendLine(SB_SymbTabSyncPara.ToString());
                    // Quittoerparameter
                    strBuilder.AppendLine(SB_SymbTabQV.ToString());

                    // The builders are only read, never cleared. Calling this again gives the same
                    // text plus anything appended in between.
                    return strBuilder.ToString();
                }

                /// <summary>
                /// Read-only. The value comes from the constructor.
                /// </summary>
                public UInt32 LogAdr
                {
                    // Returns the address given at construction unchanged.
                    get { return m_uiLogAdr; }
                }

                /// <summary>
                /// Read-only. The value comes from the constructor.
                /// </summary>
                public UInt32 IdCPU
                {
                    // Returns the id given at construction unchanged.
                    get { return m_uiID; }
                }
            }

            /// <summary>
            /// Hilfsklasse
            /// </summary>
            public class ItemQuerverkehr
            {
                /// <summary>
                /// Set once in the constructor and exposed through IdDP.
                /// </summary>
                private UInt32 m_uiIdDP = 0;
                /// <summary>
                /// Set once in the constructor and exposed through Station.
                /// </summary>
                private UInt32 m_uiStation = 0;

                /// <summary>
                /// Pairs a data point id with a station number. Both are fixed after construction.
                /// </summary>
                public ItemQuerverkehr(UInt32 uiIdDP, UInt32 uiStation)
                {
                    // Stored unchanged. No check is made on the id.
                    m_uiIdDP = uiIdDP;
                    // Stored unchanged. Zero is accepted like any other station number.
                    m_uiStation = uiStation;
                }

                /// <summary>
                /// Read-only. The value comes from the constructor.
                /// </summary>
                public UInt32 IdDP
                {
                    // Returns the data point id given at construction.
                    get { return m_uiIdDP; }
                }

                /// <summary>
                /// Read-only. The value comes from the constructor.
                /// </summary>
                public UInt32 Station
                {
                    // Returns the station number given at construction.
                    get { return m_uiStation; }
                }
            }
        }
    }
}
