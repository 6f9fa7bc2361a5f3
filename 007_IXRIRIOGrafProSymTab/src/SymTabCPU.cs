/*
 * Builds the symbol table of one station (CPU) as two property lists: a small header list
 * (`m_PListAnlageOpt`) and a body list (`m_PListAnlage`) that later steps append to.
 * `CreateSymTabPM` runs `SymTabPM`, which walks the project's plans in priority order and collects
 * plan, signal, parameter, function-block, IO-link, schedule, calendar, synchronisation and
 * optimisation-list sections into a `TempDataCpu` buffer. That buffer is parsed and appended to
 * the body. `CreateSymTabHW`, `CreateSymTabBACnet` and `CreateDimensionDescription` then append
 * their own sections. The EA-to-status map that the HW step reads is filled by the PM step, so the
 * PM step must run first. The finished lists can be hashed with CRC-32, written as text, or
 * converted to a binary buffer and written to or read from a file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.Timer;
using IXRIRIO.E33_Utils.Exception;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.HwUtils;

using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.Datentypen;
using IXRIRIO.E33_Utils.GrafPro;
using System.Reflection;
using IXRIRIO.E33_Utils.EventLog;
using IXRIRIO.GrafPro.XmlFB;
using SaInterface;

namespace IXRIRIO.GrafPro.SymTab
{
    /// <summary>
    /// One instance per station and project name. The list and description ids it hands out come
    /// from the optimisation object held by the accelerator passed to the constructor.
    /// </summary>
    public class SymTabCPU
    {
        #region private Member

        private const string FloatFormat = "f5";

        /// <summary>
        /// Used to find this CPU in `HwInfo`, to pick the schedules and external signals that
        /// belong to this station, and to tell locally produced data points from received ones.
        /// </summary>
        private uint m_uiLogAdr = 0;                                        // Stationsnummer dieser GP3000_CPU
        private string m_strProjektName = "";                               // Name des Projektes das diese GP3000_CPU bestückt

        // Speicher zum einsammeln der Meldungen die zur Anzeige im SymTab Dialog erstellt wurden
        private StringBuilder m_sbMessages = new StringBuilder();

        /// <summary>
        /// Makes `CreateSymTabPM` run its work once; `ResetPm` clears it so the next call builds
        /// and appends the PM sections again.
        /// </summary>
        private bool m_bHasGenSymTabPM = false;                             // true, wenn SymTabPm bereits generiert wurde

        /// <summary>
        /// Body of the symbol table; every `Create*` method appends its sections here with
        /// `AddRange`, and the CRC is computed over this list only.
        /// </summary>
        private SaPropertyList m_PListAnlage = null;                        // symbolische Beschreibung - wird NUR über Interface ausgegeben
        /// <summary>
        /// Header list holding sections 0x01000000 and 0x01000002; text and binary output put it in
        /// front of the body list.
        /// </summary>
        private SaPropertyList m_PListAnlageOpt = null;                     // symbolische Beschreibung - wird NUR über Interface ausgegeben

        /// <summary>
        /// Passed to `SymTabPM` for `FindLinkedEa` and used by `CreateSymTabHW` to produce the
        /// hardware sections.
        /// </summary>
        private HwInfo m_hwInfo = new HwInfo();                             // ID's der EA's

        /// <summary>
        /// Encoding for the text file and for the binary conversion; replaceable through
        /// `TabEncoding` before either is written.
        /// </summary>
        private Encoding m_enc = Encoding.UTF8;                              // Kodierung der Datei

        /// <summary>
        /// Maps a plan id to the station number that runs the plan; used to find which station
        /// sends an externally referenced data point.
        /// </summary>
        private Hashtable m_tabPlanIdToStationNr = null;    // Art Bezugstablle zu allen Planindezes (uint) die die Stationsnummer (uint) beinhaltet

        /// <summary>
        /// Plan id to a Hashtable of data point id to `CSaGPItemExternDP`, read in `SymTabPM` to
        /// collect the data points this station receives from elsewhere.
        /// </summary>
        private Hashtable m_tabAllExternDP = null;          // Art Berzugstabelle zu allen Planindezes (uint) PlanIndex (uint) des externen Zieles und der Item  des externen Ziel (CSaGPItemExternDP)

        /// <summary>
        /// Filled in `SymTabPM` while linking input FBs: EA PIO id to the id held on the FB's A001
        /// port. It is cleared at each PM run and handed to `GetSymTabHWList`.
        /// </summary>
        private Hashtable m_tabZuordnungEAstatus = new Hashtable(); // EA Id's (uint), Status Id's (uint)

        /// <summary>
        /// The same object the accelerator holds, so `ListenID`, `BeschreibungsID` and the shared
        /// replacement-text table keep counting across every `SymTabCPU` built from that
        /// accelerator.
        /// </summary>
        private OptimizeSymTab m_tabOptimize = null;                        // Speicher zur Ablage von Listen und Beschreibung die als optimierungspozenzial zum Speichern in der Symtab dient

        /// <summary>
        /// Keys are the list ids created by this instance (values are null); only these lists, and
        /// the descriptions they point to, are written to the optimisation section.
        /// </summary>
        private Hashtable m_tabUsedListenID = new Hashtable();              // Liste aller Listen für den Optmierungsabschnitt

        /// <summary>
        /// Dimension id to display text. It is seeded by the constructor with every dimension in
        /// the global list and extended by `GetIdUnits`, then written out by
        /// `CreateDimensionDescription`.
        /// </summary>
        private Hashtable m_tabUsedDimension = new Hashtable();             // Liste der originalen Dimensionsangaben der Signale

        private uint m_CRC32 = 0;                                           // Checksum der Symtab

        /// <summary>
        /// Set only when the CPU is flagged as a BACnet device and the project holds a matching
        /// object; `IsBACnetStation` depends on it.
        /// </summary>
        private CSaGPItemBACnetObject m_BACnetDevice = null;                // das BACnetDevice zu der Station
        /// <summary>
        /// Device object id built from `m_BACnetDevice.IdDevice`; stays 0 when no device was found.
        /// </summary>
        private uint m_uiBACnetDeviceObjectIdentifier = 0;                  // Autoid des Device Object

        private SymTabAccelerator m_stAccel = null;
        private SymTabHwAccelerator m_stHwAccel = null;
        /// <summary>
        /// Created at the start of `SymTabPM`. While it is still null, the list helpers translate
        /// texts with `LangUtils.Translate` instead of `TranslateEST`.
        /// </summary>
        private SaPluginInterface.IDpInfo m_dpInfo = null;
        #endregion

        #region Konstruktoren

        /// <summary>
        /// Sets up the header list and the body skeleton. It copies the accelerator's shared
        /// tables, reads this station's BACnet device and seeds the dimension table, so no PM, HW
        /// or BACnet content exists yet.
        /// </summary>
        public SymTabCPU(SymTabAccelerator stAccel, SymTabHwAccelerator stHwAccel, uint uiLogAdr, string strProjektName)
        {
            // Version value for the GRAFPRO key: three fields of the current sub-version info plus
            // a fixed text, each separated by ";". When the info is missing, ";;;" keeps the
            // four-field shape with all fields empty.
            StringBuilder sbSvnVersion = new StringBuilder();
            // Revisionsnummer des GP3000
            if (GProProgrammInfo.VersionDef.CurrentSubVersionInfo != null)
            {
                sbSvnVersion.Append(GProProgrammInfo.VersionDef.CurrentSubVersionInfo.RevVersionString);
                sbSvnVersion.Append(";");
                sbSvnVersion.Append(GProProgrammInfo.VersionDef.CurrentSubVersionInfo.RevModifikations);
                sbSvnVersion.Append(";");
                sbSvnVersion.Append(GProProgrammInfo.VersionDef.CurrentSubVersionInfo.RevDateString);
                sbSvnVersion.Append(";");
                sbSvnVersion.Append("3.91.01 [Rev. 446]");
            }
            else
            {
                sbSvnVersion.Append(";;;");
            }

            // Station number and project name are stored before `ReadBACnetInfoForStation` runs,
            // because that method looks up the CPU and the project with them.
            m_stAccel = stAccel;
            m_stHwAccel = stHwAccel;
            m_tabOptimize = m_stAccel.tabOptimize; // Optimization Tables
            m_tabPlanIdToStationNr = m_stAccel.tabPlanIdToStationNr;
            m_tabAllExternDP = m_stAccel.tabAllExternDP;
            m_uiLogAdr = uiLogAdr;
            m_strProjektName = strProjektName;

            // Informationen über das BACnetDevice bereitstellen 
            ReadBACnetInfoForStation();
            // Liste der originalen Dimensionsangaben der Signale vorbereiten
            InitTabUsedDimension();

            Func.CHECK(m_tabOptimize == null, 20320);

            // -------------------------------------------------------------------------
            // symbolische Tabelle mit den Optimierungstabellen vordefinieren 
            // -------------------------------------------------------------------------
            StringBuilder sbOpt = new StringBuilder();
            // First header section. PROJEKT starts as "undef" and is replaced by `SetProjectDate`;
            // `BuildCrcFromSymTab` skips this section.
            sbOpt.AppendLine("[0x01000000]");
            sbOpt.AppendLine("STATION=" + m_uiLogAdr.ToString());
            sbOpt.AppendLine("NAME=" + strProjektName);
            sbOpt.AppendLine("PROJEKT=undef");
            // GrafproIcon-Versionsstring - formatiert wie Userversion; SVN-Revision; Releasedatum - wird von Grafpro-Icon für Anzeige der Systemversion genutzt
            sbOpt.AppendLine("GRAFPRO=" + sbSvnVersion.ToString());
            sbOpt.AppendLine("TRENNER=\\");
            sbOpt.AppendLine("SOWI=j");

            sbOpt.AppendLine("SYNC=i");

            // Second header section, with a CRC_32 placeholder of zero and a ZEIT0 entry; it is
            // also left out of the CRC.
            sbOpt.AppendLine("[0x01000002]");
            sbOpt.AppendLine("CRC_32=0x00000000");
            sbOpt.AppendLine("ZEIT0");

            // Optimierungstabelle ergänzen
            m_PListAnlageOpt = new SaPropertyList(sbOpt.ToString(), "\r\n");


            // -------------------------------------------------------------------------
            // symbolische Tabelle wird neu unter dem Projektnamen zusammengebaut 
            // -------------------------------------------------------------------------
            StringBuilder sbSymbdesc = new StringBuilder();
            // Body starts with section 0x01000001, one "key=value" line per entry of
            // `SymbTabValue.TabSectionDefaultValue`, in that dictionary's order.
            sbSymbdesc.AppendLine("[0x01000001]");
            foreach (KeyValuePair<String, SymbTabValue.SektionDefaultValue> kvp in SymbTabValue.TabSectionDefaultValue)
                sbSymbdesc.AppendLine(kvp.Key + "=" + kvp.Value.ToString());
            sbSymbdesc.AppendLine();
            // Section 0x90000001 starts with the count item "0=0"; `SectionReinit_Clear` and
            // `SectionReinit_Append` later rewrite it.
            sbSymbdesc.AppendLine("[0x90000001]");
            sbSymbdesc.AppendLine("0=0");

            // Alle Einzelnen Tabellenabschnitte die da erstellt werden hängen sich hier hinein
            m_PListAnlage = new SaPropertyList(sbSymbdesc.ToString(), "\r\n");

        }

        #endregion

        #region private Methoden

        /// <summary>
        /// Erstellt einen eindeutigen Namen eines BACnet EA
        /// </summary>
        /// <param name="val">EaInfo zu einem BACnet EA</param>
        /// <returns>Name aus Station, Gerät und EA-Name</returns>
        public string BuildUniqueBACnetName(EaInfo val)
        {
            // Device name is upper-cased and compared with "CPU". Example: Station 3, Geraet
            // "cpu", Name "T1" gives "CPU 03\T1"; Geraet "ab" gives "CPU 03\AB\T1". The "d2"
            // format pads the station to two digits.
            string strGeraet = val.Geraet.ToUpper();
            if (strGeraet == "CPU")
                return "CPU " + val.Station.ToString("d2") + "\\" + val.Name;
            else
                return "CPU " + val.Station.ToString("d2") + "\\" + strGeraet + "\\" + val.Name;
        }

        /// <summary>
        /// Liefert Zugriff auf die gewählte Sektion der PropertyList
        /// </summary>
        /// <param name="strName">Id der Sektion im Format 0x12345678</param>
        /// <returns>SaProperty</returns>
        public SaProperty GetSection(string strName)
        {
            // Searches the body list only, so the header sections 0x01000000 and 0x01000002 are
            // not found here; returns whatever `Find` yields for a missing id.
            SaProperty pEntry = m_PListAnlage.Find(strName);
            return pEntry;
        }

        #region SymTab für BACnet
        /// <summary>
        /// Looks the CPU up by station number and proceeds only if it is flagged as a BACnet device
        /// and the project exists; then fetches the device object by the CPU's BACnet id.
        /// </summary>
        private void ReadBACnetInfoForStation()
        {
            CpuInfo cpuInfo = HwInfo.FindCpuByAdr(m_uiLogAdr);
            // liesst den Hardwarekonfigurationsknoten für eine CPU
            if (cpuInfo != null && cpuInfo.BACnetDevice)
            {
                Anlage anlage = Daten.GetProjekt(m_strProjektName);
                if (anlage != null)
                {
                    m_BACnetDevice = anlage.BACnet.GetBACnetObject(cpuInfo.BACnetID);

                    // Keeps the low 24 bits of the device id under a fixed high byte. Example:
                    // IdDevice 0x01234567 gives 0x00234567 after the mask and 0xC2234567 after the
                    // OR.
                    if (m_BACnetDevice != null)
                        m_uiBACnetDeviceObjectIdentifier = (0xC2000000 | (m_BACnetDevice.IdDevice & 0x00FFFFFF));
                }
            }
        }

        /// <summary>
        /// Needs all three: a device object, a non-zero device identifier and a non-empty object
        /// name. A device without a name counts as a non-BACnet station for every BACnet step here.
        /// </summary>
        public bool IsBACnetStation()
        {
            return (m_BACnetDevice != null && m_uiBACnetDeviceObjectIdentifier > 0 && m_BACnetDevice.ObjectName.Length > 0);
        }
        #endregion

        /// <summary>
        /// Copies every non-null dimension of the global list into `m_tabUsedDimension`, keyed by
        /// id with the first text kept. Because of this seeding, `CreateDimensionDescription`
        /// writes all known dimensions, not just those used.
        /// </summary>
        private void InitTabUsedDimension()
        {
            // `Globals.DimensionList` must be an `SaDimensionListe`; otherwise the `as` cast gives
            // null and the `foreach` throws.
            SaDimensionListe care = Globals.DimensionList as SaDimensionListe;

            foreach (SaDimension dim in care)
            {
                if (dim != null)
                {
                    if (!m_tabUsedDimension.ContainsKey(dim.ID))
                        m_tabUsedDimension.Add(dim.ID, dim.ToString());
                }
            }
        }

        /// <summary>
        /// Normalises the unit text with `ChkAndTranslateDim`, looks it up, registers the dimension
        /// for the description section and returns its id. An unknown unit gets the fixed fallback
        /// id without being added to the table.
        /// </summary>
        private uint GetIdUnits(string strUnits)
        {
            SaDimensionListe care = Globals.DimensionList as SaDimensionListe;
            strUnits = care.ChkAndTranslateDim(strUnits);

            SaDimension dim = care.Find(strUnits);
            if (dim != null)
            {
                if (!m_tabUsedDimension.ContainsKey(dim.ID))
                    m_tabUsedDimension.Add(dim.ID, dim.ToString());

                return dim.ID;
            }

            // Fallback unit id; `CreateDimensionDescription` writes an empty TEXT for this id when
            // it is present in the table.
            return 0x2400005F;
        }

        private void WriteLineToMessages(string strValue)
        {
            // Collected lines are read through `LogMsg`; `CreateSymTabPM` empties the builder
            // before each PM run.
            m_sbMessages.AppendLine(strValue);
        }

        /// <summary>
        /// Joins the target ids (the Hashtable keys) with commas; values are ignored. Keys must be
        /// boxed `uint`, otherwise the cast throws. Example: keys 5 and 9 give "5,9", in Hashtable
        /// enumeration order. Null or empty input gives "".
        /// </summary>
        private string ConvertTabZieleToEnumString(Hashtable tabZiele)
        {
            StringBuilder sb = new StringBuilder("");

            if (tabZiele != null && tabZiele.Count > 0)
            {
                bool bFirstRun = true;
                // Formatiert die vorhandenen Ziele als String
                IDictionaryEnumerator Enums = tabZiele.GetEnumerator();
                while (Enums.MoveNext())
                {
                    if (!bFirstRun)
                        sb.Append(',');
                    else
                        bFirstRun = false;

                    uint uiZielID = (uint)Enums.Key;
                    sb.Append(uiZielID.ToString());
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Builds the POOL entry from bit flags, always starting from IS_LOCAL. Example: export and
        /// extern read/write give 1|2|8 = 11, so "POOL=11"; extern read-only with monitoring gives
        /// 1|2|16|4 = 23.
        /// </summary>
        protected string CreatePoolMaskString(bool bExternRO, bool bExternRW, bool bExport, bool bUeberwachung)
        {
            const string POOL = "POOL=";
            const uint IS_LOCAL = 1;
            const uint CAN_BE_EXPORTED = 2;
            const uint SERIAL_COMMUNIVATION = 4;
            const uint CAN_BE_WRITE_EXTERN = 8;
            const uint CAN_BE_READ_EXTERN = 16;
            uint uiPool = IS_LOCAL;

            if (bExport)
                uiPool |= CAN_BE_EXPORTED;
            if (bUeberwachung)
                uiPool |= SERIAL_COMMUNIVATION;
            if (bExternRW)
                uiPool |= (CAN_BE_EXPORTED | CAN_BE_WRITE_EXTERN);
            if (bExternRO)
                uiPool |= (CAN_BE_EXPORTED | CAN_BE_READ_EXTERN);

            // A mask of only IS_LOCAL yields "", and callers then write no POOL line at all.
            return (uiPool != IS_LOCAL) ? POOL + uiPool : "";
        }

        /// <summary>
        /// Erzeugt aus den Propertys eine Signal-/Parameter-Beschreibung
        /// </summary>
        /// <param name="anl">Projekt</param>
        /// <param name="symbTab">interne Tabelle zur Symtab-Erzeugung</param>
        /// <param name="uiAutoId">die ID (uint) des BACnet Item zu dem die Beschreibung abgelegt wird</param>
        /// <returns>true = Beschreibung erstellt, false = Beschreibung konnte nicht erstellt werden</returns>
        protected bool CreateSymtabDescriptionFrom(Anlage anl, TempDataCpu symbTab, uint uiAutoId)
        {
            ISaIdMgr idmgr = Globals.IdMgr as ISaIdMgr;
            if (idmgr != null)
            {
                string strKennerGroup = idmgr.KennerGroupFromID(uiAutoId);
                if (strKennerGroup == "ANA_SIG")
                {
                    // Example: id 0x12345678 writes "[0x12345678]" and "NAME=BACAUTODP_12345678".
                    // Only header and name are written; no counter or MP entry is added here.
                    symbTab.SB_SymbTabAnaSig.AppendLine("[0x" + uiAutoId.ToString("X8") + "]");
                    symbTab.SB_SymbTabAnaSig.AppendLine("NAME=BACAUTODP_" + uiAutoId.ToString("X8"));
                    return true;
                }
                else if (strKennerGroup == "BIN_SIG" || strKennerGroup == "MUL_SIG")
                {
                    symbTab.SB_SymbTabBinSig.AppendLine("[0x" + uiAutoId.ToString("X8") + "]");
                    symbTab.SB_SymbTabBinSig.AppendLine("NAME=BACAUTODP_" + uiAutoId.ToString("X8"));
                    return true;
                }
                else if (strKennerGroup == "ANA_PAR")
                {
                    symbTab.SB_SymbTabAnaPar.AppendLine("[0x" + uiAutoId.ToString("X8") + "]");
                    symbTab.SB_SymbTabAnaPar.AppendLine("NAME=BACAUTODP_" + uiAutoId.ToString("X8"));
                    return true;
                }
                else if (strKennerGroup == "BIN_PAR" || strKennerGroup == "MUL_PAR")
                {
                    symbTab.SB_SymbTabBinPar.AppendLine("[0x" + uiAutoId.ToString("X8") + "]");
                    symbTab.SB_SymbTabBinPar.AppendLine("NAME=BACAUTODP_" + uiAutoId.ToString("X8"));
                    return true;
                }
            }
            return false;
        }

        #region SymTab Optimierung ( Buildin werden automatisch in Liste 0 eingetragen )
        /// <summary>
        /// Erstellt eine BeschreibungsReferenz
        /// </summary>
        /// <param name="uiID">ID der Liste zu der die BachnetAttribute gehören</param>
        /// <param name="oBAC">BACnet Attribut- Objekt</param>
        /// <returns>EintragsString der zu der Liste gehört</returns>
        private string CreateAna_LISTE(uint uiID, Ixririo_BACnetXmlAtt oBAC)
        {
            return CreateAna_LISTE(uiID, oBAC.GetBACnetProp("Units"));
        }

        /// <summary>
        /// Erstellt eine BeschreibungsReferenz
        /// </summary>
        /// <param name="uiID">ID der Liste zu der die BachnetAttribute gehören</param>
        /// <param name="strUnit">Einheitenbezeichnung</param>
        /// <returns>EintragsString der zu der Liste gehört</returns>
        private string CreateAna_LISTE(uint uiID, string strUnit)
        {
            // Counters are raised before use, so the returned id is the new value. Example:
            // ListenID 5 becomes 6 and the method returns "LISTE=0x00000006".
            m_tabOptimize.ListenID++;

            ItemListen liste = new ItemListen(uiID);
            m_tabOptimize.BeschreibungsID++;
            liste.Liste.Add(m_tabOptimize.BeschreibungsID);

            BeschreibungAnalog btAnalog = new BeschreibungAnalog();
            // `GetIdUnits` also records the dimension, so it appears in the dimension description
            // section.
            uint uiUnitsID = GetIdUnits(strUnit);
            btAnalog.BACUNITID = "0x" + uiUnitsID.ToString("X8");
            m_tabOptimize.TabItemBeschreibungen.Add(m_tabOptimize.BeschreibungsID, btAnalog);

            // `Hashtable.Add` throws on a duplicate key; the increment above keeps each list id
            // new within the shared counter.
            m_tabOptimize.TabItemListen.Add(m_tabOptimize.ListenID, liste);

            // Flag setzen das diese Liste genutzt wird
            m_tabUsedListenID.Add(m_tabOptimize.ListenID, null);
            return "LISTE=0x" + m_tabOptimize.ListenID.ToString("X8");
        }

        /// <summary>
        /// Erstellt eine BeschreibungsReferenz
        /// </summary>
        /// <param name="uiID">ID der Liste zu der die BachnetAttribute gehören</param>
        /// <param name="oBAC">BACnet Attribut- Objekt</param>
        /// <returns>EintragsString der zu der Liste gehört</returns>
        private string CreateBin_LISTE(uint uiID, Ixririo_BACnetXmlAtt oBAC)
        {
            return CreateBin_LISTE(uiID, oBAC.GetBACnetProp("txt0"), oBAC.GetBACnetProp("txt1"));
        }

        /// <summary>
        /// Erstellt eine BeschreibungsReferenz
        /// </summary>
        /// <param name="uiID">ID der Liste zu der die BachnetAttribute gehören</param>
        /// <param name="str1">Text0</param>
        /// <param name="str2">Text1</param>
        /// <returns>EintragsString der zu der Liste gehört</returns>
        private string CreateBin_LISTE(uint uiID, string str1, string str2)
        {
            m_tabOptimize.ListenID++;

            ItemListen liste = new ItemListen(uiID);
            string strText0;
            // With `m_dpInfo` set (during `SymTabPM`), `TranslateEST` is given the state index;
            // before that, the plain `LangUtils.Translate` call is used.
            if (m_dpInfo != null)
                strText0 = m_dpInfo.TranslateEST(0, str1, null);
            else
                strText0 = LangUtils.Translate(str1, 2);

            // Example: "Aus" already mapped to 12 is reused; a new "Ein" raises BeschreibungsID to
            // 13 and stores both the mapping and a `BeschreibungText`.
            if (!m_tabOptimize.TabErsatztexte.ContainsKey(strText0))
            {
                m_tabOptimize.BeschreibungsID++;
                m_tabOptimize.TabErsatztexte.Add(strText0, m_tabOptimize.BeschreibungsID);
                m_tabOptimize.TabItemBeschreibungen.Add(m_tabOptimize.BeschreibungsID, new BeschreibungText(strText0));
            }

            // Read back from the table so both the new and the reused case yield the same id.
            uint uiZwschBeschreibungs_ID = (uint)m_tabOptimize.TabErsatztexte[strText0];
            liste.Liste.Add(uiZwschBeschreibungs_ID);

            string strText1;
            if (m_dpInfo != null)
                strText1 = m_dpInfo.TranslateEST(1, str2, null);
            else
                strText1 = LangUtils.Translate(str2, 2);

            if (!m_tabOptimize.TabErsatztexte.ContainsKey(strText1))
            {
                m_tabOptimize.BeschreibungsID++;
                m_tabOptimize.TabErsatztexte.Add(strText1, m_tabOptimize.BeschreibungsID);
                m_tabOptimize.TabItemBeschreibungen.Add(m_tabOptimize.BeschreibungsID, new BeschreibungText(strText1));
            }

            uiZwschBeschreibungs_ID = (uint)m_tabOptimize.TabErsatztexte[strText1];
            liste.Liste.Add(uiZwschBeschreibungs_ID);

            // The list and its used-flag are stored under the same fresh ListenID returned below.
            m_tabOptimize.TabItemListen.Add(m_tabOptimize.ListenID, liste);

            // Flag setzen das diese Liste genutzt wird
            m_tabUsedListenID.Add(m_tabOptimize.ListenID, null);
            return "LISTE=0x" + m_tabOptimize.ListenID.ToString("X8");
        }

        /// <summary>
        /// Erstellt eine BeschreibungsReferenz
        /// </summary>
        /// <param name="uiID">ID der Liste zu der die BachnetAttribute gehören</param>
        /// <param name="listES">Liste der EnumStrings</param>
        /// <returns>EintragsString der zu der Liste gehört</returns>
        private string CreateMultiState_LISTE(uint uiID, List<string> listES)
        {
            m_tabOptimize.ListenID++;

            ItemListen liste = new ItemListen(uiID);

            for (int i = 0; i < listES.Count; i++)
            {
                string strText;
                if (m_dpInfo != null)
                    strText = m_dpInfo.TranslateEST(i, listES[i], null);
                else
                    strText = LangUtils.Translate(listES[i], 2);

                // Texts are matched after translation, so two source strings that translate to the
                // same text share a description.
                if (!m_tabOptimize.TabErsatztexte.ContainsKey(strText))
                {
                    m_tabOptimize.BeschreibungsID++;
                    m_tabOptimize.TabErsatztexte.Add(strText, m_tabOptimize.BeschreibungsID);
                    m_tabOptimize.TabItemBeschreibungen.Add(m_tabOptimize.BeschreibungsID, new BeschreibungText(strText));
                }

                uint uiZwschBeschreibungs_ID = (uint)m_tabOptimize.TabErsatztexte[strText];
                liste.Liste.Add(uiZwschBeschreibungs_ID);
            }

            m_tabOptimize.TabItemListen.Add(m_tabOptimize.ListenID, liste);

            // Flag setzen das diese Liste genutzt wird
            m_tabUsedListenID.Add(m_tabOptimize.ListenID, null);

            return "LISTE=0x" + m_tabOptimize.ListenID.ToString("X8");
        }

        #endregion


        /// <summary>
        /// Erstellung der SignalSymboltable abschnitte je Anlage
        /// </summary>
        /// <param name="uiStationsNr">uint Stationsnummer</param>
        /// <param name="tabExternData">Dictionary<uint, CSaGPItemAdminObjekt> - Tabelle der "überwachenswerten" Datenpunkte</param>
        /// <param name="dpd">SaPluginInterface.DpData</param>
        /// <param name="symbTab">TempDataCpu Zwischenspeicher der ABschnittsinformationen der Symboltabelle</param>
        /// <param name="anl">Anlage</param>
        private void CreateSigDescToSymTab(uint uiStationsNr, Dictionary<uint, CSaGPItemAdminObjekt> tabExternData, SaPluginInterface.IDpData dpd, TempDataCpu symbTab, Anlage anl)
        {
            CSaGPItemDatenpunkt dp = dpd.Value as CSaGPItemDatenpunkt;
            // erzeuge Signalbeschreibung
            bool bIsExternSig = false;
            bool bIsExternPara = false;
            // The admin object's BauPlan prefix marks the point: "QuelleExternObj" sets
            // `bIsExternSig`, "ZielExternObj" sets `bIsExternPara`.
            if (tabExternData != null && tabExternData.ContainsKey(dp.Id))
            {
                bIsExternSig = tabExternData[dp.Id].BauPlan.StartsWith("QuelleExternObj");
                bIsExternPara = tabExternData[dp.Id].BauPlan.StartsWith("ZielExternObj");
            }

            // Analog signal: header, optional name, INIA start value, optional limits, archive
            // entry, unit list, text, sending station and pool mask, in this order.
            if (dp.Object_Type == BACnet_Object_Type.ANALOG_VALUE)
            {                                    // ANALOG Signal
                symbTab.SB_SymbTabAnaSig.AppendLine("[0x" + dp.ID.ToString("X8") + "]");
                // Wenn der Name nicht BACnet Typisch ist muss dieser dem Item zugewiesen werden.
                if (!SymbTabValue.IsAnaSigDefName(dp.Name, (uint)dp.ID))
                    symbTab.SB_SymbTabAnaSig.AppendLine("NAME=" + dp.Name);

                // Turns true when limits are enabled and is passed as the monitoring flag, adding
                // bit 4 to the pool mask.
                bool bUseLimits = false;
                int iArchCycleTime = 0;

                double dIniValue;
                double dMinValue;
                double dMaxValue;
                string strListe;
                Ixririo_BACnetXmlAtt oBAC = new Ixririo_BACnetXmlAtt(dp.Properties);

                dIniValue = GpConvert.ToDouble(oBAC.GetBACnetProp("IniValue"));
                SymbTabValue.AddExpressionToSymtab(symbTab.SB_SymbTabAnaSig, "INIA", (object)dIniValue);

                // UGWA and OGWA are written only when Limit_Enable converts to true.
                if (GpConvert.ToBool(oBAC.GetBACnetProp("Limit_Enable")))
                {
                    bUseLimits = true;
                    #region Limits angeben
                    dMinValue = GpConvert.ToDouble(oBAC.GetBACnetProp("Low_Limit"));
                    dMaxValue = GpConvert.ToDouble(oBAC.GetBACnetProp("High_Limit"));
                    SymbTabValue.AddExpressionToSymtab(symbTab.SB_SymbTabAnaSig, "UGWA", (object)dMinValue);
                    SymbTabValue.AddExpressionToSymtab(symbTab.SB_SymbTabAnaSig, "OGWA", (object)dMaxValue);
                    #endregion
                }

                // Archiving is set only for points with station 0, i.e. not received from another
                // station. Each archived point is also numbered into the log-data list, e.g. the
                // third archived one as "3=0x...".
                if (uiStationsNr == 0 && GpConvert.ToBool(oBAC.GetBACnetProp("Arch")))
                {
                    // 0 = kein Arch; sonst kann der JAVA Client nicht speichern!
                    iArchCycleTime = GpConvert.ToInt(oBAC.GetBACnetProp("ArchTimeCycle"));
                    // muss im Item selbst angegeben werden, da es pro Gerät 5 Gruppen mit der Basiszeit gibt
                    SymbTabValue.AddExpressionToSymtab(symbTab.SB_SymbTabAnaSig, "ARCH", (object)iArchCycleTime);

                    symbTab.uiNumItemLogData++;
                    symbTab.SB_SymbTabLogData.AppendLine(symbTab.uiNumItemLogData.ToString() + "=0x" + dp.ID.ToString("X8"));
                }
                // Liste finden und im Signal zuordnen
                strListe = CreateAna_LISTE((uint)dp.ID, oBAC.GetBACnetProp("Units"));
                // The LISTE line points to a fresh single-entry list holding this signal's unit
                // description.
                symbTab.SB_SymbTabAnaSig.AppendLine(strListe);
                // Zusatztext
                string strText = LangUtils.TranslateCond(dp.Kommentar);

                // TEXT is written only for points used with SSM and with a comment that is not
                // blank after translation.
                if (dpd.IsUsedWithSSM && strText.Trim().Length > 0)
                    symbTab.SB_SymbTabAnaSig.AppendLine("TEXT=" + strText);

                // A non-zero station marks a point received from that station; local points get no
                // STATION line.
                if (uiStationsNr != 0)
                    symbTab.SB_SymbTabAnaSig.AppendLine("STATION=" + uiStationsNr.ToString());

                // Argument order maps "ZielExternObj" to the read flag (16|2) and
                // "QuelleExternObj" to the read/write flag (8|2). Example: Quelle, no export,
                // limits on gives 1|2|8|4 = 15.
                string strPoolMask = CreatePoolMaskString(bIsExternPara, bIsExternSig, oBAC.Export, bUseLimits);
                if (strPoolMask.Length > 0)
                    symbTab.SB_SymbTabAnaSig.AppendLine(strPoolMask);

                // The signal count and the MP count go up together; the MP line uses the new MP
                // count as its key, e.g. "7=0x...".
                symbTab.uiNumItemSig++;
                symbTab.uiNumItemMP++;
                symbTab.SB_SymbTabMP.AppendLine(symbTab.uiNumItemMP.ToString() + "=0x" + dp.ID.ToString("X8"));
            }
            else if (dp.Object_Type == BACnet_Object_Type.BINARY_VALUE)
            {             // BINARY Signal
                // Binary signal: same order as analog, with INIB and an optional alarm value GWB
                // instead of limits.
                symbTab.SB_SymbTabBinSig.AppendLine("[0x" + dp.ID.ToString("X8") + "]");
                // Wenn der Name nicht BACnet Typisch ist muss dieser dem Item zugewiesen werden.
                if (!SymbTabValue.IsBinSigDefName(dp.Name, (uint)dp.ID))
                    symbTab.SB_SymbTabBinSig.AppendLine("NAME=" + dp.Name);

                int iIniValue;
                int iArchCycleTime = 0;
                // True when Alarm_Value_Enable is set; passed as the monitoring flag of the pool
                // mask.
                bool bIsSetMask = false;
                int iSetMask = 0;   // Lampenprüfung

                string strListe;
                Ixririo_BACnetXmlAtt oBAC = new Ixririo_BACnetXmlAtt(dp.Properties);


                iIniValue = GpConvert.ToInt(oBAC.GetBACnetProp("IniValue"));
                SymbTabValue.AddExpressionToSymtab(symbTab.SB_SymbTabBinSig, "INIB", (object)iIniValue);

                if (GpConvert.ToBool(oBAC.GetBACnetProp("Alarm_Value_Enable")))
                {
                    bIsSetMask = true;

                    // An empty Alarm_Value writes GWB=1; otherwise the property is converted to an
                    // integer.
                    string strSetMask = oBAC.GetBACnetProp("Alarm_Value");
                    if (strSetMask.Length == 0)
                    {
                        // 1 ist Default-Wert für das BinItem
                        SymbTabValue.AddExpressionToSymtab(symbTab.SB_SymbTabBinSig, "GWB", (object)1);
                    }
                    else
                    {
                        iSetMask = GpConvert.ToInt(oBAC.GetBACnetProp("Alarm_Value"));
                        SymbTabValue.AddExpressionToSymtab(symbTab.SB_SymbTabBinSig, "GWB", (object)iSetMask);
                    }
                }
                if (uiStationsNr == 0 && GpConvert.ToBool(oBAC.GetBACnetProp("Arch")))
                {
                    // 0 = kein Arch; sonst kann der JAVA Client nicht speichern!
                    iArchCycleTime = GpConvert.ToInt(oBAC.GetBACnetProp("ArchTimeCycle"));
                    // muss im Item selbst angegeben werden, da es pro Gerät 5 Gruppen mit der Basiszeit gibt
                    SymbTabValue.AddExpressionToSymtab(symbTab.SB_SymbTabBinSig, "ARCH", (object)iArchCycleTime);

                    symbTab.uiNumItemLogData++;
                    symbTab.SB_SymbTabLogData.AppendLine(symbTab.uiNumItemLogData.ToString() + "=0x" + dp.ID.ToString("X8"));
                }
                // Liste finden und im Signal zuordnen
                strListe = CreateBin_LISTE((uint)dp.ID, oBAC);
                symbTab.SB_SymbTabBinSig.AppendLine(strListe);
                // Zusatztext
                string strText = LangUtils.TranslateCond(dp.Kommentar);

                if (dpd.IsUsedWithSSM && strText.Trim().Length > 0)
                    symbTab.SB_SymbTabBinSig.AppendLine("TEXT=" + strText);

                if (uiStationsNr != 0)
                    symbTab.SB_SymbTabBinSig.AppendLine("STATION=" + uiStationsNr.ToString());

                // The alarm flag, not a limit flag, decides bit 4 here.
                string strPoolMask = CreatePoolMaskString(bIsExternPara, bIsExternSig, oBAC.Export, bIsSetMask);
                if (strPoolMask.Length > 0)
                    symbTab.SB_SymbTabBinSig.AppendLine(strPoolMask);

                symbTab.uiNumItemSig++;
                symbTab.uiNumItemMP++;
                symbTab.SB_SymbTabMP.AppendLine(symbTab.uiNumItemMP.ToString() + "=0x" + dp.ID.ToString("X8"));
            }
            else if ((int)dp.Object_Type == 403)
            {    // Scheduler
                // Items with type code 403 leave the symbol table untouched and are not counted.
                return;
            }
            else if (dp.Object_Type == BACnet_Object_Type.MULTISTATE_VALUE)
            {    // MULTISTATE VALUE
                // Multistate signals go into the binary-signal buffer, with BGM and INIM and no
                // alarm value.
                symbTab.SB_SymbTabBinSig.AppendLine("[0x" + dp.ID.ToString("X8") + "]");
                // Wenn der Name nicht BACnet Typisch ist muss dieser dem Item zugewiesen werden.
                if (!SymbTabValue.IsMultiStateSigDefName(dp.Name, (uint)dp.ID))
                    symbTab.SB_SymbTabBinSig.AppendLine("NAME=" + dp.Name);

                int iArchCycleTime = 0;

                string strListe;
                Ixririo_BACnetXmlAtt oBAC = new Ixririo_BACnetXmlAtt(dp.Properties);
                BACnetAttList plistTexte = oBAC.GetBACnetPropMultiStateTxtList();
                // MaxValue eintragen
                uint uiMaxValue = (uint)plistTexte.Size - 1;
                SymbTabValue.AddExpressionToSymtab(symbTab.SB_SymbTabBinSig, "BGM", (object)uiMaxValue);

                int iIniValue = GpConvert.ToInt(oBAC.GetBACnetProp("IniValue"));
                SymbTabValue.AddExpressionToSymtab(symbTab.SB_SymbTabBinSig, "INIM", (object)iIniValue);

                if (uiStationsNr == 0 && GpConvert.ToBool(oBAC.GetBACnetProp("Arch")))
                {
                    // 0 = kein Arch; sonst kann der JAVA Client nicht speichern!
                    iArchCycleTime = GpConvert.ToInt(oBAC.GetBACnetProp("ArchTimeCycle"));
                    // muss im Item selbst angegeben werden, da es pro Gerät 5 Gruppen mit der Basiszeit gibt
                    SymbTabValue.AddExpressionToSymtab(symbTab.SB_SymbTabBinSig, "ARCH", (object)iArchCycleTime);

                    symbTab.uiNumItemLogData++;
                    symbTab.SB_SymbTabLogData.AppendLine(symbTab.uiNumItemLogData.ToString() + "=0x" + dp.ID.ToString("X8"));
                }

                // Liste finden und im Signal zuordnen
                strListe = CreateMultiState_LISTE((uint)dp.ID, plistTexte.ToStringList());

                symbTab.SB_SymbTabBinSig.AppendLine(strListe);
                // Zusatztext
                string strText = LangUtils.TranslateCond(dp.Kommentar);

                if (dpd.IsUsedWithSSM && strText.Trim().Length > 0)
                    symbTab.SB_SymbTabBinSig.AppendLine("TEXT=" + strText);

                if (uiStationsNr != 0)
                    symbTab.SB_SymbTabBinSig.AppendLine("STATION=" + uiStationsNr.ToString());

                // Multistate signals never add the monitoring bit.
                string strPoolMask = CreatePoolMaskString(bIsExternPara, bIsExternSig, oBAC.Export, false);
                if (strPoolMask.Length > 0)
                    symbTab.SB_SymbTabBinSig.AppendLine(strPoolMask);

                symbTab.uiNumItemSig++;
                symbTab.uiNumItemMP++;
                symbTab.SB_SymbTabMP.AppendLine(symbTab.uiNumItemMP.ToString() + "=0x" + dp.ID.ToString("X8"));
            }
            else if ((int)dp.Object_Type == 430)
            {    // Schalter-Liste,
                // Type 430 always writes NAME, with no default-name test. Alarm_Value is converted
                // without the empty check, and the pool mask ignores the extern flags. The item is
                // additionally numbered into the calendar/schedule list.
                symbTab.SB_SymbTabBinSig.AppendLine("[0x" + dp.ID.ToString("X8") + "]");
                symbTab.SB_SymbTabBinSig.AppendLine("NAME=" + dp.Name);

                int iIniValue;
                int iArchCycleTime = 0;
                bool bIsSetMask = false;
                int iSetMask = 0;   // Lampenprüfung
                string strListe;
                Ixririo_BACnetXmlAtt oBAC = new Ixririo_BACnetXmlAtt(dp.Properties);

                iIniValue = GpConvert.ToInt(oBAC.GetBACnetProp("IniValue"));
                SymbTabValue.AddExpressionToSymtab(symbTab.SB_SymbTabBinSig, "INIB", (object)iIniValue);

                if (GpConvert.ToBool(oBAC.GetBACnetProp("Alarm_Value_Enable")))
                {
                    bIsSetMask = true;
                    iSetMask = GpConvert.ToInt(oBAC.GetBACnetProp("Alarm_Value"));
                    SymbTabValue.AddExpressionToSymtab(symbTab.SB_SymbTabBinSig, "GWB", (object)iSetMask);
                }
                if (uiStationsNr == 0 && GpConvert.ToBool(oBAC.GetBACnetProp("Arch")))
                {
                    // 0 = kein Arch; sonst kann der JAVA Client nicht speichern!
                    iArchCycleTime = GpConvert.ToInt(oBAC.GetBACnetProp("ArchTimeCycle"));
                    // muss im Item selbst angegeben werden, da es pro Gerät 5 Gruppen mit der Basiszeit gibt
                    SymbTabValue.AddExpressionToSymtab(symbTab.SB_SymbTabBinSig, "ARCH", (object)iArchCycleTime);

                    symbTab.uiNumItemLogData++;
                    symbTab.SB_SymbTabLogData.AppendLine(symbTab.uiNumItemLogData.ToString() + "=0x" + dp.ID.ToString("X8"));
                }
                // Liste finden und im Signal zuordnen
                strListe = CreateBin_LISTE((uint)dp.ID, oBAC);
                symbTab.SB_SymbTabBinSig.AppendLine(strListe);
                // Zusatztext
                string strText = LangUtils.TranslateCond(dp.Kommentar);

                if (dpd.IsUsedWithSSM && strText.Trim().Length > 0)
                    symbTab.SB_SymbTabBinSig.AppendLine("TEXT=" + strText);

                if (uiStationsNr != 0)
                    symbTab.SB_SymbTabBinSig.AppendLine("STATION=" + uiStationsNr.ToString());

                // Extern flags are passed as false, so only export and alarm can change the mask.
                string strPoolMask = CreatePoolMaskString(false, false, oBAC.Export, bIsSetMask);
                if (strPoolMask.Length > 0)
                    symbTab.SB_SymbTabBinSig.AppendLine(strPoolMask);
                symbTab.uiNumItemSig++;
                symbTab.uiNumItemMP++;
                symbTab.SB_SymbTabMP.AppendLine(symbTab.uiNumItemMP.ToString() + "=0x" + dp.ID.ToString("X8"));
                // Same counter as the schedules and calendars that `SymTabPM` adds later, so
                // numbering continues across all three kinds.
                symbTab.uiNumItemCalSched++;
                symbTab.SB_SymbTabCalSched.AppendLine(symbTab.uiNumItemCalSched.ToString() + "=0x" + dp.ID.ToString("X8"));
            }
        }

        /// <summary>
        /// Erstellung der PARAMETERSymboltable abschnitte je Anlage
        /// </summary>
        /// <param name="tabExternData">Tabelle externer Datenpunkte</param>
        /// <param name="dpd">DpData zum Parameter</param>
        /// <param name="iUTC">aktuelle Weltzeit des Gerätes (in sec seit 1.1.1970)</param>
        /// <param name="tabPara">Tabelle der Parameter mit ihren Zielen</param>
        /// <param name="symbTab">TempDataCpu Zwischenspeicher der ABschnittsinformationen der Symboltabelle</param>
        /// <param name="anl">Anlage</param>
        /// <param name="uiPlanID">Id des Planes</param>
        private void CreateParaDescToSymTab(Dictionary<uint, object> tabExternData, SaPluginInterface.IDpData dpd, uint iUTC, Hashtable tabPara, TempDataCpu symbTab, Anlage anl, uint uiPlanID)
        {
            CSaGPItemParameter para = dpd.Value as CSaGPItemParameter;
            // erzeuge Parameter Beschreibung
            bool bIsExternParaRO = false;
            bool bIsExternParaRW = false;
            // Any entry for the parameter in the extern table sets the read/write flag; the
            // read-only flag is passed as false throughout.
            if (tabExternData != null && tabExternData.ContainsKey(para.Id))
            {
                bIsExternParaRW = true;
            }

            if (para.Object_Type == BACnet_Object_Type.ANALOG_VALUE)
            {                                    // Analog Parameter
                symbTab.SB_SymbTabAnaPar.AppendLine("[0x" + para.ID.ToString("X8") + "]");
                // Wenn der Name nicht BACnet Typisch ist muss dieser dem Item zugewiesen werden.
                if (!SymbTabValue.IsAnaParDefName(para.Name, para.ID))
                    symbTab.SB_SymbTabAnaPar.AppendLine("NAME=" + para.Name);

                // PM holds the plan passed in by the caller. Since the caller describes each
                // parameter once, this is the first plan in priority order that lists it.
                symbTab.SB_SymbTabAnaPar.AppendLine("PM=0x" + uiPlanID.ToString("X8"));

                // The present value is used only when boxed as a double; anything else writes PWA
                // 0.0.
                object valPresValue = para.Present_Value;
                if (valPresValue != null && valPresValue is double)
                {
                    SymbTabValue.AddExpressionToSymtab(symbTab.SB_SymbTabAnaPar, "PWA", (object)valPresValue);
                }
                else
                {
                    SymbTabValue.AddExpressionToSymtab(symbTab.SB_SymbTabAnaPar, "PWA", (object)0.0);
                }

                double dMinValue;
                double dMaxValue;
                string strListe;
                Ixririo_BACnetXmlAtt oBAC = new Ixririo_BACnetXmlAtt(para.Properties);

                // UBGA and OBGA come from the Min/Max_Pres_Value properties and are written
                // unconditionally, unlike the signal limits.
                dMinValue = GpConvert.ToDouble(oBAC.GetBACnetProp("Min_Pres_Value"));
                dMaxValue = GpConvert.ToDouble(oBAC.GetBACnetProp("Max_Pres_Value"));
                SymbTabValue.AddExpressionToSymtab(symbTab.SB_SymbTabAnaPar, "UBGA", (object)dMinValue);
                SymbTabValue.AddExpressionToSymtab(symbTab.SB_SymbTabAnaPar, "OBGA", (object)dMaxValue);

                // Liste finden und im Signal zuordnen
                strListe = CreateAna_LISTE(para.ID, oBAC);
                symbTab.SB_SymbTabAnaPar.AppendLine(strListe);

                string strPoolMask = CreatePoolMaskString(bIsExternParaRO, bIsExternParaRW, oBAC.Export, false);
                if (strPoolMask.Length > 0)
                    symbTab.SB_SymbTabAnaPar.AppendLine(strPoolMask);

                // ZEIT carries the parameter's change time as formatted by `WertGeaendert`.
                symbTab.SB_SymbTabAnaPar.AppendLine("ZEIT=" + para.WertGeaendert);

                // A missing entry gives null from the Hashtable indexer and null from the `as`
                // cast. `ConvertTabZieleToEnumString` then returns "" and no ZIELE line is
                // written.
                string strZiele = ConvertTabZieleToEnumString(tabPara[para.ID] as Hashtable);
                if (strZiele.Length > 0)
                    symbTab.SB_SymbTabAnaPar.AppendLine("ZIELE=" + strZiele);
                // Zusatztext
                string strText = LangUtils.TranslateCond(para.Kommentar);

                if (dpd.IsUsedWithSSM && strText.Trim().Length > 0)
                    symbTab.SB_SymbTabAnaPar.AppendLine("TEXT=" + strText);

                symbTab.uiNumItemPar++;
                symbTab.uiNumItemMP++;
                symbTab.SB_SymbTabMP.AppendLine(symbTab.uiNumItemMP.ToString() + "=0x" + para.ID.ToString("X8"));
            }
            else if (para.Object_Type == BACnet_Object_Type.BINARY_VALUE)
            {             // Binary Parameter
                symbTab.SB_SymbTabBinPar.AppendLine("[0x" + para.ID.ToString("X8") + "]");
                // Wenn der Name nicht BACnet Typisch ist muss dieser dem Item zugewiesen werden.
                if (!SymbTabValue.IsBinParDefName(para.Name, para.ID))
                    symbTab.SB_SymbTabBinPar.AppendLine("NAME=" + para.Name);

                symbTab.SB_SymbTabBinPar.AppendLine("PM=0x" + uiPlanID.ToString("X8"));

                // `Present_Value` must not be null here, since `ToString` is called on it before
                // conversion.
                uint uiIniValue = GpConvert.ToUInt(para.Present_Value.ToString());
                SymbTabValue.AddExpressionToSymtab(symbTab.SB_SymbTabBinPar, "PWB", (object)uiIniValue);

                string strListe;
                Ixririo_BACnetXmlAtt oBAC = new Ixririo_BACnetXmlAtt(para.Properties);

                strListe = CreateBin_LISTE(para.ID, oBAC);
                symbTab.SB_SymbTabBinPar.AppendLine(strListe);

                string strPoolMask = CreatePoolMaskString(bIsExternParaRO, bIsExternParaRW, oBAC.Export, false);
                if (strPoolMask.Length > 0)
                    symbTab.SB_SymbTabBinPar.AppendLine(strPoolMask);

                symbTab.SB_SymbTabBinPar.AppendLine("ZEIT=" + para.WertGeaendert);

                string strZiele = ConvertTabZieleToEnumString(tabPara[para.ID] as Hashtable);
                if (strZiele.Length > 0)
                    symbTab.SB_SymbTabBinPar.AppendLine("ZIELE=" + strZiele);
                // Zusatztext
                string strText = LangUtils.TranslateCond(para.Kommentar);

                if (dpd.IsUsedWithSSM && strText.Trim().Length > 0)
                    symbTab.SB_SymbTabBinPar.AppendLine("TEXT=" + strText);

                symbTab.uiNumItemPar++;
                symbTab.uiNumItemMP++;
                symbTab.SB_SymbTabMP.AppendLine(symbTab.uiNumItemMP.ToString() + "=0x" + para.ID.ToString("X8"));
            }
            else if ((int)para.Object_Type == 403)
            {    // Scheduler
                return;
            }
            else if (para.Object_Type == BACnet_Object_Type.MULTISTATE_VALUE)
            {    // Multistate Parameter
                // The text list is read before the header because BGM and the list entry both need
                // it.
                Ixririo_BACnetXmlAtt oBAC = new Ixririo_BACnetXmlAtt(para.Properties);
                BACnetAttList plistTexte = oBAC.GetBACnetPropMultiStateTxtList();

                symbTab.SB_SymbTabBinPar.AppendLine("[0x" + para.ID.ToString("X8") + "]");
                // Wenn der Name nicht BACnet Typisch ist muss dieser dem Item zugewiesen werden.
                if (!SymbTabValue.IsMultiStateParDefName(para.Name, para.ID))
                    symbTab.SB_SymbTabBinPar.AppendLine("NAME=" + para.Name);

                symbTab.SB_SymbTabBinPar.AppendLine("PM=0x" + uiPlanID.ToString("X8"));

                // Same rule as for signals: four texts give BGM=3.
                uint uiMaxValue = (uint)plistTexte.Size - 1;
                SymbTabValue.AddExpressionToSymtab(symbTab.SB_SymbTabBinPar, "BGM", (object)uiMaxValue);

                uint uiIniValue = GpConvert.ToUInt(para.Present_Value.ToString());
                SymbTabValue.AddExpressionToSymtab(symbTab.SB_SymbTabBinPar, "PWM", (object)uiIniValue);

                string strListe = CreateMultiState_LISTE(para.ID, plistTexte.ToStringList());
                symbTab.SB_SymbTabBinPar.AppendLine(strListe);

                string strPoolMask = CreatePoolMaskString(bIsExternParaRO, bIsExternParaRW, oBAC.Export, false);
                if (strPoolMask.Length > 0)
                    symbTab.SB_SymbTabBinPar.AppendLine(strPoolMask);

                symbTab.SB_SymbTabBinPar.AppendLine("ZEIT=" + para.WertGeaendert);

                string strZiele = ConvertTabZieleToEnumString(tabPara[para.ID] as Hashtable);
                if (strZiele.Length > 0)
                    symbTab.SB_SymbTabBinPar.AppendLine("ZIELE=" + strZiele);
                // Zusatztext
                string strText = LangUtils.TranslateCond(para.Kommentar);

                if (dpd.IsUsedWithSSM && strText.Trim().Length > 0)
                    symbTab.SB_SymbTabBinPar.AppendLine("TEXT=" + strText);

                symbTab.uiNumItemPar++;
                symbTab.uiNumItemMP++;
                symbTab.SB_SymbTabMP.AppendLine(symbTab.uiNumItemMP.ToString() + "=0x" + para.ID.ToString("X8"));
            }
            else if ((int)para.Object_Type == 400)
            {    // Analog-Listen-Parameter
                // If the value is not a `CSaGPItemListenParameter`, nothing is written and nothing
                // is counted.
                CSaGPItemListenParameter lparaA = dpd.Value as CSaGPItemListenParameter;
                if (lparaA != null)
                {
                    TabParaField ptabWert_Para = lparaA.WerteFeld;
                    // der selbe oder anderer Name insb. des Kommentars kann nur für den
                    // nächsten Durchlauf in der Hashtable hinterlegt werden
                    symbTab.SB_SymbTabAnaPar.AppendLine("[0x" + lparaA.ID.ToString("X8") + "]");
                    // Header section of the list parameter: "0=" holds the item count, then each
                    // item id is keyed by its 1-based index. Example: 3 items give "0=3",
                    // "1=0x...", "2=0x...", "3=0x...".
                    symbTab.SB_SymbTabAnaPar.AppendLine("0=" + ptabWert_Para.NumItem);
                    // The `TabParaField` indexer is used 1-based, from 1 to NumItem inclusive.
                    for (uint j = 1; j <= ptabWert_Para.NumItem; j++)
                    {
                        TabParaFieldItem item = ptabWert_Para[j] as TabParaFieldItem;
                        symbTab.SB_SymbTabAnaPar.AppendLine(j + "=0x" + item.ItemId.ToString("X8"));
                    }
                    // für jede Listenausprägung die Parameter anhängen
                    for (uint iList = 1; iList <= ptabWert_Para.NumItem; iList++)
                    {
                        // Each item gets its own section; only the first one also carries name,
                        // plan, range, list, targets and pool of the whole list parameter.
                        TabParaFieldItem item = ptabWert_Para[iList] as TabParaFieldItem;
                        symbTab.SB_SymbTabAnaPar.AppendLine("[0x" + item.ItemId.ToString("X8") + "]");

                        if (iList == 1)
                        {
                            // das erste innerhalb dieser Schleife wird über die Property im gleichen Objekt abgelegt
                            // Wenn der Name nicht BACnet Typisch ist muss dieser dem Item zugewiesen werden.
                            if (!SymbTabValue.IsAnaParListDefName(lparaA.Name, lparaA.ID))
                                symbTab.SB_SymbTabAnaPar.AppendLine("NAME=" + lparaA.Name);

                            symbTab.SB_SymbTabAnaPar.AppendLine("PM=0x" + uiPlanID.ToString("X8"));

                            Ixririo_BACnetXmlAtt oBAC = new Ixririo_BACnetXmlAtt(lparaA.Properties);
                            string strListe;

                            double dMinValue = GpConvert.ToDouble(oBAC.GetBACnetProp("Min_Pres_Value"));
                            double dMaxValue = GpConvert.ToDouble(oBAC.GetBACnetProp("Max_Pres_Value"));
                            SymbTabValue.AddExpressionToSymtab(symbTab.SB_SymbTabAnaPar, "UBGA", (object)dMinValue);
                            SymbTabValue.AddExpressionToSymtab(symbTab.SB_SymbTabAnaPar, "OBGA", (object)dMaxValue);

                            // The analog list is keyed by the first item's id here, while the
                            // multistate list uses the list parameter's id.
                            strListe = CreateAna_LISTE(item.ItemId, oBAC);
                            symbTab.SB_SymbTabAnaPar.AppendLine(strListe);

                            // Targets are looked up by the list parameter's id. When exported, a
                            // literal POOL=3 follows (IS_LOCAL | CAN_BE_EXPORTED in
                            // `CreatePoolMaskString` terms), so extern flags do not apply to list
                            // parameters.
                            string strZiele = ConvertTabZieleToEnumString(tabPara[lparaA.ID] as Hashtable);
                            if (strZiele.Length > 0)
                                symbTab.SB_SymbTabAnaPar.AppendLine("ZIELE=" + strZiele);

                            // alle haben den Internal - Pool
                            if (oBAC.Export)
                                SymbTabValue.AddExpressionToSymtab(symbTab.SB_SymbTabAnaPar, "POOL", (object)3);
                        }
                        // Attribute den jeden Ausprägung werden hier angehängt
                        if (item.Wert.Length > 0)
                        {
                            // Each item writes its own PWA; an empty value text writes 0.0 instead
                            // of being converted.
                            SymbTabValue.AddExpressionToSymtab(symbTab.SB_SymbTabAnaPar, "PWA", (object)GpConvert.ToDouble(item.Wert));
                        }
                        else
                        {
                            SymbTabValue.AddExpressionToSymtab(symbTab.SB_SymbTabAnaPar, "PWA", (object)0.0);
                        }

                        symbTab.SB_SymbTabAnaPar.AppendLine("ZEIT=" + item.WertGeaendert);
                    }

                    // Counted once per list parameter, not per item, and the MP list gets only the
                    // list parameter's id.
                    symbTab.uiNumItemPar++;
                    symbTab.uiNumItemMP++;
                    symbTab.SB_SymbTabMP.AppendLine(symbTab.uiNumItemMP.ToString() + "=0x" + lparaA.ID.ToString("X8"));
                }
            }
            else if ((int)para.Object_Type == 401)
            {    // Binär-Listen-Parameter
                // Binary list parameter: same layout as the analog one, with a binary text list
                // and PWB values.
                CSaGPItemListenParameter lparaB = dpd.Value as CSaGPItemListenParameter;

                if (lparaB != null)
                {
                    TabParaField ptabWert_Para = lparaB.WerteFeld;
                    // der selbe oder anderer Name insb. des Kommentars kann nur für den
                    // nächsten Durchlauf in der Hashtable hinterlegt werden
                    symbTab.SB_SymbTabBinPar.AppendLine("[0x" + lparaB.ID.ToString("X8") + "]");
                    symbTab.SB_SymbTabBinPar.AppendLine("0=" + ptabWert_Para.NumItem);
                    for (uint i = 1; i <= ptabWert_Para.NumItem; i++)
                    {
                        TabParaFieldItem item = ptabWert_Para[i] as TabParaFieldItem;
                        symbTab.SB_SymbTabBinPar.AppendLine(i + "=0x" + item.ItemId.ToString("X8"));
                    }
                    // für jede Listenausprägung die Parameter anhängen
                    for (uint i = 1; i <= ptabWert_Para.NumItem; i++)
                    {
                        TabParaFieldItem item = ptabWert_Para[i] as TabParaFieldItem;
                        symbTab.SB_SymbTabBinPar.AppendLine("[0x" + item.ItemId.ToString("X8") + "]");
                        if (i == 1)
                        {
                            // das erste innerhalb dieser Schleife wird über die Property im gleichen Objekt abgelegt
                            // Wenn der Name nicht BACnet Typisch ist muss dieser dem Item zugewiesen werden.
                            if (!SymbTabValue.IsBinParListDefName(lparaB.Name, lparaB.ID))
                                symbTab.SB_SymbTabBinPar.AppendLine("NAME=" + lparaB.Name);
                            symbTab.SB_SymbTabBinPar.AppendLine("PM=0x" + uiPlanID.ToString("X8"));
                            Ixririo_BACnetXmlAtt oBAC = new Ixririo_BACnetXmlAtt(lparaB.Properties);

                            symbTab.SB_SymbTabBinPar.AppendLine(CreateBin_LISTE(item.ItemId, oBAC));

                            string strZiele = ConvertTabZieleToEnumString(tabPara[lparaB.ID] as Hashtable);
                            if (strZiele.Length > 0)
                                symbTab.SB_SymbTabBinPar.AppendLine("ZIELE=" + strZiele);

                            // alle haben den Internal - Pool
                            if (oBAC.Export)
                                SymbTabValue.AddExpressionToSymtab(symbTab.SB_SymbTabBinPar, "POOL", (object)3);
                        }
                        // Attribute den jeden Ausprägung werden hier angehängt
                        if (item.Wert.Length > 0)
                        {
                            // Binary item values are converted to int; empty values write 0.
                            SymbTabValue.AddExpressionToSymtab(symbTab.SB_SymbTabBinPar, "PWB", (object)GpConvert.ToInt(item.Wert));
                        }
                        else
                        {
                            SymbTabValue.AddExpressionToSymtab(symbTab.SB_SymbTabBinPar, "PWB", (object)0);
                        }

                        symbTab.SB_SymbTabBinPar.AppendLine("ZEIT=" + item.WertGeaendert);
                    }
                    symbTab.uiNumItemPar++;
                    symbTab.uiNumItemMP++;
                    symbTab.SB_SymbTabMP.AppendLine(symbTab.uiNumItemMP.ToString() + "=0x" + lparaB.ID.ToString("X8"));
                }
            }
            else if ((int)para.Object_Type == 404)
            {    // Scheduler
                // Type code 404 writes nothing.
                return;
            }
            else if ((int)para.Object_Type == 402)
            {    // Multistate Listen-Parameter
                // Multistate list parameter: same layout, with BGM from the state texts and PWM
                // values.
                CSaGPItemListenParameter lparaM = dpd.Value as CSaGPItemListenParameter;

                if (lparaM != null)
                {
                    Ixririo_BACnetXmlAtt oBAC = new Ixririo_BACnetXmlAtt(lparaM.Properties);
                    TabParaField ptabWert_Para = lparaM.WerteFeld;
                    BACnetAttList plistTexte = oBAC.GetBACnetPropMultiStateTxtList();

                    // der selbe oder anderer Name insb. des Kommentars kann nur für den
                    // nächsten Durchlauf in der Hashtable hinterlegt werden
                    symbTab.SB_SymbTabBinPar.AppendLine("[0x" + lparaM.ID.ToString("X8") + "]");
                    symbTab.SB_SymbTabBinPar.AppendLine("0=" + ptabWert_Para.NumItem);
                    for (uint uiL = 1; uiL <= ptabWert_Para.NumItem; uiL++)
                    {
                        TabParaFieldItem item = ptabWert_Para[uiL] as TabParaFieldItem;
                        symbTab.SB_SymbTabBinPar.AppendLine(uiL + "=0x" + item.ItemId.ToString("X8"));
                    }
                    // für jede Listenausprägung die Parameter anhängen
                    for (uint uiL = 1; uiL <= ptabWert_Para.NumItem; uiL++)
                    {
                        TabParaFieldItem item = ptabWert_Para[uiL] as TabParaFieldItem;
                        symbTab.SB_SymbTabBinPar.AppendLine("[0x" + item.ItemId.ToString("X8") + "]");

                        if (uiL == 1)
                        {
                            // das erste innerhalb dieser Schleife wird über die Property im gleichen Objekt abgelegt
                            // Wenn der Name nicht BACnet Typisch ist muss dieser dem Item zugewiesen werden.
                            if (!SymbTabValue.IsMultiStateParListDefName(lparaM.Name, lparaM.ID))
                                symbTab.SB_SymbTabBinPar.AppendLine("NAME=" + lparaM.Name);

                            symbTab.SB_SymbTabBinPar.AppendLine("PM=0x" + uiPlanID.ToString("X8"));

                            // BGM from the shared text list, e.g. three texts give 2.
                            uint uiMaxValue = (uint)plistTexte.Size - 1;
                            SymbTabValue.AddExpressionToSymtab(symbTab.SB_SymbTabBinPar, "BGM", (object)uiMaxValue);

                            // The multistate list is keyed by the list parameter's id, not the
                            // item's.
                            symbTab.SB_SymbTabBinPar.AppendLine(CreateMultiState_LISTE(lparaM.ID, plistTexte.ToStringList()));

                            string strZiele = ConvertTabZieleToEnumString(tabPara[lparaM.ID] as Hashtable);
                            if (strZiele.Length > 0)
                                symbTab.SB_SymbTabBinPar.AppendLine("ZIELE=" + strZiele);

                            // alle haben den Internal - Pool
                            if (oBAC.Export)
                                SymbTabValue.AddExpressionToSymtab(symbTab.SB_SymbTabBinPar, "POOL", (object)3);
                        }
                        // Attribute den jeden Ausprägung werden hier angehängt
                        if (item.Wert.Length > 0)
                        {
                            // Multistate item values are converted to uint; empty values write an
                            // explicit `UInt32` 0.
                            SymbTabValue.AddExpressionToSymtab(symbTab.SB_SymbTabBinPar, "PWM", (object)GpConvert.ToUInt(item.Wert));
                        }
                        else
                        {
                            SymbTabValue.AddExpressionToSymtab(symbTab.SB_SymbTabBinPar, "PWM", (object)(UInt32)0);
                        }

                        symbTab.SB_SymbTabBinPar.AppendLine("ZEIT=" + item.WertGeaendert);
                    }
                    symbTab.uiNumItemPar++;
                    symbTab.uiNumItemMP++;
                    symbTab.SB_SymbTabMP.AppendLine(symbTab.uiNumItemMP.ToString() + "=0x" + lparaM.ID.ToString("X8"));
                }
            }
        }

        /// <summary>
        /// Erstellt aus den Planimages die Symtabelle
        /// </summary>
        /// <param name="uiCpuID">CPU-Id entspricht der CPU-Datenbasis-Index</param>
        /// <param name="uiLogAdr">Logische Adresse der CPU gleichzeitig die der Stationsnummer</param>
        /// <param name="infoHw">IdInformationen aus der Hardwarekonfiguration</param>
        /// <param name="iUTC">die aktuelle Weltzeit des Geräte um ein Auszuwerten</param>
        /// <returns>Zwischenspeicher mit den erstellten Abschnitten der Symboltabelle</returns>
        private TempDataCpu SymTabPM(uint uiCpuID, uint uiLogAdr, HwInfo infoHw, uint iUTC)
        {
            // Messages go to `m_sbMessages`, which `CreateSymTabPM` cleared just before.
            WriteLineToMessages("SymTab PM erstellen ...");

            // Zeitmessungen Anzeigen
            CalcTimeSpan csp = new CalcTimeSpan();
            // `spPhase` is restarted with Start at each phase and its split time logged; `spBlock`
            // times one plan; `csp` timer 1 gives the total at the end.
            Stopwatch spPhase = new Stopwatch();
            Stopwatch spBlock = new Stopwatch();
            Stopwatch sp = new Stopwatch();
            csp.StartTimer(1);
            csp.StartTimer(2);
            csp.StartTimer(3);
            string strTime = "";

            try
            {
                // A missing project leaves `anl` null; the next line then throws, and the outer
                // catch wraps it as a `GPException`. `m_dpInfo` created here stays set after the
                // run and is used by the list helpers.
                Anlage anl = Daten.GetProjekt(m_strProjektName);
                m_dpInfo = anl.FbCfg.CreateDpInfo(false);

                // Remember which data point and parameter ids were already described, so an item
                // used in several plans is written once, under the first plan in priority order.
                HashSet<uint> tabSigId = new HashSet<uint>();
                HashSet<uint> tabParaId = new HashSet<uint>();
                Hashtable tabAllParaWithZiele = new Hashtable();
                // Data point id to the station that sends it; filled from the plans' external
                // references and later used for STATION lines and the receive list.
                Hashtable tabAllExternRefStation = new Hashtable();   // DpId (uint), sendende Station (uint)
                List<int> listOfProcessCfg_Prio = new List<int>();    // Prioritätsliste der Pläne dieser CPU
                List<int> listPlanIdentsAllCpu = new List<int>();     // Pläne, die auf allen CPU's angelegt werden

                // Buffers all sections and counters of this run; it is returned and turned into
                // property text by the caller.
                TempDataCpu symbTab = new TempDataCpu(uiCpuID, uiLogAdr);

                // Analyse für die Uploadliste in der SymTab
                spPhase.Start();
                // 1. erstmal alle Schedule Ids holen
                List<CSaGPItemSchedule> listAllSchedules = anl.FbCfg.Schedule.GetListAllSchedule();
                // 2. Wenn diese Station Schedules nutzt dann Calendar holen weil es dann dort referenzierte Calendars gibt (nur dort)
                List<CSaGPItemCalendar> listAllCalendars = null;
                String strUsedListOfObjectReference = "";
                bool bUseSchedules = anl.FbCfg.Schedule.StationUseSchedules(ref strUsedListOfObjectReference, uiLogAdr);
                if (bUseSchedules)
                    listAllCalendars = anl.FbCfg.Calendar.GetListAllCalendar();

                // Notwendige informationen
                Hashtable tabAccPM = m_stAccel.tabIdPM;                        // Tabelle der PM inkl. der gültigen FB
                Hashtable tabAccFB = m_stAccel.TAB_ALL_FBS;                    // Tabelle aller FB
                Dictionary<uint, CSaGPItemAdminObjekt> tabAllExternData = null;
                Dictionary<uint, object> tabAllExternPara = null;
                // Builds the table of this station's externally referenced signals, keeping the
                // first entry per GProDpID. Any exception leaves both extern tables empty, so
                // generation continues without extern pool flags.
                try
                {
                    // Alle Signale mit externer Referenz die auf dieser Station liegen
                    List<CSaGProAdminObjekte.ItemExternObjects> listOfItemExternObs = m_stAccel.tabAllExternRefSig.Where(x => x.Value is DpInfo.ExternData && ((DpInfo.ExternData)x.Value).Station == uiLogAdr).Select(x => new CSaGProAdminObjekte.ItemExternObjects(((DpInfo.ExternData)x.Value).Value)).ToList();
                    tabAllExternData = new Dictionary<uint, CSaGPItemAdminObjekt>();
                    foreach (var v in listOfItemExternObs)
                        if (!tabAllExternData.ContainsKey(v.GProDpID))
                            tabAllExternData.Add(v.GProDpID, v.ExternInfo as CSaGPItemAdminObjekt);

                    // und alle Parameter auf der Anlage
                    tabAllExternPara = m_stAccel.tabAllExternRefPara;
                }
                catch (Exception)
                {
                    tabAllExternData = new Dictionary<uint, CSaGPItemAdminObjekt>();
                    tabAllExternPara = new Dictionary<uint, object>();
                }

                strTime = "  * Vorbereitungen zur Beschleunigung der SymTab-Erstellung - " + spPhase.GetSplitTimeInMilliseconds().ToString("f3") + " ms";
                WriteLineToMessages(strTime);

                spPhase.Start();
                // Plan- / FIndex- Tabelle des Projektes die anwendet werden soll
                List<CSaGProItemFbProzessModell> listAllPM = anl.FbCfg.PM.SortTreePosList();

                // Walks plan nodes in tree order. Nodes on this CPU get a PM section with their
                // path, and ListPlan nodes join the priority list processed later. Nodes with CPU
                // id 0 are only collected into `listPlanIdentsAllCpu`.
                foreach (CSaGProItemFbProzessModell pm in listAllPM)
                {
                    if (pm.IdCPU != 0)
                    {
                        if (pm.IdCPU == (int)symbTab.IdCPU)
                        {
                            // PM erstellen
                            symbTab.SB_SymbTabPM.AppendLine("[0x" + pm.ID.ToString("X8") + "]");

                            // PFAD is the full path of the plan; the empty line ends the section
                            // text.
                            symbTab.SB_SymbTabPM.AppendLine(("PFAD=" + anl.FbCfg.FullPathFromPlanID(pm.ID)));
                            symbTab.SB_SymbTabPM.AppendLine();

                            if (pm.TypeKnoten == TypeKnotenProzessModell.ListPlan)
                                listOfProcessCfg_Prio.Add(pm.ID);  // Prioritätsliste

                            // externe Referenzen erkennen und nach OZ-Nummer sortiert eintragen
                            if (m_tabAllExternDP.ContainsKey((uint)pm.ID))
                            {
                                // alle DpIds bearbeiten die auf dem Plan pm.ID gesetzt sind
                                Hashtable dpIdAndExternDp = m_tabAllExternDP[(uint)pm.ID] as Hashtable;
                                // Each data point on the plan with an external source is looked up
                                // by its source plan. Only points whose sending station differs
                                // from this one are recorded as received.
                                if (dpIdAndExternDp != null)
                                {
                                    foreach (DictionaryEntry dictExternDp in dpIdAndExternDp)
                                    {
                                        uint dpId = (uint)dictExternDp.Key;
                                        CSaGPItemExternDP externDp = (CSaGPItemExternDP)dictExternDp.Value;
                                        // prüfen welche Station die Zielstation ist
                                        if (m_tabPlanIdToStationNr.ContainsKey(externDp.IdQuellePM))
                                        {
                                            uint stationNr = (uint)m_tabPlanIdToStationNr[externDp.IdQuellePM];
                                            // nur extern von anderen Stationen empfangene DP wollen wir haben
                                            if (stationNr != uiLogAdr)
                                            {
                                                // A second entry for the same data point is only
                                                // compared with the stored station through
                                                // `Func.CHECK`; the first station stays in the
                                                // table.
                                                if (tabAllExternRefStation.ContainsKey(dpId))
                                                {
                                                    // fehler, unterschiedliche Quellstationen für dasselbe Signal, kann eigentlich nicht sein, Pool-/Besonderheitenabfrage prüft das schon
                                                    uint prevStationNr = (uint)tabAllExternRefStation[dpId];
                                                    Func.CHECK(prevStationNr != stationNr, 20560); // SymTab - Fehler beim ANlegen des Sende-Aktiv-Strings in der SymTab (mehrere sendende CPU's im selben Interval gefunden.
                                                }
                                                else
                                                    tabAllExternRefStation.Add(dpId, stationNr);

                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // "PlanIden/FIndex", die auf allen CPU's angelegt werden, müssen auch aufgenommen werden

                        if (pm.TypeKnoten == TypeKnotenProzessModell.ListPlan)
                            listPlanIdentsAllCpu.Add(pm.ID);
                    }
                }

                strTime = "  * Nach Prioritäten sortierte Liste (Knoten/Plaene) der Prozessmodell-Hierarchie erstellen - " + spPhase.GetSplitTimeInMilliseconds().ToString("f3") + " ms";
                WriteLineToMessages(strTime);

                spPhase.Start();
                // Alle Parameterlisten die Ziele enthalten für die aktuelle Station erstellen.
                tabAllParaWithZiele = anl.FbCfg.PARA.GetTabAllParaFromStationWithZiele(uiLogAdr, m_tabPlanIdToStationNr, true);

                strTime = "  * Parametertabelle einer Station (uiLogAdr) erstellen - " + spPhase.GetSplitTimeInMilliseconds().ToString("f3") + " ms";
                WriteLineToMessages(strTime);

                // Alle Signale mit den zugehörigen EA verknüpfen
                spPhase.Start();

                // For every linked EA, the owning FB is taken from the accelerator table, and only
                // input/output FBs (Ident 'I') on this CPU are handled. The EAMask value picks
                // which ports get filled; each port is stored in the FB's TabEA and counted into
                // the MP list and `uiNumItemEaSig`.
                List<EaInfo> infoEaList = infoHw.FindLinkedEa();
                foreach (EaInfo val in infoEaList)
                {
                    var iFbId = (int)val.FbID;
                    var objFB = tabAccFB[iFbId] as CSymbTabInfoFunktionsbaustein;
                    if (objFB == null)
                        continue;
                    // The FB's plan must exist in the PM collection, since its CPU id is read
                    // right away.
                    var pmFb = anl.FbCfg.PM[objFB.IdPM];

                    if (pmFb.IdCPU == (int)symbTab.IdCPU)
                    {
                        if (objFB != null && objFB.Ident == 'I')
                        {
                            SaProperty Eigenschaften = new SaProperty(objFB.Eigenschaften);

                            // Signal Eingang
                            if (objFB.EAMask == 1046524)
                            {
                                // Raising MaxEingang to at least 1 makes the FB section loop reach
                                // port E001.
                                if (objFB.MaxEingang < 1)
                                    objFB.MaxEingang = 1;
                                string strPort1 = "E001";

                                // When E001 is already set (another EA on the same FB), no port is
                                // added again; this also keeps the later `Hashtable.Add` calls
                                // from meeting duplicate keys.
                                if (!objFB.TabEA.ContainsKey(strPort1))
                                {
                                    objFB.TabEA.Add(strPort1, (int)val.PIO);
                                    symbTab.uiNumItemMP++;
                                    symbTab.uiNumItemEaSig++;
                                    symbTab.SB_SymbTabMP.AppendLine(symbTab.uiNumItemMP.ToString() + "=0x" + val.PIO.ToString("X8"));

                                    if (IsBACnetStation())
                                    {
                                        // The BACnet value port E010 is added only on a BACnet
                                        // station and when the EA's BACnet object exists;
                                        // MaxEingang is raised so the loop reaches it.
                                        CSaGPItemBACnetObject objBACnet = anl.BACnet.GetBACnetObject(val.BACnetID);
                                        if (objBACnet != null)
                                        {
                                            uint uiVid = val.BACnetID;
                                            objFB.TabEA.Add("E010", (int)uiVid);
                                            symbTab.uiNumItemMP++;
                                            symbTab.uiNumItemEaSig++;
                                            symbTab.SB_SymbTabMP.AppendLine(symbTab.uiNumItemMP.ToString() + "=0x" + uiVid.ToString("X8"));
                                            if (objFB.MaxEingang < 10)
                                                objFB.MaxEingang = 10;
                                        }
                                    }

                                    // The FB's BACEIN property id becomes output A005 and gets its
                                    // own analog-signal section named BACEIN_<hex id>.
                                    uint uiSid = Eigenschaften.GetItemUInt("BACEIN");
                                    symbTab.SB_SymbTabAnaSig.AppendLine("[0x" + uiSid.ToString("X8") + "]");
                                    symbTab.SB_SymbTabAnaSig.AppendLine("NAME=BACEIN_" + uiSid.ToString("X8"));
                                    objFB.TabEA.Add("A005", (int)uiSid);
                                    symbTab.uiNumItemMP++;
                                    symbTab.uiNumItemEaSig++;
                                    symbTab.SB_SymbTabMP.AppendLine(symbTab.uiNumItemMP.ToString() + "=0x" + uiSid.ToString("X8"));
                                    if (objFB.MaxAusgang < 5)
                                        objFB.MaxAusgang = 5;
                                }
                                // Eintrag Statusport
                                if (!m_tabZuordnungEAstatus.ContainsKey(val.PIO))
                                {
                                    // The Hashtable indexer gives null when A001 is missing, and
                                    // non-int values are skipped. Only the first mapping per PIO
                                    // is kept, and it is recorded even when E001 already existed.
                                    object ohj = objFB.TabEA["A001"];
                                    if (ohj != null && ohj is int)
                                        m_tabZuordnungEAstatus.Add(val.PIO, (uint)(int)ohj);
                                }
                            }
                            // Binary Signal Eingang
                            else if (objFB.EAMask == 2049)
                            {
                                // Binary input uses the same pattern with ports E007 (BACnet) and
                                // A003, and writes the BACEIN section into the binary-signal
                                // buffer.
                                if (objFB.MaxEingang < 1)
                                    objFB.MaxEingang = 1;
                                string strPort1 = "E001";

                                if (!objFB.TabEA.ContainsKey(strPort1))
                                {
                                    objFB.TabEA.Add(strPort1, (int)val.PIO);
                                    symbTab.uiNumItemMP++;
                                    symbTab.uiNumItemEaSig++;
                                    symbTab.SB_SymbTabMP.AppendLine(symbTab.uiNumItemMP.ToString() + "=0x" + val.PIO.ToString("X8"));

                                    if (IsBACnetStation())
                                    {
                                        CSaGPItemBACnetObject objBACnet = anl.BACnet.GetBACnetObject(val.BACnetID);
                                        if (objBACnet != null)
                                        {
                                            uint uiVid = val.BACnetID;
                                            objFB.TabEA.Add("E007", (int)uiVid);
                                            symbTab.uiNumItemMP++;
                                            symbTab.uiNumItemEaSig++;
                                            symbTab.SB_SymbTabMP.AppendLine(symbTab.uiNumItemMP.ToString() + "=0x" + uiVid.ToString("X8"));
                                            if (objFB.MaxEingang < 7)
                                                objFB.MaxEingang = 7;
                                        }
                                    }

                                    uint uiSid = Eigenschaften.GetItemUInt("BACEIN");
                                    symbTab.SB_SymbTabBinSig.AppendLine("[0x" + uiSid.ToString("X8") + "]");
                                    symbTab.SB_SymbTabBinSig.AppendLine("NAME=BACEIN_" + uiSid.ToString("X8"));
                                    objFB.TabEA.Add("A003", (int)uiSid);
                                    symbTab.uiNumItemMP++;
                                    symbTab.uiNumItemEaSig++;
                                    symbTab.SB_SymbTabMP.AppendLine(symbTab.uiNumItemMP.ToString() + "=0x" + uiSid.ToString("X8"));
                                    if (objFB.MaxAusgang < 3)
                                        objFB.MaxAusgang = 3;
                                }
                                // Eintrag Statusport
                                if (!m_tabZuordnungEAstatus.ContainsKey(val.PIO))
                                {
                                    object ohj = objFB.TabEA["A001"];
                                    if (ohj != null && ohj is int)
                                        m_tabZuordnungEAstatus.Add(val.PIO, (uint)(int)ohj);
                                }
                            }
                            // Signal Anzeige
                            else if (objFB.EAMask == 2)
                            {
                                // Display FB: E001 takes the input value id and A004 the PIO id;
                                // no BACnet or BACEIN ports are added.
                                if (objFB.MaxEingang < 1)
                                    objFB.MaxEingang = 1;
                                string strPort1 = "E001";

                                if (!objFB.TabEA.ContainsKey(strPort1))
                                {
                                    objFB.TabEA.Add(strPort1, (int)val.EinwertID);
                                    symbTab.uiNumItemMP++;
                                    symbTab.uiNumItemEaSig++;
                                    symbTab.SB_SymbTabMP.AppendLine(symbTab.uiNumItemMP.ToString() + "=0x" + val.EinwertID.ToString("X8"));

                                    objFB.TabEA.Add("A004", (int)val.PIO);
                                    symbTab.uiNumItemMP++;
                                    symbTab.uiNumItemEaSig++;
                                    symbTab.SB_SymbTabMP.AppendLine(symbTab.uiNumItemMP.ToString() + "=0x" + val.PIO.ToString("X8"));

                                    if (objFB.MaxAusgang < 4)
                                        objFB.MaxAusgang = 4;
                                }
                            }
                            // Signal Ausgabe Digital
                            else if (objFB.EAMask == 2147483672)
                            {
                                // Analog output FB: A001 gets the output value, E011 the input
                                // value, E012 the manual value, optionally E013 the BACnet object.
                                // A009 gets BACEIN with an analog-signal section. MaxEingang and
                                // MaxAusgang are raised to the highest port used.
                                if (objFB.MaxAusgang < 1)
                                    objFB.MaxAusgang = 1;
                                string strPort1 = "A001";

                                if (!objFB.TabEA.ContainsKey(strPort1))
                                {
                                    objFB.TabEA.Add(strPort1, (int)val.AuswertID);
                                    symbTab.uiNumItemMP++;
                                    symbTab.uiNumItemEaSig++;
                                    symbTab.SB_SymbTabMP.AppendLine(symbTab.uiNumItemMP.ToString() + "=0x" + val.AuswertID.ToString("X8"));

                                    objFB.TabEA.Add("E011", (int)val.EinwertID);
                                    symbTab.uiNumItemMP++;
                                    symbTab.uiNumItemEaSig++;
                                    symbTab.SB_SymbTabMP.AppendLine(symbTab.uiNumItemMP.ToString() + "=0x" + val.EinwertID.ToString("X8"));

                                    objFB.TabEA.Add("E012", (int)val.HandwertID);
                                    symbTab.uiNumItemMP++;
                                    symbTab.uiNumItemEaSig++;
                                    symbTab.SB_SymbTabMP.AppendLine(symbTab.uiNumItemMP.ToString() + "=0x" + val.HandwertID.ToString("X8"));

                                    if (objFB.MaxEingang < 12)
                                        objFB.MaxEingang = 12;

                                    if (IsBACnetStation())
                                    {
                                        CSaGPItemBACnetObject objBACnet = anl.BACnet.GetBACnetObject(val.BACnetID);
                                        if (objBACnet != null)
                                        {
                                            uint uiVid = val.BACnetID;
                                            objFB.TabEA.Add("E013", (int)uiVid);
                                            symbTab.uiNumItemMP++;
                                            symbTab.uiNumItemEaSig++;
                                            symbTab.SB_SymbTabMP.AppendLine(symbTab.uiNumItemMP.ToString() + "=0x" + uiVid.ToString("X8"));

                                            if (objFB.MaxEingang < 13)
                                                objFB.MaxEingang = 13;
                                        }
                                    }

                                    uint uiSid = Eigenschaften.GetItemUInt("BACEIN");
                                    symbTab.SB_SymbTabAnaSig.AppendLine("[0x" + uiSid.ToString("X8") + "]");
                                    symbTab.SB_SymbTabAnaSig.AppendLine("NAME=BACEIN_" + uiSid.ToString("X8"));
                                    objFB.TabEA.Add("A009", (int)uiSid);
                                    symbTab.uiNumItemMP++;
                                    symbTab.uiNumItemEaSig++;
                                    symbTab.SB_SymbTabMP.AppendLine(symbTab.uiNumItemMP.ToString() + "=0x" + uiSid.ToString("X8"));
                                    if (objFB.MaxAusgang < 9)
                                        objFB.MaxAusgang = 9;
                                }
                            }
                            // Binary Signal Ausgabe Digital
                            else if (objFB.EAMask == 2147483649)
                            {
                                // Binary output FB: same as the analog output with ports E008,
                                // E009 and E010, and the BACEIN section in the binary-signal
                                // buffer.
                                if (objFB.MaxAusgang < 1)
                                    objFB.MaxAusgang = 1;
                                string strPort1 = "A001";

                                if (!objFB.TabEA.ContainsKey(strPort1))
                                {
                                    objFB.TabEA.Add(strPort1, (int)val.AuswertID);
                                    symbTab.uiNumItemMP++;
                                    symbTab.uiNumItemEaSig++;
                                    symbTab.SB_SymbTabMP.AppendLine(symbTab.uiNumItemMP.ToString() + "=0x" + val.AuswertID.ToString("X8"));

                                    objFB.TabEA.Add("E008", (int)val.EinwertID);
                                    symbTab.uiNumItemMP++;
                                    symbTab.uiNumItemEaSig++;
                                    symbTab.SB_SymbTabMP.AppendLine(symbTab.uiNumItemMP.ToString() + "=0x" + val.EinwertID.ToString("X8"));

                                    objFB.TabEA.Add("E009", (int)val.HandwertID);
                                    symbTab.uiNumItemMP++;
                                    symbTab.uiNumItemEaSig++;
                                    symbTab.SB_SymbTabMP.AppendLine(symbTab.uiNumItemMP.ToString() + "=0x" + val.HandwertID.ToString("X8"));

                                    if (objFB.MaxEingang < 9)
                                        objFB.MaxEingang = 9;

                                    if (IsBACnetStation())
                                    {
                                        CSaGPItemBACnetObject objBACnet = anl.BACnet.GetBACnetObject(val.BACnetID);
                                        if (objBACnet != null)
                                        {
                                            uint uiVid = val.BACnetID;
                                            objFB.TabEA.Add("E010", (int)uiVid);
                                            symbTab.uiNumItemMP++;
                                            symbTab.uiNumItemEaSig++;
                                            symbTab.SB_SymbTabMP.AppendLine(symbTab.uiNumItemMP.ToString() + "=0x" + uiVid.ToString("X8"));

                                            if (objFB.MaxEingang < 10)
                                                objFB.MaxEingang = 10;
                                        }
                                    }

                                    uint uiSid = Eigenschaften.GetItemUInt("BACEIN");
                                    symbTab.SB_SymbTabBinSig.AppendLine("[0x" + uiSid.ToString("X8") + "]");
                                    symbTab.SB_SymbTabBinSig.AppendLine("NAME=BACEIN_" + uiSid.ToString("X8"));
                                    objFB.TabEA.Add("A009", (int)uiSid);
                                    symbTab.uiNumItemMP++;
                                    symbTab.uiNumItemEaSig++;
                                    symbTab.SB_SymbTabMP.AppendLine(symbTab.uiNumItemMP.ToString() + "=0x" + uiSid.ToString("X8"));
                                    if (objFB.MaxAusgang < 9)
                                        objFB.MaxAusgang = 9;
                                }
                            }
                        }
                    }
                }

                strTime = "  * FB-Tabelle mit den verknüpften EA's ergänzen - " + spPhase.GetSplitTimeInMilliseconds().ToString("f3") + " ms";
                WriteLineToMessages(strTime);

                // Eingangs- und Ausgangsvariablen des Prozesse die über BACnet angelegt wurden ergänzen
                if (IsBACnetStation())
                {
                    spPhase.Start();

                    List<IItemBACnetObject> listBacnetItems = anl.FbCfg.BACnet.GetListAllBACnetObjects();

                    foreach (IItemBACnetObject obj in listBacnetItems)
                    {
                        DpInfo.FbData fbData = m_dpInfo.GetTabInfoObject(obj.IdGPro) as DpInfo.FbData;
                        if (fbData != null && fbData.Value.BACnetObjectTyp.Trim().Length > 0)
                        {
                            // Only objects whose FB type is non-blank and whose source plan runs
                            // on this CPU are handled.
                            CSaGProItemFbProzessModell pmFb = anl.FbCfg.PM[fbData.Value.ID_Quelle];

                            if (pmFb.IdCPU == (int)symbTab.IdCPU)
                            {
                                CSymbTabInfoFunktionsbaustein objFB = tabAccFB[(int)obj.IdGPro] as CSymbTabInfoFunktionsbaustein;

                                if (objFB != null)
                                {
                                    // einzelne Eingänge ergänzen
                                    IPortProperties[] property = fbData.Value.CreateInputList(XmlBausteinPortFilter.BACNET_LINKED);

                                    foreach (IPortProperties oProp in property)
                                    {
                                        if (oProp.BACWERT.Trim().Length > 0 && oProp.BACAUTODP.Trim().Length == 0)
                                        {
                                            // Port names use three digits, e.g. Nr 7 gives "E007";
                                            // the FB section later prints it as "E07".
                                            string szPort = "E" + oProp.Nr.ToString("d3");
                                            if (!objFB.TabEA.ContainsKey(szPort))
                                            {
                                                // Stored as int because the FB section loop emits
                                                // only int port values.
                                                objFB.TabEA.Add(szPort, (int)obj.IdBACnet);
                                                symbTab.uiNumItemMP++;
                                                // These ports are counted into the MP list but not
                                                // into `uiNumItemEaSig`.
                                                symbTab.SB_SymbTabMP.AppendLine(symbTab.uiNumItemMP.ToString() + "=0x" + obj.IdBACnet.ToString("X8"));

                                                if (objFB.MaxEingang < oProp.Nr)
                                                    objFB.MaxEingang = oProp.Nr;
                                            }
                                        }
                                    }

                                    // einzelne Ausgänge ergänzen
                                    property = fbData.Value.CreateOutputList(XmlBausteinPortFilter.BACNET_LINKED);

                                    foreach (IPortProperties oProp in property)
                                    {
                                        if (oProp.BACWERT.Trim().Length > 0 && oProp.BACAUTODP.Trim().Length == 0)
                                        {
                                            string szPort = "A" + oProp.Nr.ToString("d3");
                                            if (!objFB.TabEA.ContainsKey(szPort))
                                            {
                                                objFB.TabEA.Add(szPort, (int)obj.IdBACnet);
                                                symbTab.uiNumItemMP++;
                                                symbTab.SB_SymbTabMP.AppendLine(symbTab.uiNumItemMP.ToString() + "=0x" + obj.IdBACnet.ToString("X8"));

                                                if (objFB.MaxAusgang < oProp.Nr)
                                                    objFB.MaxAusgang = oProp.Nr;
                                            }
                                        }
                                    }

                                    Ixririo_BACnetXmlAtt oBAC = new Ixririo_BACnetXmlAtt(fbData.Value.Eigenschaften);
                                    // Port name to a pair of id kind and id, taken from the FB's
                                    // BACnet properties.
                                    Dictionary<string, KeyValuePair<string, uint>> dictProp = ContainerBACnetObjectAssocWithFB.ConvertListBACAUTODPtoTab(oBAC.EnumBACnetProp());
                                    // Einträge in der Liste prüfen und in den FB eintragen
                                    property = fbData.Value.CreateInputList(XmlBausteinPortFilter.ALL);

                                    foreach (IPortProperties oProp in property)
                                    {
                                        string szPort = "E" + oProp.Nr.ToString("d3");
                                        // Ports already filled by EA linking or the first pass are
                                        // left as they are.
                                        if (!objFB.TabEA.ContainsKey(szPort))
                                        {
                                            if (dictProp.ContainsKey(szPort))
                                            {
                                                uint uiadID = dictProp[szPort].Value;

                                                if (dictProp[szPort].Key == "GPAUTO_ID")
                                                    CreateSymtabDescriptionFrom(anl, symbTab, uiadID);

                                                objFB.TabEA.Add(szPort, (int)uiadID);
                                                symbTab.uiNumItemMP++;
                                                symbTab.SB_SymbTabMP.AppendLine(symbTab.uiNumItemMP.ToString() + "=0x" + uiadID.ToString("X8"));

                                                if (objFB.MaxEingang < oProp.Nr)
                                                    objFB.MaxEingang = oProp.Nr;
                                            }
                                        }
                                    }

                                    property = fbData.Value.CreateOutputList(XmlBausteinPortFilter.ALL);

                                    foreach (IPortProperties oProp in property)
                                    {
                                        string szPort = "A" + oProp.Nr.ToString("d3");
                                        if (!objFB.TabEA.ContainsKey(szPort))
                                        {
                                            if (dictProp.ContainsKey(szPort))
                                            {
                                                uint uiadID = dictProp[szPort].Value;

                                                if (dictProp[szPort].Key == "GPAUTO_ID")
                                                    CreateSymtabDescriptionFrom(anl, symbTab, uiadID);

                                                objFB.TabEA.Add(szPort, (int)uiadID);
                                                symbTab.uiNumItemMP++;
                                                symbTab.SB_SymbTabMP.AppendLine(symbTab.uiNumItemMP.ToString() + "=0x" + uiadID.ToString("X8"));

                                                if (objFB.MaxAusgang < oProp.Nr)
                                                    objFB.MaxAusgang = oProp.Nr;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    strTime = "  * FB-Tabelle mit den BACWERT Einträgen ergänzen - " + spPhase.GetSplitTimeInMilliseconds().ToString("f3") + " ms";
                    WriteLineToMessages(strTime);
                } // end if (IsBACnetStation())


                // Nun endlich die Planchars und Planliste erstellen
                foreach (int planID in listOfProcessCfg_Prio)
                {
                    // The three timing strings stay empty when the CPU test below fails.
                    String strSig = "", strPara = "", strFb = "";
                    spBlock.Start();
                    CSaGProItemFbProzessModell pm = anl.FbCfg.PM[planID];
                    String strPlanPath = anl.FbCfg.FullPathFromPlanID(pm.ID);
                    if (pm.IdCPU == (int)symbTab.IdCPU)
                    {
                        spPhase.Start();
                        // alle Sinatleinträge in den Plan einpflegen
                        List<uint> tabAllPms = m_stAccel.tabDpInPlaene[(uint)planID] as List<uint>;
                        if (tabAllPms != null)
                        {
                            foreach (uint idPm in tabAllPms)
                            {
                                // The info object must be an `IDpData` whose value is a data
                                // point, or the following member access throws.
                                SaPluginInterface.IDpData dpd = m_dpInfo.GetTabInfoObject(idPm) as SaPluginInterface.IDpData;
                                CSaGPItemDatenpunkt dp = dpd.Value as CSaGPItemDatenpunkt;
                                // 0 means a locally produced point; a sending station from the
                                // receive map means it arrives from elsewhere.
                                uint uiStationsNr = 0;

                                if (tabAllExternRefStation.ContainsKey(dp.Id))
                                    uiStationsNr = (uint)tabAllExternRefStation[dp.Id];

                                if (!tabSigId.Contains(dp.Id))
                                {
                                    CreateSigDescToSymTab(uiStationsNr, tabAllExternData, dpd, symbTab, anl);
                                    tabSigId.Add(dp.Id);
                                }
                            }
                        }
                        strSig = spPhase.GetSplitTimeInMilliseconds().ToString("f3") + " ms";
                        spPhase.Start();

                        // alle Parameter in den Plan einpflegen
                        List<uint> tabAllParas = m_stAccel.tabParaInPlaene[(uint)planID] as List<uint>;
                        if (tabAllParas != null)
                        {
                            foreach (uint idPara in tabAllParas)
                            {
                                SaPluginInterface.IDpData dp = m_dpInfo.GetTabInfoObject(idPara) as SaPluginInterface.IDpData;
                                CSaGPItemParameter para = dp.Value as CSaGPItemParameter;

                                // Parameters already written under an earlier plan are skipped.
                                if (!tabParaId.Contains(para.Id))
                                {
                                    CreateParaDescToSymTab(tabAllExternPara, dp, iUTC, tabAllParaWithZiele, symbTab, anl, (uint)planID);
                                    tabParaId.Add(para.Id);
                                }
                            }
                        }
                        strPara = spPhase.GetSplitTimeInMilliseconds().ToString("f3") + " ms";
                        spPhase.Start();

                        // alle FB in den Plan einpflegen
                        Hashtable tabFB = tabAccPM[planID] as Hashtable;

                        // The plan's FB table must have int keys 1..Count without gaps; a missing
                        // key gives null, and unboxing it throws.
                        if (tabFB != null)
                        {
                            for (int jj = 1; jj <= tabFB.Count; jj++)
                            {
                                int iFBIdx = (int)tabFB[jj];
                                var objFB = tabAccFB[iFBIdx] as CSymbTabInfoFunktionsbaustein;

                                // FB section: header, optional name, remapped type, cycle, plan
                                // and the port lines collected above.
                                symbTab.SB_SymbTabFB.AppendLine("[0x" + objFB.Id.ToString("X8") + "]");
                                if (!SymbTabValue.IsFbDefName(objFB.Name, (uint)objFB.Id, objFB.IdBiBFB, objFB.Ident))
                                    symbTab.SB_SymbTabFB.AppendLine("NAME=" + objFB.Name);

                                // Two type numbers are written as their neighbouring number: 1006
                                // as 1005 and 1016 as 1015.
                                int iBiBFB = objFB.IdBiBFB;
                                if (iBiBFB == 1006)
                                    iBiBFB = 1005;
                                else if (iBiBFB == 1016)
                                    iBiBFB = 1015;

                                symbTab.SB_SymbTabFB.AppendLine("TYP=" + iBiBFB.ToString());
                                SymbTabValue.AddExpressionToSymtab(symbTab.SB_SymbTabFB, "TAKT", (object)objFB.Takt);
                                symbTab.SB_SymbTabFB.AppendLine("PM=0x" + objFB.IdPM.ToString("X8"));

                                StringBuilder sbEin = new StringBuilder();
                                StringBuilder sbAus = new StringBuilder();
                                // Ports 1..MaxEingang are looked up by three-digit name and
                                // written with two digits, e.g. "E007" as "E07=0x...". Entries
                                // that are not int are skipped.
                                for (int i = 1; i <= objFB.MaxEingang; i++)
                                {
                                    string szPID = "E" + i.ToString("d3");
                                    object ohjEA = objFB.TabEA[szPID];
                                    if (ohjEA != null && ohjEA is int) // nun auch Kommentare Unterstützen
                                        sbEin.AppendLine("E" + i.ToString("d2") + "=0x" + ((int)ohjEA).ToString("X8"));
                                }

                                for (int i = 1; i <= objFB.MaxAusgang; i++)
                                {
                                    string szPID = "A" + i.ToString("d3");
                                    object ohjEA = objFB.TabEA[szPID];
                                    if (ohjEA != null && ohjEA is int) // nun auch Kommentare Unterstützen
                                        sbAus.AppendLine("A" + i.ToString("d2") + "=0x" + ((int)ohjEA).ToString("X8"));
                                }

                                // Counts come first, so the port lines were buffered separately
                                // and are appended after EING and AUSG.
                                symbTab.SB_SymbTabFB.AppendLine("EING=" + objFB.MaxEingang.ToString());
                                symbTab.SB_SymbTabFB.AppendLine("AUSG=" + objFB.MaxAusgang.ToString());
                                symbTab.SB_SymbTabFB.Append(sbEin);
                                symbTab.SB_SymbTabFB.Append(sbAus);
                                symbTab.SB_SymbTabFB.AppendLine();

                                // Each FB is counted and numbered into the MP list after its
                                // section.
                                symbTab.uiNumItemFB++;
                                symbTab.uiNumItemMP++;
                                symbTab.SB_SymbTabMP.AppendLine(symbTab.uiNumItemMP.ToString() + "=0x" + objFB.Id.ToString("X8"));
                            }
                        }
                        strFb = spPhase.GetSplitTimeInMilliseconds().ToString("f3") + " ms";
                    }
                    strTime = "     > Plan: " + strPlanPath + " bearbeitet - " + spBlock.GetSplitTimeInMilliseconds().ToString("f3") + " ms";
                    strTime += " [Sig=" + strSig + " / Para=" + strPara + " / FB=" + strFb + "]";
                    WriteLineToMessages(strTime);
                }

                // Description ids referenced by the written lists; a Hashtable is used as a set so
                // each description is written once.
                Hashtable tabUsedListenBeschreibung = new Hashtable();

                spPhase.Start();

                // Writes every list created in this instance: "[list id]", "0=" with the entry
                // count, then "i=0x..." for each description id, starting at 1.
                IDictionaryEnumerator ItemEnums = m_tabUsedListenID.GetEnumerator();

                while (ItemEnums.MoveNext())
                {
                    // Listen eintragen die genutzt wurden
                    uint uiListenId = (uint)ItemEnums.Key;
                    // Lists and used-flags are added together in the list helpers, so the lookup
                    // finds the list.
                    ItemListen liste = m_tabOptimize.TabItemListen[uiListenId] as ItemListen;
                    symbTab.SB_SymbTabOptimize.AppendLine("[0x" + uiListenId.ToString("X8") + "]");
                    symbTab.SB_SymbTabOptimize.AppendLine("0=" + liste.Liste.Count.ToString());
                    for (int i = 1; i <= liste.Liste.Count; i++)
                    {
                        uint uiListItem = liste.Liste[i - 1];
                        symbTab.SB_SymbTabOptimize.AppendLine(i.ToString() + "=0x" + uiListItem.ToString("X8"));

                        if (!tabUsedListenBeschreibung.ContainsKey(uiListItem))
                            tabUsedListenBeschreibung.Add(uiListItem, null);
                    }
                }

                // Beschreibungen Eintragen
                ItemEnums = tabUsedListenBeschreibung.GetEnumerator();
                // Writes each referenced description; ids missing from the shared table are
                // skipped.
                while (ItemEnums.MoveNext())
                {
                    // Beschreibungen eintragen die genutzt wurden
                    uint uiBeschreibungId = (uint)ItemEnums.Key;
                    object ohjOut = m_tabOptimize.TabItemBeschreibungen[uiBeschreibungId];
                    if (ohjOut != null)
                    {
                        symbTab.SB_SymbTabOptimize.AppendLine("[0x" + uiBeschreibungId.ToString("X8") + "]");
                        if (ohjOut is BeschreibungText)
                        {
                            // <text>
                            symbTab.SB_SymbTabOptimize.AppendLine("TEXT=" + ((BeschreibungText)ohjOut).TEXT);
                        }
                        else if (ohjOut is BeschreibungAnalog)
                        {
                            BeschreibungAnalog btAnalog = (BeschreibungAnalog)ohjOut;
                            // Analog descriptions write TEXT only when non-empty and BACUNITID
                            // only when set; `CreateAna_LISTE` fills just BACUNITID.
                            if (btAnalog.TEXT.Length > 0)
                                symbTab.SB_SymbTabOptimize.AppendLine("TEXT=" + btAnalog.TEXT); // <text>
                            if (btAnalog.BACUNITID.Length > 0)
                                symbTab.SB_SymbTabOptimize.AppendLine("BACUNITID=" + btAnalog.BACUNITID); // <text>
                        }
                    }
                }
                strTime = "  * SymbTab Optimierungstabellen bearbeiten - " + spPhase.GetSplitTimeInMilliseconds().ToString("f3") + " ms";
                WriteLineToMessages(strTime);


                // Synchronisationsparameter erstellen

                if (tabAllParaWithZiele.Count > 0 | bUseSchedules)
                {
                    // Written when any parameter has targets or schedules are in use. Parameters
                    // with more than one target are listed, then every calendar; with no match the
                    // section still states "0=0".
                    spPhase.Start();

                    StringBuilder sbParaSync = new StringBuilder();
                    IDictionaryEnumerator pEnums = tabAllParaWithZiele.GetEnumerator();
                    while (pEnums.MoveNext())
                    {
                        // Synchronisationsparameter(Parameter) durchsuchen
                        uint uiParaId = (uint)pEnums.Key;
                        // alle Parameter mit mindestens zwei Zielen zählen
                        Hashtable tabZiele = pEnums.Value as Hashtable;
                        if (tabZiele != null)
                        {
                            if (tabZiele.Count > 1) // 1 Ziel = Sendeparameter
                            {
                                symbTab.uiNumItemSyncPara++;
                                sbParaSync.AppendLine(symbTab.uiNumItemSyncPara.ToString() + "=0x" + uiParaId.ToString("X8"));
                            }
                        }
                    }

                    if (bUseSchedules)
                    {
                        // alle Calendare mit Sende-/Empfangsziele zählen
                        foreach (CSaGPItemCalendar cal in listAllCalendars)
                        {
                            symbTab.uiNumItemSyncPara++;
                            sbParaSync.AppendLine(symbTab.uiNumItemSyncPara.ToString() + "=0x" + cal.ID.ToString("X8"));
                        }
                    }

                    // Section id is computed as 0x93000000 plus one, so it sits next to the
                    // receive list section 0x93000000.
                    string strSyncParaIdHex = GpConvert.ToHex(GpConvert.ToUInt("0x93000000") + 1);
                    symbTab.SB_SymbTabSyncPara.AppendLine("[" + strSyncParaIdHex + "]");
                    symbTab.SB_SymbTabSyncPara.AppendLine("0=" + symbTab.uiNumItemSyncPara.ToString());
                    symbTab.SB_SymbTabSyncPara.Append(sbParaSync);

                    strTime = "  * SymbTab Sync Para/Calendar bearbeiten - " + spPhase.GetSplitTimeInMilliseconds().ToString("f3") + " ms";
                    WriteLineToMessages(strTime);
                }

                // QuellExPara erstellen

                if (tabAllExternRefStation.Count > 0)
                {
                    // Lists only received points that were actually described (present in
                    // `tabSigId`), numbered from 1 by `uiNumItemQV`.
                    spPhase.Start();

                    StringBuilder sbParaSync = new StringBuilder();

                    IDictionaryEnumerator pEnums = tabAllExternRefStation.GetEnumerator();
                    while (pEnums.MoveNext())
                    {
                        // alle extern empfangenen Signale zählen
                        uint uiDpId = (uint)pEnums.Key;
                        if (tabSigId.Contains(uiDpId))
                        {
                            symbTab.uiNumItemQV++;
                            sbParaSync.AppendLine(symbTab.uiNumItemQV.ToString() + "=0x" + uiDpId.ToString("X8"));
                        }
                    }

                    symbTab.SB_SymbTabQV.AppendLine("[0x93000000]");
                    symbTab.SB_SymbTabQV.AppendLine("0=" + symbTab.uiNumItemQV.ToString());
                    symbTab.SB_SymbTabQV.Append(sbParaSync);

                    strTime = "  * SymbTab QV bearbeiten - " + spPhase.GetSplitTimeInMilliseconds().ToString("f3") + " ms";
                    WriteLineToMessages(strTime);
                }

                // Schedules
                if (listAllSchedules.Count > 0)
                {
                    // Only schedules of this station get a section, each numbered into the
                    // calendar/schedule list after the type-430 signals.
                    spPhase.Start();
                    // Alle Schedule eintragen die genutzt sind für dieses GEsät, zugehöre Calendar-IDs mitnehmen
                    foreach (CSaGPItemSchedule item in listAllSchedules)
                    {
                        if (item.Station == uiLogAdr)
                        {
                            symbTab.SB_SymbTabSchedule.AppendLine("[0x" + item.ID.ToString("X8") + "]");
                            symbTab.SB_SymbTabSchedule.AppendLine("BAC_OBJECT_NAME=" + item.Name);
                            string strText = LangUtils.TranslateCond(item.Kommentar);
                            symbTab.SB_SymbTabSchedule.AppendLine("BAC_DESCRIPTION=" + strText);
                            symbTab.SB_SymbTabSchedule.AppendLine("BAC_EFFECTIVE_PERIOD=" + item.EffectivePeriod);
                            symbTab.SB_SymbTabSchedule.AppendLine("BAC_WEEKLY_SCHEDULE=" + item.WeeklySchedule);
                            symbTab.SB_SymbTabSchedule.AppendLine("BAC_EXCEPTION_SCHEDULE=" + item.ExceptionSchedule);
                            symbTab.SB_SymbTabSchedule.AppendLine("BAC_SCHEDULE_DEFAULT=" + item.ScheduleDefault);
                            symbTab.SB_SymbTabSchedule.AppendLine("BAC_OBJ_PROP_REFERENCES_LIST=" + item.ListOfObjectPropertyReferences);
                            symbTab.SB_SymbTabSchedule.AppendLine("ZEIT=" + item.WertGeaendert);
                            // Schedule per se ausgeben
                            symbTab.uiNumItemCalSched++;
                            symbTab.SB_SymbTabCalSched.AppendLine(symbTab.uiNumItemCalSched.ToString() + "=0x" + item.ID.ToString("X8"));
                        }
                    }
                    strTime = "  * SymbTab Schedules bearbeiten - " + spPhase.GetSplitTimeInMilliseconds().ToString("f3") + " ms";
                    WriteLineToMessages(strTime);
                }

                if (bUseSchedules)
                {
                    // All calendars are written when the station uses schedules; each also
                    // receives the shared ZIELE reference list if it is not empty.
                    spPhase.Start();
                    // Alle Calendars anzeigen
                    foreach (CSaGPItemCalendar cal in listAllCalendars)
                    {
                        symbTab.SB_SymbTabCalendar.AppendLine("[0x" + cal.ID.ToString("X8") + "]");   // für die Beschreibung
                        symbTab.SB_SymbTabCalendar.AppendLine("NAME=" + cal.Name);
                        symbTab.SB_SymbTabCalendar.AppendLine("BAC_DATELIST=" + cal.DateList);
                        symbTab.SB_SymbTabCalendar.AppendLine("ZEIT=" + cal.WertGeaendert);
                        if (strUsedListOfObjectReference.Length > 0)
                            symbTab.SB_SymbTabCalendar.AppendLine("ZIELE=" + strUsedListOfObjectReference); // ZielliSte wird nur innerhalb von Schedules benutzt!
                        // Calendar per se ausgeben (ID reicht, Tabelle kann so von allen Typen Nutzbar gemacht werden)
                        symbTab.uiNumItemCalSched++;
                        symbTab.SB_SymbTabCalSched.AppendLine(symbTab.uiNumItemCalSched.ToString() + "=0x" + cal.ID.ToString("X8"));
                    }
                    strTime = "  * SymbTab Calendar bearbeiten - " + spPhase.GetSplitTimeInMilliseconds().ToString("f3") + " ms";
                    WriteLineToMessages(strTime);
                }

                // Kopf der Calendar/Schedule-Liste voranstellen
                spPhase.Start();
                // Counts are known only after all entries, so the filled buffer is set aside, a
                // new one gets the header and "0=" count, and the old content is appended.
                // Example: one type-430 signal, one schedule and one calendar give "0=3".
                StringBuilder sbCSched = symbTab.SB_SymbTabCalSched;
                symbTab.SB_SymbTabCalSched = new StringBuilder();
                symbTab.SB_SymbTabCalSched.AppendLine("[0x97000000]");
                symbTab.SB_SymbTabCalSched.AppendLine("0=" + symbTab.uiNumItemCalSched.ToString());
                symbTab.SB_SymbTabCalSched.Append(sbCSched);

                // Kopf der MP-Liste voranstellen
                StringBuilder sbTabMp = symbTab.SB_SymbTabMP;
                // Same header step for the MP list, whose count covers ports, signals, parameters
                // and FBs.
                symbTab.SB_SymbTabMP = new StringBuilder();
                symbTab.SB_SymbTabMP.AppendLine("[0x91000000]");
                symbTab.SB_SymbTabMP.AppendLine("0=" + symbTab.uiNumItemMP.ToString());
                symbTab.SB_SymbTabMP.Append(sbTabMp);

                // Kopf der Log-Data-Liste voranstellen
                StringBuilder sbLog = symbTab.SB_SymbTabLogData;
                // Same header step for the archive list; with no archived point it still reads
                // "0=0".
                symbTab.SB_SymbTabLogData = new StringBuilder();
                symbTab.SB_SymbTabLogData.AppendLine("[0x98000000]");
                symbTab.SB_SymbTabLogData.AppendLine("0=" + symbTab.uiNumItemLogData.ToString());
                symbTab.SB_SymbTabLogData.Append(sbLog);
                strTime = "  * SymbTab PM nachbearbeiten - " + spPhase.GetSplitTimeInMilliseconds().ToString("f3") + " ms";
                WriteLineToMessages(strTime);

                // Total time of the run from timer 1.
                strTime = "Symtab PM des Projektes <" + m_strProjektName + "> erstellen - " + csp.TimeStr(1, "$t$ ms");
                WriteLineToMessages(strTime);

                return symbTab;
            }
            catch (SystemException err)
            {
                // Only `SystemException` is wrapped with the project name and rethrown; other
                // exception types pass through unchanged.
                GPException ex = GPException.CastException(err, "Symtab PM des Projektes <" + m_strProjektName + "> erstellen");
                throw ex;
            }
        }

        #endregion

        #region Public Methoden

        /// <summary>
        /// Setzt das Datum der Generierung
        /// </summary>
        /// <param name="date">aktuelles Datum</param>
        /// <returns>true = Datum gesetzt, false = Datum nicht gesetz</returns>
        public bool SetProjectDate(DateTime date)
        {
            // Replaces PROJEKT (initially "undef") in the first header section with the formatted
            // date; returns false if the header list or section is missing.
            if (m_PListAnlageOpt != null)
            {
                SaProperty pEntry = m_PListAnlageOpt["0x01000000"];

                if (pEntry != null)
                {
                    pEntry.SetItemValue("PROJEKT", E33_Utils.SF.BuildStaticDateFormat(date));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// forciert das die PM neu erstellt wird
        /// </summary>
        public void ResetPm()
        {
            // Only the flag is reset; PM sections already in the body list stay, and the next
            // `CreateSymTabPM` adds to the list again.
            m_bHasGenSymTabPM = false;
        }

        /// <summary>
        /// erstellt den PM-Abschnitt der SYMTAB
        /// </summary>
        /// <param name="dateCreate">Datum an dem generiert wird sic.</param>
        /// <returns>true = erstellt, false = bereits vorhanden oder CPU nicht gefunden</returns>
        public bool CreateSymTabPM(DateTime dateCreate)
        {
            Stopwatch sp = new Stopwatch();

            // The creation date becomes a Unix timestamp that `SymTabPM` passes on to the
            // parameter step.
            uint uiUTC = TimeUtils.GetUnixTimeStamp(dateCreate);

            if (!m_bHasGenSymTabPM)
            {
                // Cleared so `CreateSymTabHW` sees only the status ports of this run.
                m_tabZuordnungEAstatus.Clear();

                // If the CPU is not found, the flag stays false and the method returns false, so a
                // later call tries again.
                CpuInfo cpuInfo = HwInfo.FindCpuByAdr(m_uiLogAdr);
                if (cpuInfo != null)
                {
                    m_sbMessages.Remove(0, m_sbMessages.Length);
                    TempDataCpu symbTab = SymTabPM((uint)cpuInfo.ID, m_uiLogAdr, m_hwInfo, uiUTC);
                    // The buffered sections are turned into text and parsed back into a property
                    // list split at "\r\n" before appending.
                    SaPropertyList listAll = new SaPropertyList(symbTab.ConvertToString(), "\r\n");
                    m_PListAnlage.AddRange(listAll); // nur anfügen, nciht ersetzen

                    m_bHasGenSymTabPM = true;
                    return true;
                }
            }
            return false; // bereits vorhanden
        }

        /// <summary>
        /// erstellt den HW-Abschnitt der SYMTAB
        /// </summary>
        /// <returns>true = Erstellung erfolgreich abgeschlossen, false = Fehler</returns>
        public bool CreateSymTabHW()
        {
            // Appends the hardware sections for this station. It needs the status map from
            // `CreateSymTabPM`, so it should run after it. Returns false for an empty list or any
            // exception; the exception message is added to the log.
            uint uiEAstatusFlag = 0;

            // Einträge der Hardwarekonfiguration ergänzen
            try
            {
                StrList strListe = m_hwInfo.GetSymTabHWList(out uiEAstatusFlag, LogAdr, m_tabZuordnungEAstatus, m_stHwAccel);

                if (strListe.Count != 0)
                {
                    SaPropertyList listAll = new SaPropertyList(strListe.ToString(), "\r\n");
                    m_PListAnlage.AddRange(listAll); // nur anfügen, nicht ersetzen

                    return true;
                }
                else
                    return false;
            }
            catch (Exception fehler)
            {
                WriteLineToMessages("ERROR: " + fehler.Message);
                return false;
            }
        }

        /// <summary>
        /// erstellt den BACnet-Abschnitt der SYMTAB
        /// </summary>
        /// <returns>true = Erstellung erfolgreich abgeschlossen, false = Fehler</returns>
        public bool CreateSymTabBACnet()
        {
            // prüfen ob die Station als BACnet konfiguriert ist
            if (IsBACnetStation())
            {
                // Loads the BACnet tool interface from its plugin library and has it build the
                // BACnet sections for this device and the project's id range. Any exception,
                // including a failed load, is logged, shown to the user and makes the method
                // return false.
                try
                {
                    Anlage projekt = Daten.GetProjekt(m_strProjektName);
                    // Einträge der Bacnetkonfiguration ergänzen
                    IBACnetMBSToolLib bacnettool = SFU.GetInterfaceFromDLL("SaInterface.IBACnetMBSToolLib", DriveUtil.PluginPfad(), "GProBACnet.dll") as IBACnetMBSToolLib;

                    uint uiDeviceId = m_BACnetDevice.IdDevice;
                    List<IItemBACnetObject> listOfbacObjects = projekt.BACnet.GetListAllBACnetObjects();

                    List<String> allBACnetNameInList = null;
                    bool bErrInSymtab = false;
                    String strBACSymtab = bacnettool.CreateBACnetSymTab(uiDeviceId, listOfbacObjects, projekt.MinBACnetId, projekt.MaxBACnetId, ref allBACnetNameInList, ref bErrInSymtab);

                    if (bErrInSymtab)
                    {
                        // Etwas verhunzt
                        bErrInSymtab = false;
                    }
                    if (!bErrInSymtab && strBACSymtab.Length > 0)
                    {
                        // BACnet-Einträge der SymTab anfügen
                        SaPropertyList listAll = new SaPropertyList(strBACSymtab, "\r");
                        m_PListAnlage.AddRange(listAll); // nur anfügen, nciht ersetzen
                    }
                    return !bErrInSymtab;
                }
                catch (Exception err)
                {
                    GPException ex = GPException.CastException(err, "SymTab-Erzeugung BACnet fehlgeschlagen!");
                    SaEventLog.Do.WriteToErrLog(System.Reflection.MethodBase.GetCurrentMethod(), ex);
                    SaErrorMessageBox.DisplayError(ex);
                }
            }
            return false;
        }

        /// <summary>
        /// erstellt den Abschnitt der Dimensionsbeschreibungen der SYMTAB
        /// </summary>
        /// <returns>Text der erstellten Dimensionsbeschreibungen</returns>
        public string CreateDimensionDescription()
        {
            // Writes a section with TEXT for every dimension in the table. The fallback unit id
            // gets an empty TEXT. The text is appended to the body and returned; each call appends
            // again.
            StringBuilder sbDim = new StringBuilder();
            Stopwatch sp = new Stopwatch();
            sp.Start();
            // erst einmal die von benutzt Dimensionen bekannt geben 
            IDictionaryEnumerator de = m_tabUsedDimension.GetEnumerator();
            while (de.MoveNext())
            {
                uint uiId = (uint)de.Key;
                if (uiId == 0x2400005F)
                {
                    sbDim.AppendLine("[0x" + uiId.ToString("X8") + "]");
                    sbDim.AppendLine("TEXT=");
                }
                else
                {
                    sbDim.AppendLine("[0x" + uiId.ToString("X8") + "]");
                    sbDim.AppendLine("TEXT=" + (string)de.Value);
                }
            }
            SaPropertyList listAll = new SaPropertyList(sbDim.ToString(), "\r\n");
            m_PListAnlage.AddRange(listAll); // nur anfügen, nciht ersetzen

            string strTime = "Symtab DimensionDescription zur Propertyliste hinzufügen - " + sp.GetSplitTimeInMilliseconds().ToString("f3") + " ms";
            WriteLineToMessages(strTime);
            return sbDim.ToString();
        }

        /// <summary>
        /// löscht die Sitzungsbezogenen Ids aus Sektion 0x90000001
        /// </summary>
        /// <returns>0, CPU wurd nicht in der Symtab gefunden wird 0 zurückgeliefert!</returns>
        public int SectionReinit_Clear()
        {
            // Resets section 0x90000001 to the single count item "0=0"; returns 0 whether or not
            // the section exists.
            SaProperty pEntry = m_PListAnlage["0x90000001"];

            if (pEntry == null)
                return 0;

            pEntry.Clear();
            pEntry.Items.Add(new SaPropertyItem("0", "0"));
            return 0; // 0 weil der Liste neu erstellt wird.
        }

        /// <summary>
        /// fügt der Sektion 0x90000001 die gefordetren Ids an muss vorher SectionReinit_Clear aufgerufen werden
        /// ausschließlich in KommUpload (macht vor jedem Uploadvorgang) zu verwenden!
        /// </summary>
        /// <param name="idListe">die hinzuzufügenden Ids</param>
        /// <returns>Anzahl der Einträge in der Sektion</returns>
        public int SectionReinit_Append(List<string> idListe)
        {
            // Appends ids keyed by the current item count and updates the "0" count. Example:
            // after a clear (one item) three ids get keys 1, 2, 3, the count becomes 4 and "0=3"
            // is returned.
            SaProperty pEntry = m_PListAnlage["0x90000001"];

            if (pEntry == null)
                return 0;

            int iCntItems = pEntry.Items.Count;
            foreach (string idString in idListe)
            {
                pEntry.Items.Add(new SaPropertyItem(iCntItems.ToString(), idString));
                iCntItems++;
            }
            // Item "0" is the count itself, so it is subtracted.
            int iNumAllItems = pEntry.Items.Count - 1; // -1 een wir bezeichnen den ersten weil wir schon Zählen
            pEntry.SetItemString("0", iNumAllItems.ToString());

            return iNumAllItems;
        }

        /// <summary>
        /// Wandelt die Einträge der Symtab in einen Text um
        /// </summary>
        /// <returns>String</returns>
        public string SymTabToText()
        {
            // Body list only; the header list is not included.
            return m_PListAnlage.ToString("\r\n");
        }

        /// <summary>
        /// Wandelt die Einträge der Symtab in einen Einfachen Text um
        /// </summary>
        /// <param name="strTrenner">der entsprechende Trenner</param>
        /// <returns>einfachen String</returns>
        public string SymTabToText(string strTrenner)
        {
            // A null or empty separator falls back to "\r\n".
            string strUsedTrenner = (strTrenner != null && strTrenner.Length > 0) ? strTrenner : "\r\n";
            return m_PListAnlage.ToString(strUsedTrenner);
        }

        /// <summary>
        /// Erstellt für den Abschnitt der SymTab eine entsprechende Checksumme mittels CRC-32 aus den Informationen,
        /// muss aufgerufen werden *nachdem* die SymTab erstellt wurde. (Nur PM muss bereits vorhanden sein)
        /// </summary>
        /// <param name="bSort">true = Sortiere die Abschnitte nach ID null = benutzt die Ids so wie sie in der Liste vorliegen</param>
        /// <returns>die CRC-32 Checksumme</returns>
        public uint BuildCrcFromSymTab(bool bSort)
        {
            // Hashes the body list only, skipping the two header sections. List sections (top byte
            // 0x3F) and description sections (top byte 0x23) are not hashed by themselves but
            // folded into the sections that reference them. `Hashtable.Add` throws if a list or
            // description id appears twice.
            SaPropertyList listSymTab = SymTabDaten;

            List<SaProperty> listSorted = new List<SaProperty>();
            Hashtable tabText = new Hashtable();

            foreach (SaProperty pEntry in (List<SaProperty>)listSymTab)
            {
                uint uiId = GpConvert.ToUInt(pEntry.Name);

                // Only the top byte decides the kind. Example: 0x3F000012 & 0xFF000000 gives
                // 0x3F000000, a list.
                uint uiSort = uiId & 0xFF000000;

                if (uiId == 0x01000000 || uiId == 0x01000002)
                {
                    // Kopfabschnitte ignorieren
                }
                else if (uiSort == 0x3F000000)
                {
                    // Listen
                    tabText.Add(uiId, pEntry);
                }
                else if (uiSort == 0x23000000)
                {
                    // Beschreibungen
                    // Elemente
                    StringBuilder sb = new StringBuilder();
                    // A description becomes the concatenated name and value of its items, e.g.
                    // TEXT with "Ein" gives "TEXTEin".
                    if (pEntry != null)
                    {
                        foreach (SaPropertyItem item in pEntry.Items)
                        {
                            sb.Append(item.Bezeichnung);
                            sb.Append(item.Wert);
                        }
                    }
                    tabText.Add(uiId, sb.ToString());
                }
                else
                {
                    listSorted.Add(pEntry);
                }
            }

            // Sorting by numeric id is optional; `CalcReproCRC` passes false, keeping list order.
            if (bSort)
                listSorted.Sort(new ItemSortById());

            SaSymTabCRC crc = new SaSymTabCRC();
            // Each remaining section is turned into one string (its id name plus its items) and
            // fed to `BuildCRC` in turn; `Final` returns the checksum.
            foreach (SaProperty pEntry in listSorted)
            {
                StringBuilder sb = new StringBuilder();

                // hier werden die [Ids] angefügt
                sb.Append(pEntry.Name);

                // Items come from `CreateSortBezeichnungList` rather than `pEntry.Items`.
                SaProperty pSBZ = pEntry.CreateSortBezeichnungList();

                foreach (SaPropertyItem item in pSBZ.Items)
                {
                    // For LISTE only the key is hashed, not the list id; the list's items follow,
                    // with the count for "0" and the description text for every other entry. Lists
                    // with equal content but different ids therefore give the same CRC.
                    if (item.Bezeichnung == "LISTE")
                    {
                        sb.Append(item.Bezeichnung);

                        uint uiListId = GpConvert.ToUInt(item.Wert);
                        SaProperty listeEntry = tabText[uiListId] as SaProperty;

                        if (listeEntry != null)
                        {
                            SaProperty pSBZItem = listeEntry;
                            foreach (SaPropertyItem itemL in pSBZItem.Items)
                            {
                                sb.Append(itemL.Bezeichnung);
                                if (itemL.Bezeichnung == "0") // Anzahl
                                    sb.Append(itemL.Wert);
                                else
                                {
                                    uint uiTextId = GpConvert.ToUInt(itemL.Wert);
                                    object objtext = tabText[uiTextId];
                                    // If a description id is unknown or not a text entry, only the
                                    // item key is added.
                                    if (objtext != null && objtext is string)
                                        sb.Append((string)objtext);
                                }
                            }
                        }
                    }
                    else
                    {
                        sb.Append(item.Bezeichnung);
                        sb.Append(item.Wert);
                    }
                }
                // hier die erstellte Zeile in die CRC mit einfügen
                crc.BuildCRC(sb.ToString());
            }
            // Checksumme
            uint uiCRC_32 = crc.Final();

            return uiCRC_32;
        }

        /// <summary>
        /// konvertiert alle Statischen Informationen der Symtabelle in den Binären teilabschnitt.
        /// </summary>
        /// <param name="sbLog">erstellt je SymDayFilter einen protokoll String</param>
        /// <param name="aBuffSymTab">der erstellte Binärbereich</param>
        /// <returns>true = Konvertierung fehlerfrei</returns>
        public bool ConvertStaticSymTabToBin(StringBuilder sbLog, out byte[] aBuffSymTab)
        {
            // Joins header and body (header first) and hands them to
            // `CreateSymTab.ConvertStaticSymTabToBin` with the current encoding; protocol lines
            // are appended to `sbLog` only when it is given.
            string strProtocollString;
            List<string> listProtocollSymDayFilter;
            SaPropertyList symtabComplete = new SaPropertyList();
            symtabComplete.AddRange(SymTabOpt);
            symtabComplete.AddRange(SymTabDaten);
            bool bConvertAllOK = CreateSymTab.ConvertStaticSymTabToBin(out strProtocollString, out listProtocollSymDayFilter, out aBuffSymTab, symtabComplete, TabEncoding);
            if (sbLog != null)
            {
                sbLog.AppendLine(strProtocollString);
                if (listProtocollSymDayFilter != null)
                {
                    foreach (String str in listProtocollSymDayFilter)
                        sbLog.AppendLine(str);
                }
            }
            return bConvertAllOK;
        }

        /// <summary>
        /// schreibt den kompletten Symtabe-Text in eine Textdatei
        /// </summary>
        /// <param name="strFileName">kompletter Dateipfad</param>
        /// <returns>ture = alles Initalisiert, false = in der Initialisierugn ist ein Fehler aufgetreten</returns>
        public bool SymTabToTextFile(string strFileName)
        {
            // Writes header and body text with `m_enc`, replacing any existing file. Errors are
            // translated, logged and shown, and the method returns false.
            StreamWriter m_hFile = null;
            try
            {
                // Zeitmessungen Anzeigen
                Stopwatch sp = new Stopwatch();
                string strContent = m_PListAnlageOpt.ToString("\r\n") + m_PListAnlage.ToString("\r\n");

                // Erfragen ob das Ausgabeverzeichnis vorhanden ist
                int iFind = strFileName.LastIndexOf("\\");
                // The folder is created only when a backslash follows the first character.
                // Example: "C:\out\a.sym" creates "C:\out"; "a.sym" creates nothing.
                if (iFind > 0)
                {
                    string strDirName = strFileName.Substring(0, iFind);
                    DriveUtil.CreateDirectoryGP(strDirName);
                }

                // existierende Datei löschen
                if (File.Exists(strFileName))
                    File.Delete(strFileName);
                // Öffnen und aufografen mit Encoding
                m_hFile = new StreamWriter(strFileName, false, m_enc);
                m_hFile.Write(strContent);
                m_hFile.Close();
                return true;
            }
            catch (Exception fehler)
            {
                string strMsg = LangUtils.Translate("GrafPro.SymTabErrorText1", "SymTabToTextFile()", strFileName).Replace("$LF$", "\r\n");
                GPException exGP = GPException.CastException(fehler, // origin ExceptionObject
                                                             strMsg); // msg
                SaEventLog.Do.WriteToErrLog(System.Reflection.MethodBase.GetCurrentMethod(), exGP);
                SaErrorMessageBox.DisplayError(exGP);
            }
            return false;
        }

        /// <summary>
        /// Schreibt den Binärbereich der SimTabelle in eine Datei
        /// </summary>
        /// <param name="aBuff">Speicher der zu schreibenden Informationnen</param>
        /// <param name="strFileName">kompletter Dateipfad</param>
        /// <returns>true = geschrieben, false = Fehler</returns>
        public static bool WriteBinArrayToFile(byte[] aBuff, string strFileName)
        {
            // Writes the buffer to a new or truncated file; errors are logged and shown and give
            // false.
            try
            {
                // A null buffer deletes an existing file instead and still returns true.
                if (aBuff != null)
                {
                    FileStream fileBin = new FileStream(strFileName, FileMode.Create, FileAccess.Write);
                    BinaryWriter fileWriter = new BinaryWriter(fileBin);

                    fileWriter.Write(aBuff);

                    fileWriter.Close();
                    fileBin.Close();
                }
                else
                {
                    // existierende Datei löschen
                    if (File.Exists(strFileName))
                        File.Delete(strFileName);
                }
                return true;
            }
            catch (Exception fehler)
            {
                string strMsg = LangUtils.Translate("GrafPro.SymTabErrorText1", "WriteBinArrayToFile()", strFileName).Replace("$LF$", "\r\n");
                GPException exGP = GPException.CastException(fehler, // origin ExceptionObject
                                                             strMsg); // msg
                SaEventLog.Do.WriteToErrLog(System.Reflection.MethodBase.GetCurrentMethod(), exGP);
                SaErrorMessageBox.DisplayError(exGP);
            }
            return false;
        }

        /// <summary>
        /// Fragt aus einer BinSymbol-Datei den Binärbereich der SimTabelle ab
        /// </summary>
        /// <param name="aBuff">ausgelesener Speicher der zu Informationnen</param>
        /// <param name="strFileName">kompletter Dateipfad</param>
        /// <returns>true = gelesen, false = Fehler</returns>
        public static bool ReadBinArrayFromFile(out byte[] aBuff, string strFileName)
        {
            // On any failure `aBuff` stays null and the error is logged, shown and returned as
            // false.
            aBuff = null;

            try
            {
                FileStream filebin = new FileStream(strFileName, FileMode.Open, FileAccess.Read);
                BinaryReader binReader = new BinaryReader(filebin);
                long iLen = binReader.BaseStream.Length;

                // The stream length is cast to int and read in one call.
                aBuff = binReader.ReadBytes((int)iLen);
                filebin.Close();
                return true;
            }
            catch (Exception fehler)
            {
                string strMsg = LangUtils.Translate("GrafPro.SymTabErrorText1", "ReadBinArrayFromFile()", strFileName).Replace("$LF$", "\r\n");
                GPException exGP = GPException.CastException(fehler, // origin ExceptionObject
                                                             strMsg); // msg
                SaEventLog.Do.WriteToErrLog(System.Reflection.MethodBase.GetCurrentMethod(), exGP);
                SaErrorMessageBox.DisplayError(exGP);
            }
            return false;
        }

        #endregion

        #region Hilfsklasse

        /// <summary>
        /// Orders sections by their id names converted with `GpConvert.ToUInt`, compared as
        /// unsigned; used when `BuildCrcFromSymTab` is asked to sort.
        /// </summary>
        public class ItemSortById : IComparer<SaProperty>
        {
            int IComparer<SaProperty>.Compare(SaProperty x, SaProperty y)
            {
                uint ixId = GpConvert.ToUInt(x.Name);
                uint iyId = GpConvert.ToUInt(y.Name);
                if (ixId < iyId)
                    return -1;
                else if (ixId > iyId)
                    return 1;
                else
                    return 0;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// liefert StationsNr der CPU
        /// </summary>
        public uint LogAdr
        {
            get { return m_uiLogAdr; }
        }

        /// <summary>
        /// liefert den Projektnamen
        /// </summary>
        public string ProjektName
        {
            get { return m_strProjektName; }
        }

        /// <summary>
        /// liefert Log-Messages
        /// </summary>
        public StringBuilder LogMsg
        {
            // Returns the live builder, so callers see later messages too.
            get { return m_sbMessages; }
        }

        /// <summary>
        /// Property auf die Symtab für eine PropertyListe und
        /// eine einfache Textkonvertierung
        /// </summary>
        public SaPropertyList SymTabDaten
        {
            // Live list; anything a caller adds changes later text, binary and CRC output.
            get { return m_PListAnlage; }
        }

        /// <summary>
        /// Propertylist für PRioritätsSymbTab
        /// </summary>
        public SaPropertyList SymTabOpt
        {
            get { return m_PListAnlageOpt; }
        }

        /// <summary>
        /// Kodierung wird benötigt aber kann auch verändert werden.
        /// </summary>
        public Encoding TabEncoding
        {
            get { return m_enc; }
            // Takes effect for text files and binary conversions made afterwards.
            set { m_enc = value; }
        }

        /// <summary>
        /// angefügte oder berechnete CRC32 Checksumme der gesamten SymTab
        /// </summary>
        public uint CRC_32
        {
            // Only stores the value; the shown methods do not write it into the header's CRC_32
            // entry.
            get { return m_CRC32; }
            set { m_CRC32 = value; }
        }

        /// <summary>
        /// fügt das Ergebnis der Symtabelle hinzu
        /// </summary>
        /// <returns>CRC-32 Checksumme über den aktuellen Symtab Inhalt</returns>
        public uint CalcCRC()
        {
            // Computes the unsorted CRC and stores it in `CRC_32`.
            uint crc_32 = CalcReproCRC();
            CRC_32 = crc_32;
            return crc_32;
        }

        /// <summary>
        /// berechnet eine CRC-32 Checksumme über den aktuellen Symtab Inhalt
        /// </summary>
        /// <returns>berechnete CRC-32 Check-Summe</returns>
        public uint CalcReproCRC()
        {
            // Uses list order without sorting, so the result depends on the order in which
            // sections were appended.
            uint crc_32 = BuildCrcFromSymTab(false);
            return crc_32;

        }
        #endregion
    } // class
}
