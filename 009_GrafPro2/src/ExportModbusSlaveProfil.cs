/*
 * Writes the Modbus slave register profile of each slave-enabled CPU as fixed-width,
 * semicolon-separated text files, in one folder per station. DoIt asks whether to raise the
 * revision. ExportModbusSlaveDpCPU picks one or both column layouts by mode.
 * ExportModbusSlaveDpCPU_More filters the CPU's slave points by register window and data-point
 * kind, and formats one line per point through BuildLinedModbusSlaveDp and BuildColumnValue.
 * Registers of the written points feed CreateBlockListe for the block files, and the revision
 * number carries over between runs in RevCount.txt. Write failures and per-point failures become
 * strings in a list whose count DoIt reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.Datentypen;
using IXRIRIO.GrafPro.DbUtils;
using IXRIRIO.GrafPro.HwUtils;
using WMB = IXRIRIO.GrafPro.WmBibliothek;

////////////////////////////////////////////////////////////



// Export Tool fuer die Konfiguration eines Modbus-Slave

namespace GrafPro2
{
    /// <summary>
    /// State shared by all exports of one instance: the plant model, the normalised version label,
    /// an optional target folder and the two layout tables that decide which files and columns are
    /// produced.
    /// </summary>
    public class ExportModbusSlaveProfil
    {
        // für den Austausch bzw. Kommunikation mit FormMain
        protected IXRIRIO.GrafPro.DataBase.Anlage m_objAnl = null;		// Anlagedaten
        /// <summary>
        /// Holds the version text after the constructor has cut it at the first '[' and put the
        /// program name in front of it. It becomes the middle part of the line in Comment.txt.
        /// </summary>
        protected string m_strVersion = null;                           // aktuelle Grafpro-Version

        /// <summary>
        /// When null or empty, DoIt falls back to DriveUtil.ModbusProjPath(). Either way, a
        /// subfolder ExportSlaveProfile\&lt;station&gt; is created below it for each CPU.
        /// </summary>
        public string m_strTargetPath = null;                           // Zielordner-Pfad
        /// <summary>
        /// Selects which layout table ExportModbusSlaveDpCPU passes on. Compatible uses
        /// m_ListFileDescription and Extended uses m_ListFileDescriptionExt. Compatible_2Files
        /// writes both, the extended set with _DOK inserted before the file extension.
        /// </summary>
        public enum tagMode
        {
            Compatible,
            Extended,
            Compatible_2Files
        };
        
        /// <summary>
        /// Describes one output file: its register window, its column layout and the data-point
        /// kinds it accepts. ExportModbusSlaveDpCPU_More keeps a point only when its Register lies
        /// within MinReg..MaxReg inclusive and its kind is a key of ValidIDs. The dictionary values
        /// are never read, so it serves purely as a set.
        /// </summary>
        public class ExportFileStruktur
        {
            /// <summary>
            /// Only Text changes the formatting: BuildColumnValue quotes Text values and pads them
            /// with underscores. How numbers print depends on the runtime type of the value passed
            /// (int plain, float or double with three decimals), not on whether the column is
            /// tagged Float or Integer.
            /// </summary>
            public enum DataTyp
            {
                Text,
                Float,
                Integer
            };

            /// <summary>
            /// One fixed-width field. Name is both the header text and the key that
            /// BuildLinedModbusSlaveDp switches on, so renaming a column changes which value fills
            /// it, and an unknown name leaves the field out of data lines entirely.
            /// </summary>
            public class Column
            {
                public string Name              { get; set; }
                /// <summary>
                /// Maximum field width in characters. 0 means no cut, and only Padding spaces
                /// follow the value. 65535 means no cut and no underscore padding. Any value in
                /// between cuts long values to end in " .." and pads the field, as traced in
                /// BuildColumnValue.
                /// </summary>
                public int    Length            { get; set; }
                public DataTyp Typ              { get; set; }
                /// <summary>
                /// Extra spaces after the field. For lengths 1..65534 the whole field, separator
                /// included, is padded to Length + Padding characters. A Text field already uses
                /// Length + 3 of them for quotes, underscores and ';'. Example: Length 16 and
                /// Padding 5 leave 2 trailing spaces.
                /// </summary>
                public int    Padding           { get; set; }  // set space when export
            }
            
            /// <summary>
            /// Short file-kind key (CL, HR or ZP). It picks the MaskCSV value and keys the per-kind
            /// register lists, and only CL and HR lead to block files.
            /// </summary>
            public string Typ                   {get;set;}
            public string FileName              {get;set;}
            /// <summary>
            /// Inclusive bounds, compared against each point's Register. The CL and ZP windows
            /// overlap, so ValidIDs alone keeps schedule points out of the coil file and other
            /// kinds out of the schedule file.
            /// </summary>
            public int    MinReg                {get;set;}  // min Registerbereich
            public int    MaxReg                {get;set;}  // max Registerbereich
            /// <summary>
            /// Column order is line order: both the header line and every data line are built by
            /// walking this list from first to last.
            /// </summary>
            public List<Column>  Columns        {get;set;}  // Column proper    
            public Dictionary<IDKenner, object> ValidIDs {get;set;}
            /// <summary>
            /// Put in front of the point's Name in the Bezeichnung column. ZP uses "ZP_", so a
            /// point named Pump1 is written as ZP_Pump1, and the prefix counts toward the
            /// 16-character limit.
            /// </summary>
            public string PrefixBezeichnung {get;set;}
        };

        /// <summary>
        /// Standard layout with three files: coils, holding registers and schedules. Literals like
        /// 001 and 09999 are ordinary decimal numbers in C#, so the windows are 1..29999,
        /// 30000..99999 and 1..9999. Multistate, life-safety, calendar, notification-class and
        /// channel kinds are accepted by both CL and HR, so their register number alone decides
        /// which of the two files they land in.
        /// </summary>
        public List<ExportFileStruktur> m_ListFileDescription = new List<ExportFileStruktur>()
        {
            new ExportFileStruktur()
            {  // standard only
                Typ = "CL", MinReg = 001, MaxReg = 29999, FileName="STR_Coils.txt" , PrefixBezeichnung = "",
                Columns = new List<ExportFileStruktur.Column>()
                {   
                    new ExportFileStruktur.Column(){Name = "REM",               Length = 4,     Padding = 0, Typ = ExportFileStruktur.DataTyp.Text},
                    new ExportFileStruktur.Column(){Name = "CLNr",              Length = 6,     Padding = 2, Typ = ExportFileStruktur.DataTyp.Integer},
                    new ExportFileStruktur.Column(){Name = "Gerätekennung",     Length = 16,    Padding = 5, Typ= ExportFileStruktur.DataTyp.Text},
                    new ExportFileStruktur.Column(){Name = "AnzKategorie",      Length = 7,     Padding = 9, Typ= ExportFileStruktur.DataTyp.Text},
                    new ExportFileStruktur.Column(){Name = "Bezeichnung",       Length = 16,    Padding = 5, Typ= ExportFileStruktur.DataTyp.Text},
                    new ExportFileStruktur.Column(){Name = "Kommentar",         Length = 48,    Padding = 5, Typ= ExportFileStruktur.DataTyp.Text},
                    new ExportFileStruktur.Column(){Name = "RO",                Length = 1,     Padding = 4, Typ = ExportFileStruktur.DataTyp.Integer},
                    new ExportFileStruktur.Column(){Name = "Text0",             Length = 16,    Padding = 5, Typ = ExportFileStruktur.DataTyp.Text},
                    new ExportFileStruktur.Column(){Name = "Text1",             Length = 16,    Padding = 5, Typ = ExportFileStruktur.DataTyp.Text},
                    new ExportFileStruktur.Column(){Name = "MaskCSV",           Length = 6,     Padding = 9, Typ = ExportFileStruktur.DataTyp.Integer},
                },

                ValidIDs = new Dictionary<IDKenner, object>()
                {
                    {IDKenner.BI_DP, null},
                    {IDKenner.BO_DP, null},
                    {IDKenner.LSV_DP, null},
                    {IDKenner.Status_DP, null},
                    {IDKenner.LSB_DP, null},
                    {IDKenner.BV_DP, null},
                    {IDKenner.BASV_DP, null},
                    {IDKenner.SMF_DP, null},
                    {IDKenner.BC_DP, null},
                    {IDKenner.BACnetMultiStateOutputDp, null},
                    {IDKenner.BACnetMultiStateValueDp, null},
                    {IDKenner.BACnetLifeSafetyPointDp, null},
                    {IDKenner.BACnetCalendarDp, null},
                    {IDKenner.BACnetNotificationClassDp, null},
                    {IDKenner.BACnetChannelDp, null}
                }
            },

            // on demand
            new ExportFileStruktur()
            {  // standard only
                Typ = "HR", MinReg = 30000, MaxReg = 99999, FileName="STR_HoldingReg.txt", PrefixBezeichnung = "",
                Columns = new List<ExportFileStruktur.Column>()
                {   
                    new ExportFileStruktur.Column(){Name = "REM",               Length = 4,     Padding = 0, Typ = ExportFileStruktur.DataTyp.Text},
                    new ExportFileStruktur.Column(){Name = "HRNr",              Length = 6,     Padding = 2, Typ = ExportFileStruktur.DataTyp.Integer},
                    new ExportFileStruktur.Column(){Name = "Gerätekennung",     Length = 16,    Padding = 5, Typ = ExportFileStruktur.DataTyp.Text},
                    new ExportFileStruktur.Column(){Name = "AnzKategorie",      Length = 7,     Padding = 9, Typ= ExportFileStruktur.DataTyp.Text},
                    new ExportFileStruktur.Column(){Name = "Bezeichnung",       Length = 16,    Padding = 5, Typ= ExportFileStruktur.DataTyp.Text},
                    new ExportFileStruktur.Column(){Name = "Kommentar",         Length = 48,    Padding = 5, Typ= ExportFileStruktur.DataTyp.Text},
                    new ExportFileStruktur.Column(){Name = "RO",                Length = 1,     Padding = 4, Typ = ExportFileStruktur.DataTyp.Integer},
                    new ExportFileStruktur.Column(){Name = "ÜBerAnfang",        Length = 16,    Padding = 5, Typ = ExportFileStruktur.DataTyp.Float},
                    new ExportFileStruktur.Column(){Name = "ÜBerEnde",          Length = 16,    Padding = 5, Typ = ExportFileStruktur.DataTyp.Float},
                    new ExportFileStruktur.Column(){Name = "ABerAnfang",        Length = 16,    Padding = 5, Typ = ExportFileStruktur.DataTyp.Float},
                    new ExportFileStruktur.Column(){Name = "ABerEnde",          Length = 16,    Padding = 5, Typ = ExportFileStruktur.DataTyp.Float},
                    new ExportFileStruktur.Column(){Name = "NkS",               Length = 1,     Padding = 4, Typ = ExportFileStruktur.DataTyp.Integer},
                    new ExportFileStruktur.Column(){Name = "Einheit",          Length = 16,    Padding = 5, Typ = ExportFileStruktur.DataTyp.Text},
                    new ExportFileStruktur.Column(){Name = "MaskCSV",           Length = 6,     Padding = 9, Typ = ExportFileStruktur.DataTyp.Integer},
                },

                ValidIDs = new Dictionary<IDKenner, object>()
                {
                    {IDKenner.AI_DP, null},
                    {IDKenner.AO_DP, null},
                    {IDKenner.PID_DP, null},
                    {IDKenner.HO_DP, null},
                    {IDKenner.TI_DP, null},
                    {IDKenner.AV_DP, null},
                    {IDKenner.ET_DP, null},
                    {IDKenner.GrafProCounterDP, null},
                    {IDKenner.GrafProEnergyDp, null},
                    {IDKenner.BACnetMultiStateOutputDp, null},
                    {IDKenner.BACnetMultiStateValueDp, null},
                    {IDKenner.BACnetLifeSafetyPointDp, null},
                    {IDKenner.BACnetCalendarDp, null},
                    {IDKenner.BACnetNotificationClassDp, null},
                    {IDKenner.BACnetChannelDp, null}
                }
            },

            // on demand 
            new ExportFileStruktur()
            {  // standard only
                Typ = "ZP",  MinReg = 1, MaxReg = 09999, FileName="STR_BZP.txt", PrefixBezeichnung = "ZP_",
                Columns = new List<ExportFileStruktur.Column>()
                {   
                    new ExportFileStruktur.Column(){Name = "REM",               Length = 4,     Padding = 0, Typ = ExportFileStruktur.DataTyp.Text},
                    new ExportFileStruktur.Column(){Name = "ZPNr",              Length = 6,     Padding = 2, Typ = ExportFileStruktur.DataTyp.Integer},
                    new ExportFileStruktur.Column(){Name = "Gerätekennung",     Length = 16,    Padding = 5, Typ = ExportFileStruktur.DataTyp.Text},
                    new ExportFileStruktur.Column(){Name = "Bezeichnung",       Length = 16,    Padding = 5, Typ = ExportFileStruktur.DataTyp.Text},
                    new ExportFileStruktur.Column(){Name = "WoPgm",             Length = 2,     Padding = 7, Typ = ExportFileStruktur.DataTyp.Integer},
                    new ExportFileStruktur.Column(){Name = "AnzJhrPgm",         Length = 2,     Padding = 10, Typ = ExportFileStruktur.DataTyp.Integer},
                    new ExportFileStruktur.Column(){Name = "AnzFeierPgm",       Length = 2,     Padding = 12, Typ = ExportFileStruktur.DataTyp.Integer},
                    new ExportFileStruktur.Column(){Name = "AnzEinmalPgm",      Length = 2,     Padding = 13, Typ = ExportFileStruktur.DataTyp.Integer},
                    new ExportFileStruktur.Column(){Name = "WoImJhrPgm",        Length = 2,     Padding = 11, Typ = ExportFileStruktur.DataTyp.Integer},
                    new ExportFileStruktur.Column(){Name = "AnzEinWoPgm",       Length = 2,     Padding = 12, Typ = ExportFileStruktur.DataTyp.Integer},
                    new ExportFileStruktur.Column(){Name = "MaskCSV",           Length = 6,     Padding = 9, Typ = ExportFileStruktur.DataTyp.Integer},
                },

                ValidIDs = new Dictionary<IDKenner, object>()
                {
                    {IDKenner.PGM_DP, null}
                }
            }
        };
        
        
        
        /// <summary>
        /// Extended layout: same files, windows and accepted kinds as m_ListFileDescription, plus
        /// extra trailing columns. The coil file adds an uncut comment. The holding-register file
        /// adds the comment with Length 0 (no cut, three spaces after it) and a list of state
        /// texts. The schedule file is unchanged. The file names are identical, so in
        /// Compatible_2Files mode only WriteToFile's suffix keeps the two sets apart.
        /// </summary>
        public List<ExportFileStruktur> m_ListFileDescriptionExt = new List<ExportFileStruktur>()
        {
            new ExportFileStruktur()
            {  // standard only
                // The first ten columns match the standard coil layout exactly, so a reader of
                // either file finds the same fields in the same positions, with UncutKommentar
                // appended last.
                Typ = "CL", MinReg = 001, MaxReg = 29999, FileName="STR_Coils.txt" , PrefixBezeichnung = "",
                Columns = new List<ExportFileStruktur.Column>()
                {   
                    new ExportFileStruktur.Column(){Name = "REM",               Length = 4,     Padding = 0, Typ = ExportFileStruktur.DataTyp.Text},
                    new ExportFileStruktur.Column(){Name = "CLNr",              Length = 6,     Padding = 2, Typ = ExportFileStruktur.DataTyp.Integer},
                    new ExportFileStruktur.Column(){Name = "Gerätekennung",     Length = 16,    Padding = 5, Typ= ExportFileStruktur.DataTyp.Text},
                    new ExportFileStruktur.Column(){Name = "AnzKategorie",      Length = 7,     Padding = 9, Typ= ExportFileStruktur.DataTyp.Text},
                    new ExportFileStruktur.Column(){Name = "Bezeichnung",       Length = 16,    Padding = 5, Typ= ExportFileStruktur.DataTyp.Text},
                    new ExportFileStruktur.Column(){Name = "Kommentar",         Length = 48,    Padding = 5, Typ= ExportFileStruktur.DataTyp.Text},
                    new ExportFileStruktur.Column(){Name = "RO",                Length = 1,     Padding = 4, Typ = ExportFileStruktur.DataTyp.Integer},
                    new ExportFileStruktur.Column(){Name = "Text0",             Length = 16,    Padding = 5, Typ = ExportFileStruktur.DataTyp.Text},
                    new ExportFileStruktur.Column(){Name = "Text1",             Length = 16,    Padding = 5, Typ = ExportFileStruktur.DataTyp.Text},
                    new ExportFileStruktur.Column(){Name = "MaskCSV",           Length = 6,     Padding = 9, Typ = ExportFileStruktur.DataTyp.Integer},
                    new ExportFileStruktur.Column(){Name = "UncutKommentar",    Length = 65535, Padding = 0, Typ = ExportFileStruktur.DataTyp.Text},
                },

                ValidIDs = new Dictionary<IDKenner, object>()
                {   
                    {IDKenner.BI_DP, null},
                    {IDKenner.BO_DP, null},
                    {IDKenner.LSV_DP, null},
                    {IDKenner.Status_DP, null},
                    {IDKenner.LSB_DP, null},
                    {IDKenner.BV_DP, null},
                    {IDKenner.BASV_DP, null},
                    {IDKenner.SMF_DP, null},
                    {IDKenner.BC_DP, null},
                    {IDKenner.BACnetMultiStateOutputDp, null},
                    {IDKenner.BACnetMultiStateValueDp, null},
                    {IDKenner.BACnetLifeSafetyPointDp, null},
                    {IDKenner.BACnetCalendarDp, null},
                    {IDKenner.BACnetNotificationClassDp, null},
                    {IDKenner.BACnetChannelDp, null}
                }
            },

            // on demand 
            new ExportFileStruktur()
            {  // standard only
                Typ = "HR", MinReg = 30000, MaxReg = 99999, FileName="STR_HoldingReg.txt" , PrefixBezeichnung = "",
                Columns = new List<ExportFileStruktur.Column>()
                {   
                    new ExportFileStruktur.Column(){Name = "REM",               Length = 4,     Padding = 0, Typ = ExportFileStruktur.DataTyp.Text},
                    new ExportFileStruktur.Column(){Name = "HRNr",              Length = 6,     Padding = 2, Typ = ExportFileStruktur.DataTyp.Integer},
                    new ExportFileStruktur.Column(){Name = "Gerätekennung",     Length = 16,    Padding = 5, Typ = ExportFileStruktur.DataTyp.Text},
                    new ExportFileStruktur.Column(){Name = "AnzKategorie",      Length = 7,     Padding = 9, Typ= ExportFileStruktur.DataTyp.Text},
                    new ExportFileStruktur.Column(){Name = "Bezeichnung",       Length = 16,    Padding = 5, Typ= ExportFileStruktur.DataTyp.Text},
                    new ExportFileStruktur.Column(){Name = "Kommentar",         Length = 48,    Padding = 5, Typ= ExportFileStruktur.DataTyp.Text},
                    new ExportFileStruktur.Column(){Name = "RO",                Length = 1,     Padding = 4, Typ = ExportFileStruktur.DataTyp.Integer},
                    new ExportFileStruktur.Column(){Name = "ÜBerAnfang",        Length = 16,    Padding = 5, Typ = ExportFileStruktur.DataTyp.Float},
                    new ExportFileStruktur.Column(){Name = "ÜBerEnde",          Length = 16,    Padding = 5, Typ = ExportFileStruktur.DataTyp.Float},
                    new ExportFileStruktur.Column(){Name = "ABerAnfang",        Length = 16,    Padding = 5, Typ = ExportFileStruktur.DataTyp.Float},
                    new ExportFileStruktur.Column(){Name = "ABerEnde",          Length = 16,    Padding = 5, Typ = ExportFileStruktur.DataTyp.Float},
                    new ExportFileStruktur.Column(){Name = "NkS",               Length = 1,     Padding = 4, Typ = ExportFileStruktur.DataTyp.Integer},
                    new ExportFileStruktur.Column(){Name = "Einheit",           Length = 16,    Padding = 5, Typ = ExportFileStruktur.DataTyp.Text},
                    new ExportFileStruktur.Column(){Name = "MaskCSV",           Length = 6,     Padding = 9, Typ = ExportFileStruktur.DataTyp.Integer},
                    new ExportFileStruktur.Column(){Name = "UncutKommentar",    Length = 0,     Padding = 3, Typ = ExportFileStruktur.DataTyp.Text},
                    new ExportFileStruktur.Column(){Name = "Ersatztexte",       Length = 65535, Padding = 0, Typ = ExportFileStruktur.DataTyp.Text},
                },

                ValidIDs = new Dictionary<IDKenner, object>()
                {
                    {IDKenner.AI_DP, null},
                    {IDKenner.AO_DP, null},
                    {IDKenner.PID_DP, null},
                    {IDKenner.HO_DP, null},
                    {IDKenner.TI_DP, null},
                    {IDKenner.AV_DP, null},
                    {IDKenner.ET_DP, null},
                    {IDKenner.GrafProCounterDP, null},
                    {IDKenner.GrafProEnergyDp, null},
                    {IDKenner.BACnetMultiStateOutputDp, null},
                    {IDKenner.BACnetMultiStateValueDp, null},
                    {IDKenner.BACnetLifeSafetyPointDp, null},
                    {IDKenner.BACnetCalendarDp, null},
                    {IDKenner.BACnetNotificationClassDp, null},
                    {IDKenner.BACnetChannelDp, null}
                }
            },

            // on demand 
            new ExportFileStruktur()
            {  // standard only
                Typ = "ZP",  MinReg = 1, MaxReg = 09999, FileName="STR_BZP.txt" , PrefixBezeichnung = "ZP_",
                Columns = new List<ExportFileStruktur.Column>()
                {   
                    new ExportFileStruktur.Column(){Name = "REM",               Length = 4,     Padding = 0, Typ = ExportFileStruktur.DataTyp.Text},
                    new ExportFileStruktur.Column(){Name = "ZPNr",              Length = 6,     Padding = 2, Typ = ExportFileStruktur.DataTyp.Integer},
                    new ExportFileStruktur.Column(){Name = "Gerätekennung",     Length = 16,    Padding = 5, Typ = ExportFileStruktur.DataTyp.Text},
                    new ExportFileStruktur.Column(){Name = "Bezeichnung",       Length = 16,    Padding = 5, Typ = ExportFileStruktur.DataTyp.Text},
                    new ExportFileStruktur.Column(){Name = "WoPgm",             Length = 2,     Padding = 7, Typ = ExportFileStruktur.DataTyp.Integer},
                    new ExportFileStruktur.Column(){Name = "AnzJhrPgm",         Length = 2,     Padding = 10, Typ = ExportFileStruktur.DataTyp.Integer},
                    new ExportFileStruktur.Column(){Name = "AnzFeierPgm",       Length = 2,     Padding = 12, Typ = ExportFileStruktur.DataTyp.Integer},
                    new ExportFileStruktur.Column(){Name = "AnzEinmalPgm",      Length = 2,     Padding = 13, Typ = ExportFileStruktur.DataTyp.Integer},
                    new ExportFileStruktur.Column(){Name = "WoImJhrPgm",        Length = 2,     Padding = 11, Typ = ExportFileStruktur.DataTyp.Integer},
                    new ExportFileStruktur.Column(){Name = "AnzEinWoPgm",       Length = 2,     Padding = 12, Typ = ExportFileStruktur.DataTyp.Integer},
                    new ExportFileStruktur.Column(){Name = "MaskCSV",           Length = 6,     Padding = 9, Typ = ExportFileStruktur.DataTyp.Integer},
                },

                ValidIDs = new Dictionary<IDKenner, object>()
                {
                    {IDKenner.PGM_DP, null}
                }
            }
        };
           

        /// <summary>
        /// Keeps the plant and target path and normalises the version label. The text is cut at the
        /// first '[', the program name is put in front and the result is trimmed. Example: "5.4
        /// [99]" becomes "5.4 ", then "&lt;name&gt; 5.4 ", then "&lt;name&gt; 5.4". A null or empty
        /// version is stored unchanged, so Comment.txt then carries an empty version part.
        /// </summary>
        public ExportModbusSlaveProfil(IXRIRIO.GrafPro.DataBase.Anlage objAnl, string strVersion, string strTargetPath = null)
		{
			m_objAnl = objAnl;
            m_strTargetPath = strTargetPath;

            m_strVersion = strVersion;
            if (!String.IsNullOrEmpty(m_strVersion))
            {
                //get rid of [1051]
                int pos = m_strVersion.IndexOf('[');
                if (pos >= 0)
                {
                    m_strVersion = m_strVersion.Substring(0, pos);
                }
                m_strVersion = ("GrafPro " + m_strVersion).Trim();
            }
		}

        /// <summary>
        /// Returns the whole file decoded with enc. It returns an empty string when opening or
        /// reading throws for any reason, a missing file included; the revision logic treats that
        /// empty result as "no earlier revision".
        /// </summary>
        protected string ReadFromFile(string strTargetPath, string strFileName, Encoding enc)
        {
            String strRet = "";
            try
            {
                using (StreamReader objReader = new StreamReader(Path.Combine(strTargetPath, strFileName), enc))
                {
                    strRet = objReader.ReadToEnd();
                }
            }
            catch (Exception)
            {
                strRet = "";
            }
            return strRet;
        }
        /// <summary>
        /// Creates or overwrites the file and writes the builder's text followed by one line break,
        /// because WriteLine is used. A non-empty strFileNameAddOn goes between name and extension:
        /// STR_Coils.txt with _DOK becomes STR_Coils_DOK.txt. Returns an empty string on success,
        /// or an error text built from the final file name and the exception message. Callers add
        /// any non-empty result to their error list.
        /// </summary>
        protected String WriteToFile(string strTargetPath, string strFileName, string strFileNameAddOn, Encoding enc, StringBuilder sbText)
        {
            String strRet = "";
            try
            {
                if (!String.IsNullOrEmpty(strFileNameAddOn))
                {
                    var fileNameOnly = Path.GetFileNameWithoutExtension(strFileName);
                    var extension = Path.GetExtension(strFileName);
                    strFileName = fileNameOnly + strFileNameAddOn + extension;
                }

                using (StreamWriter objWriter = new StreamWriter(Path.Combine(strTargetPath, strFileName), false, enc))
                {
                    objWriter.WriteLine(sbText.ToString());
                }
            }
            catch (Exception ex)
            {
                strRet = "ERROR (" + strFileName + ": " + ex.Message;
            }
            return strRet;
        }

        /// <summary>
        /// Splits register numbers into runs of consecutive values, returned as (first, last) pairs
        /// in ascending order. The input is sorted first, so its order does not matter, and an
        /// empty list gives no pairs. Example [5, 3, 4, 9]: sorted 3, 4, 5, 9; 3..5 is a run, 9
        /// breaks it and (3,5) is added; 9 stays alone at the end and is not added. Single
        /// registers in the middle do come out as (r, r) pairs, which the callers skip.
        /// </summary>
        protected List<KeyValuePair<int,int>> CreateBlockListe(List<int> listRegister, int iMaxBlockLen = 100)
        {
            int iStart = -1;
            int iLastStart = -1;
            int iCntElem = 0;
            List<KeyValuePair<int, int>> listBlock = new List<KeyValuePair<int, int>>();

            List<int> listSort = listRegister.OrderBy(v=> v).ToList<int>();

            foreach (var reg in listSort)
            {
                // The first register opens the first block; iLastStart always holds the highest
                // register of the block being built.
                if (iStart < 0)
                {
                    iStart = iLastStart = reg;
                    iCntElem = 1;
                    continue;
                }

                // is ned at last start ?
                if (reg - 1 == iLastStart)
                {

                    // The length test comes before the count is raised, so a run grows to
                    // iMaxBlockLen + 1 registers before it is closed. With the default 100,
                    // registers 1..150 give (1,101) and (102,150).
                    if (iCntElem > iMaxBlockLen)
                    {
                        // yes, but too long
                        listBlock.Add(new KeyValuePair<int, int>(iStart, iLastStart));
                        iStart = iLastStart = reg;
                        iCntElem = 1;
                    }
                    else
                    {
                        iLastStart = reg;
                        iCntElem++;
                    }
                }
                else
                {
                    // new block, finish old one
                    listBlock.Add(new KeyValuePair<int, int>(iStart, iLastStart));
                    // Any gap closes the current block and starts a new one at reg. A repeated
                    // register does the same, because reg - 1 then differs from iLastStart: [4,4]
                    // gives (4,4) plus a lone trailing 4.
                    iStart = iLastStart = reg;
                    iCntElem = 1;
                }
            }

            // The trailing block is kept only if it has at least two registers. A lone last
            // register is dropped, and so is the only register of a one-element input.
            if (iCntElem > 1)
            {
                listBlock.Add(new KeyValuePair<int, int>(iStart, iLastStart));
            }

            return listBlock;
        }

        // kan = K+Zahl+-Zahl
        protected bool IsValidKategorieFormat (string a_strTest)
        {
            // Accepts exactly one '-' with one to three characters on each side; the characters
            // themselves are not checked. "T66-112" and "ab-1" pass. "T661-1", "A-B-C" and "-12"
            // fail.
            var listSplit = a_strTest.Split(new char[] { '-' });
            if (listSplit.Length != 2)
                return false;

            if (String.IsNullOrEmpty(listSplit[0]) || String.IsNullOrEmpty(listSplit[1]))
                return false;

            if (listSplit[0].Length > 3 || listSplit[1].Length > 3)
                return false;

            return true;
        }
        /// <summary>
        /// Takes the text after the last backslash of a plan path, trimmed, and tests it as a
        /// category. "Site\Sheet\K12-5" yields "K12-5" and true. A path without a backslash, or one
        /// ending in a backslash, leaves the out value empty, and an empty value fails the test.
        /// </summary>
        protected bool CheckPlanInfo(out string strPlanInfoOut, string strPlanInfo)
        {
            strPlanInfoOut = "";

            int iPos = strPlanInfo.LastIndexOf("\\");
            if (iPos >= 0 && strPlanInfo.Length - 1 > iPos)
                strPlanInfoOut = strPlanInfo.Substring(iPos+1).Trim();

            return IsValidKategorieFormat(strPlanInfoOut);
        }
        /// <summary>
        /// Derives the display category from the point's plan path. For the multi-placement
        /// subtype, the first plan entry in list order whose last segment passes the format test
        /// wins; otherwise only PlanInfo is checked. When nothing matches, the fixed default is
        /// returned. BuildLinedModbusSlaveDp may still replace the result with a valid user-set
        /// category.
        /// </summary>
        protected string BuildAnzKategorie(CModbusSlaveDpktEx a_dp)
        {
            if (a_dp is CModbusSlaveDpktEx1)
            {
                CModbusSlaveDpktEx1 dpBV = (CModbusSlaveDpktEx1)a_dp;
                foreach (var sPlanInfo in dpBV.ListPlanInfo)
                {
                    string strTest = "";
                    if (CheckPlanInfo(out strTest, sPlanInfo))
                        return strTest;
                }
            }
            else
            {
                string strTest = "";
                if (CheckPlanInfo(out strTest, a_dp.PlanInfo))
                    return strTest;
            }

            return "T66-112";

        }
        /// <summary>
        /// Turns one value into a padded field. Strings pass through, float and double get three
        /// decimals ("f3", current culture), and int and uint get their plain digits; any other
        /// type becomes an empty string. For a data line, long values are cut, Text is quoted and
        /// underscore-padded, and ';' is appended. A header field gets only the final space
        /// padding. A null value skips all of this, ';' included, and yields just spaces.
        /// </summary>
        protected string BuildColumnValue(object oValue, ExportFileStruktur.Column descColumn, bool bHead = false)
        {
            string strValue = "";
            try
            {
                if (oValue != null)
                {
                    // first init string
                    if (oValue is String)
                        strValue = (string)oValue;
                    else if (oValue is float)
                        strValue = ((float)oValue).ToString("f3");
                    else if (oValue is double)
                        strValue = ((double)oValue).ToString("f3");
                    else if (oValue is int)
                        strValue = ((int)oValue).ToString();
                    else if (oValue is uint)
                        strValue = ((uint)oValue).ToString();

                    // format for string
                    if (!bHead)
                    {
                        if (descColumn.Length > 0)
                        {
                            // Lengths of 65535 are never cut. Otherwise the cut keeps Length - 3
                            // characters and adds " ..", so the result is exactly Length long: a
                            // 20-character comment in a 16-wide column keeps its first 13
                            // characters. A value of up to three characters that still exceeds
                            // Length becomes "?".
                            if (strValue.Length > descColumn.Length && descColumn.Length < 65535)
                            {
                                // cut to max len
                                if (strValue.Length > 3)
                                    strValue = strValue.Substring(0, descColumn.Length - 3) + " ..";
                                else
                                    strValue = "?";
                            }

                            // Text gets quotes, then underscores up to Length + 2, so every
                            // bounded text field is Length + 2 characters long before the ';'.
                            // Example: ABC in a 16-wide column becomes "ABC" followed by 13
                            // underscores.
                            if (descColumn.Typ == ExportFileStruktur.DataTyp.Text)
                            {
                                strValue = "\"" + strValue + "\"";
                                if (descColumn.Length < 65535)
                                    strValue = strValue.PadRight(descColumn.Length + 2, '_');
                            }
                        }
                        else
                        {
                            // max len, only format 
                            if (descColumn.Typ == ExportFileStruktur.DataTyp.Text)
                                strValue = "\"" + strValue + "\"";
                        }

                        // The separator is added after the field body, so the space padding below
                        // comes after the ';'. Lengths 0 and 65535 take the else branch there and
                        // get exactly Padding spaces, whatever the value's length.
                        strValue += ";";
                    }
                }

                // add space for column
                if (descColumn.Length >= 1 && descColumn.Length < 65535)
                    strValue = strValue.PadRight(descColumn.Length + descColumn.Padding);
                else
                    strValue += new string(' ', descColumn.Padding);
            }
            catch (Exception)
            {
                // ERR replaces the whole field, separator and padding included.
                strValue = "ERR";
            }

            return strValue;
        }


        /// <summary>
        /// Bildet eine Zeile für Modbus Slave Exportdatei für den Kopf
        /// </summary>
        protected String BuildLinedModbusSlaveHead(ExportFileStruktur itemExport)
        {
            // Each column name is padded to Length + Padding; names are never cut, quoted or
            // separated by ';'. TrimEnd then removes the padding of the last column, so the header
            // line ends at the last name.
            StringBuilder sbData = new StringBuilder();
            foreach (ExportFileStruktur.Column columnIt in itemExport.Columns)
                sbData.Append(BuildColumnValue(columnIt.Name, columnIt, true));

            return sbData.ToString().TrimEnd();
        }

        /// <summary>
        /// Bildet eine Zeile für Modbus Slave Exportdatei für den DP
        /// </summary>
        protected String BuildLinedModbusSlaveDp(string strKennungCPU, List<Ixririo_BACnetXmlAtt> listAtt, int iIdxDP, CModbusSlaveDpktEx dp, ExportFileStruktur itemExport)
        {
            // Builds one data line by walking itemExport.Columns and filling each known column
            // name. listAtt[0] holds the point's own attributes. The last entry supplies ranges,
            // texts and units: for a list item with its own properties that entry is the item's,
            // otherwise it is the same object as listAtt[0]. An empty list gives an empty line.
            StringBuilder sbData = new StringBuilder();

            if (listAtt.Count <= 0)
                return "";

            SpecialAnalogListProperties attSpecialList = null;

            // The BACnet type of this last attribute set chooses the branch in the range, NkS,
            // unit and state-text columns.
            Ixririo_BACnetXmlAtt att = listAtt.Last<Ixririo_BACnetXmlAtt>();
            BACnet_Object_Type iObjType = att.GetBACnetTyp();

            // ScrollSchritte speziell für AnalogList-DP
            string strAttTyp = listAtt[0].GetBACnetProp("Typ");
            // A non-empty Typ property on the point's own attributes marks a list point, whose
            // scroll steps can differ per item index. The per-index table is built here once per
            // line.
            if (!String.IsNullOrEmpty(strAttTyp))
                attSpecialList = new SpecialAnalogListProperties(listAtt[0]);


            //Modbus Multiplikator
            int iModbusSkal = 1;
            // ModbusSkal scales only the ÜBer columns; an absent or empty property keeps the
            // factor 1. Example: ModbusSkal 10 with Max_Pres_Value 50 gives ÜBerEnde 500.000 but
            // ABerEnde 50.000.
            if (listAtt[0].IsBACnetPropAvailable("ModbusSkal"))
            {
                string strModbusSkal = listAtt[0].GetBACnetProp("ModbusSkal");
                iModbusSkal = string.IsNullOrEmpty(strModbusSkal) ? 1 : GpConvert.ToInt(strModbusSkal);
            }

            // Infos aufbereiten
            foreach (ExportFileStruktur.Column columnIt in itemExport.Columns)
            {
                switch (columnIt.Name)
                {
                // REM is blank spaces over the full field width with no ';', so each data line
                // starts with four spaces under the REM header.
                case "REM":
                    sbData.Append("".PadRight(columnIt.Length + columnIt.Padding));
                    break;

                // The three file kinds name their register column differently; all of them show
                // the point's Register.
                case "ZPNr":
                case "CLNr":
                case "HRNr":
                    sbData.Append(BuildColumnValue(dp.Register, columnIt));
                    break;

                case "Gerätekennung":
                    sbData.Append(BuildColumnValue(strKennungCPU, columnIt));
                    break;

                case "AnzKategorie":
                    string strKat = BuildAnzKategorie(dp);
                    // A user-set ModbusSlaveKat on the last attribute set replaces the plan-path
                    // category only if it passes the same format check. An invalid entry is
                    // ignored without any notice.
                    string strUsrKat = att.GetBACnetProp("ModbusSlaveKat");
                    if (!String.IsNullOrEmpty(strUsrKat))
                    {
                        // if not valid, .....
                        if (IsValidKategorieFormat(strUsrKat))
                            strKat = strUsrKat;
                    }

                    sbData.Append(BuildColumnValue(strKat, columnIt));
                    break;

                case "Bezeichnung":
                    // The cut to the 16-character column width happens after the prefix is added,
                    // so "ZP_" takes three of those characters.
                    String strName = itemExport.PrefixBezeichnung + dp.Name;
                    sbData.Append(BuildColumnValue(strName, columnIt));
                    break;

                case "Kommentar":
                case "UncutKommentar":
                    // Kommentar and UncutKommentar read the same text; only the column's Length
                    // decides whether it is cut at 48 characters or kept whole.
                    sbData.Append(BuildColumnValue(dp.Kommentar, columnIt));
                    break;

                case "RO":
                    // RO is 1 for signal points and 0 otherwise. It is passed as text, but the
                    // column is tagged Integer, so it is not quoted.
                    sbData.Append(BuildColumnValue(dp.IsSignal ? "1" : "0", columnIt));
                    break;

                case "Text0":
                    // falls Text von Zugehöriger DPC Text, wird dieser hier verwendet
                    string strText0 = att != null ? att.txt0.TranslateCond() : "(0)";
                    sbData.Append(BuildColumnValue(strText0, columnIt));
                    break;

                case "Text1":
                    // falls Text von Zugehöriger DPC Text, wird dieser hier verwendet
                    string strText1 = att != null ? att.txt1.TranslateCond() : "(1)";
                    sbData.Append(BuildColumnValue(strText1, columnIt));
                    break;

                // The ÜBer pair gives the range multiplied by ModbusSkal; the ABer pair gives the
                // same range unscaled. Multistate: 0 to states - 1. Analog value and input:
                // Min_Pres_Value to Max_Pres_Value. Binary value and analog output: 0 to 1. Every
                // other type: -99999 to 99999. Ints print without decimals and floats or doubles
                // with three, so "0" and "99999.000" can appear in the same column.
                case "ÜBerAnfang":
                    if (iObjType == BACnet_Object_Type.MULTISTATE_VALUE || iObjType == BACnet_Object_Type.MULTISTATE_OUTPUT)
                        sbData.Append(BuildColumnValue(0, columnIt));
                    else if (iObjType == BACnet_Object_Type.ANALOG_VALUE || iObjType == BACnet_Object_Type.ANALOG_INPUT)
                    {
                        // Min_Pres_Value
                        Double dMin = GpConvert.ToDouble(att.GetBACnetProp("Min_Pres_Value"));
                        sbData.Append(BuildColumnValue(dMin*iModbusSkal, columnIt));
                    }
                    else if (iObjType == BACnet_Object_Type.BINARY_VALUE || iObjType == BACnet_Object_Type.ANALOG_OUTPUT)
                        sbData.Append(BuildColumnValue(0, columnIt));
                    else
                        sbData.Append(BuildColumnValue(-99999f, columnIt));
                    break;

                case "ÜBerEnde":
                    if (iObjType == BACnet_Object_Type.MULTISTATE_VALUE || iObjType == BACnet_Object_Type.MULTISTATE_OUTPUT)
                    {
                        // count
                        Int32 iCnt = Convert.ToInt32(att.GetBACnetProp("states"));
                        // Example: a multistate point with states 4 and factor 2 gives 6 here and
                        // 3 in ABerEnde. Convert.ToInt32 returns 0 for a null string, which yields
                        // -1 times the factor. A non-numeric value throws, and
                        // ExportModbusSlaveDpCPU_More then writes an ERROR line for the point.
                        sbData.Append(BuildColumnValue((iCnt-1)*iModbusSkal, columnIt));
                    }
                    else if (iObjType == BACnet_Object_Type.ANALOG_VALUE || iObjType == BACnet_Object_Type.ANALOG_INPUT)
                    {
                        // Max_Pres_Value
                        Double dMax = GpConvert.ToDouble(att.GetBACnetProp("Max_Pres_Value"));
                        sbData.Append(BuildColumnValue(dMax*iModbusSkal, columnIt));
                    }
                    else if (iObjType == BACnet_Object_Type.BINARY_VALUE || iObjType == BACnet_Object_Type.ANALOG_OUTPUT)
                        sbData.Append(BuildColumnValue(iModbusSkal, columnIt));
                    else
                        sbData.Append(BuildColumnValue(99999f, columnIt));
                    break;

                case "ABerAnfang":
                    if (iObjType == BACnet_Object_Type.MULTISTATE_VALUE || iObjType == BACnet_Object_Type.MULTISTATE_OUTPUT)
                        sbData.Append(BuildColumnValue(0, columnIt));
                    else if (iObjType == BACnet_Object_Type.ANALOG_VALUE || iObjType == BACnet_Object_Type.ANALOG_INPUT)
                    {
                        // Min_Pres_Value
                        Double dMin = GpConvert.ToDouble(att.GetBACnetProp("Min_Pres_Value"));
                        sbData.Append(BuildColumnValue(dMin, columnIt));
                    }
                    else if (iObjType == BACnet_Object_Type.BINARY_VALUE || iObjType == BACnet_Object_Type.ANALOG_OUTPUT)
                        sbData.Append(BuildColumnValue(0, columnIt));
                    else
                        sbData.Append(BuildColumnValue(-99999f, columnIt));
                    break;


                case "ABerEnde":
                    if (iObjType == BACnet_Object_Type.MULTISTATE_VALUE || iObjType == BACnet_Object_Type.MULTISTATE_OUTPUT)
                    {
                        // count
                        Int32 iCnt = Convert.ToInt32(att.GetBACnetProp("states"));
                        sbData.Append(BuildColumnValue((iCnt-1), columnIt));
                    }
                    else if (iObjType == BACnet_Object_Type.ANALOG_VALUE || iObjType == BACnet_Object_Type.ANALOG_INPUT)
                    {
                        // Max_Pres_Value
                        Double dMax = GpConvert.ToDouble(att.GetBACnetProp("Max_Pres_Value"));
                        sbData.Append(BuildColumnValue(dMax, columnIt));
                    }
                    else if (iObjType == BACnet_Object_Type.BINARY_VALUE || iObjType == BACnet_Object_Type.ANALOG_OUTPUT)
                        sbData.Append(BuildColumnValue(1, columnIt));
                    else
                        sbData.Append(BuildColumnValue(99999f, columnIt));
                    break;

                // Decimal places come from a scroll step chosen in rising priority: the default,
                // the point's own ScrollSchritt, the item's ScrollSchritt when the item has its
                // own attribute set, and finally the per-index entry of a list point. A later
                // source overrides an earlier one only when it yields a value. All non-analog
                // types get 0.
                case "NkS":
                    // SpezialFall NkS (Eingangsfall)
                    if (iObjType == BACnet_Object_Type.MULTISTATE_VALUE || iObjType == BACnet_Object_Type.MULTISTATE_OUTPUT)
                        sbData.Append(BuildColumnValue(0, columnIt));
                    else if (iObjType == BACnet_Object_Type.ANALOG_VALUE || iObjType == BACnet_Object_Type.ANALOG_INPUT)
                    {
                        // ScrollSchritt default
                        var scrollSchritt = GrafProScrollSchritte.GetDefaultScrollSchritt;

                        // ScrollSchritt from AnalogList
                        if (listAtt[0].IsBACnetPropAvailable("ScrollSchritt"))
                        {
                            Double dScrollSchritt = GpConvert.ToDouble(listAtt[0].GetBACnetProp("ScrollSchritt"));
                            // GetScrollSchritt returns an object. Only a string/double pair is
                            // taken; anything else leaves the step already chosen in place.
                            object oScrollSchritt = GrafProScrollSchritte.GetScrollSchritt(dScrollSchritt);
                            if (oScrollSchritt != null && oScrollSchritt is KeyValuePair<string, Double>)
                                scrollSchritt = (KeyValuePair<string, Double>)oScrollSchritt;
                        }

                        // ScrollSchritt from AI-DP
                        if ((att != listAtt[0]) && att.IsBACnetPropAvailable("ScrollSchritt"))
                        {
                            // att differs from listAtt[0] only when an item attribute set was
                            // appended, so this step reads the item's own value and can override
                            // the list point's value.
                            Double dScrollSchritt = GpConvert.ToDouble(att.GetBACnetProp("ScrollSchritt"));
                            object oScrollSchritt = GrafProScrollSchritte.GetScrollSchritt(dScrollSchritt);
                            if (oScrollSchritt != null && oScrollSchritt is KeyValuePair<string, Double>)
                                scrollSchritt = (KeyValuePair<string, Double>)oScrollSchritt;
                        }

                        // ScrollSchritt from AnalogList (Analog-List-Special)
                        if (attSpecialList != null)
                        {
                            // iIdxDP is the item number, which is 0 for a plain point. For a list
                            // whose ScrollSchritt holds several values, index 0 finds no entry,
                            // because those entries are stored from key 1 on.
                            KeyValuePair<string, double>? val = attSpecialList.GetScrollSchrittFromIndex(iIdxDP);
                            if (val.HasValue)
                                scrollSchritt = (KeyValuePair<string, Double>)val;
                        }


                        // from ScrollSchritt to NKS
                        int iNKS = GrafProScrollSchritte.GetNKSfromScrollSchritt(scrollSchritt);
                        sbData.Append(BuildColumnValue(iNKS, columnIt));
                    }
                    else if (iObjType == BACnet_Object_Type.BINARY_VALUE || iObjType == BACnet_Object_Type.ANALOG_OUTPUT)
                        sbData.Append(BuildColumnValue(0, columnIt));
                    else
                        sbData.Append(BuildColumnValue(0, columnIt));
                    break;

                case "Einheit":
                    if (iObjType == BACnet_Object_Type.MULTISTATE_VALUE || iObjType == BACnet_Object_Type.MULTISTATE_OUTPUT)
                        sbData.Append(BuildColumnValue("", columnIt));
                    else if (iObjType == BACnet_Object_Type.ANALOG_VALUE || iObjType == BACnet_Object_Type.ANALOG_INPUT)
                    {
                        // The units are translated and then compared with the translated no-units
                        // token, so both sides are in the same language and the no-units case
                        // prints as an empty text field.
                        string units = att.GetBACnetProp("Units").TranslateCond();
                        if (units == "$dim_no-units".TranslateCond())
                            units = "";

                        sbData.Append(BuildColumnValue(units, columnIt));
                    }
                    else if (iObjType == BACnet_Object_Type.BINARY_VALUE || iObjType == BACnet_Object_Type.ANALOG_OUTPUT)
                        sbData.Append(BuildColumnValue("", columnIt));
                    else
                        sbData.Append(BuildColumnValue("", columnIt));
                    break;

                case "Ersatztexte":
                    // Lists state texts as [index]=text joined with ", ". A multistate point with
                    // states 3 gives "[0]=Off, [1]=Low, [2]=High". Binary values give their two
                    // texts, and every other type an empty field. The column is 65535 wide, so the
                    // list is quoted but never cut or padded.
                    if (iObjType == BACnet_Object_Type.MULTISTATE_VALUE || iObjType == BACnet_Object_Type.MULTISTATE_OUTPUT)
                    {
                        StringBuilder sb = new StringBuilder();

                        // count
                        Int32 iCnt = Convert.ToInt32(att.GetBACnetProp("states"));
                        for (int i = 0; i < iCnt; i++)
                        {
                            string strCond = att.GetBACnetProp("txt" + i).TranslateCond();
                            if (i > 0)
                                sb.Append(", ");
                            sb.Append("[" + i + "]=" + strCond);
                        }
                        sbData.Append(BuildColumnValue(sb.ToString(), columnIt));
                    }
                    else if (iObjType == BACnet_Object_Type.ANALOG_VALUE || iObjType == BACnet_Object_Type.ANALOG_INPUT)
                        sbData.Append(BuildColumnValue("", columnIt));
                    else if (iObjType == BACnet_Object_Type.BINARY_VALUE)
                    {
                        string strTxt0 = att.GetBACnetProp("txt0").TranslateCond();
                        string strTxt1 = att.GetBACnetProp("txt1").TranslateCond();
                        sbData.Append(BuildColumnValue("[0]=" + strTxt0 + ", [1]=" + strTxt1, columnIt));
                    }
                    else
                        sbData.Append(BuildColumnValue("", columnIt));
                    break;

                case "MaskCSV":
                    int iVal = 0;
                    // MaskCSV is a fixed number per file kind, matched case-insensitively on Typ,
                    // with 2 for any other kind.
                    if (String.Compare(itemExport.Typ, "CL", StringComparison.OrdinalIgnoreCase) == 0)
                        iVal = 10;
                    else if (String.Compare(itemExport.Typ, "HR", StringComparison.OrdinalIgnoreCase) == 0)
                        iVal = 26;
                    else if (String.Compare(itemExport.Typ, "ZP", StringComparison.OrdinalIgnoreCase) == 0)
                        iVal = 520;
                    else
                        iVal = 2; 

                    sbData.Append(BuildColumnValue(iVal, columnIt));
                    break;

                // Path: the plan path with the leading plant name, matched case-insensitively,
                // replaced by '.'. Example: "Plant\Sheet1" with plant name Plant becomes
                // ".\Sheet1"; other paths are written unchanged.
                case "Path":
                    string strPlanPath = dp.PlanInfo;
                    if (strPlanPath.ToUpper().StartsWith(m_objAnl.Name.ToUpper()))
                        strPlanPath = "." + strPlanPath.Substring(m_objAnl.Name.Length);
                    sbData.Append(BuildColumnValue(strPlanPath, columnIt));
                    break;

                    // single zp ...............
                case "WoPgm":
                    // The schedule columns other than AnzEinWoPgm are the same on every line: 1,
                    // 10, 10, 0 and 0, in the order the cases appear.
                    sbData.Append(BuildColumnValue(1, columnIt));
                    break;
                case "AnzJhrPgm":
                    sbData.Append(BuildColumnValue(10, columnIt));
                    break;
                case "AnzFeierPgm":
                    sbData.Append(BuildColumnValue(10, columnIt));
                    break;
                case "AnzEinmalPgm":
                    sbData.Append(BuildColumnValue(0, columnIt));
                    break;
                case "WoImJhrPgm":
                    sbData.Append(BuildColumnValue(0, columnIt));
                    break;
                case "AnzEinWoPgm":
                    // AnzEinWoPgm comes from the ModbusSlave_NumTimeShedulePerDay application
                    // setting, read with 8 as the default and 1 and 8 as the other two arguments.
                    // When the call yields no value, 8 is used.
                    int? iTmp1 = Registry.AppSettingsInteger("ModbusSlave_NumTimeShedulePerDay", 8, 1, 8);
                    var iAnzWoPgm = (iTmp1.HasValue && iTmp1.HasValue) ? iTmp1.Value : 8;
                    sbData.Append(BuildColumnValue(iAnzWoPgm, columnIt));
                    break;
                }

            }

            // TrimEnd removes the padding after the last field, then a single trailing ';' is
            // dropped, so each line ends with its last value and not with a separator.
            string result = sbData.ToString().TrimEnd();
            if (result.EndsWith(";"))
                result = result.Substring(0, result.Length - 1);
            return result;
        }

        /// <summary>
        /// Export aktulle Version
        /// </summary>
        protected List<String> ExportModbusSlaveDpCPU_More (List<ExportFileStruktur> listRelevantFileDescription, CpuInfo cpu, string strTargetPath, Encoding enc, bool bIncRevision, string strFileNameAddOn = "")
        {
            // Writes one set of profile files for one CPU into strTargetPath and returns the error
            // texts collected along the way. An empty list means every write and every point
            // succeeded. Only the layout files take strFileNameAddOn. STR_AZP, both block files,
            // STR_Geraet, RevCount and Comment are always written under their plain names, so a
            // second call into the same folder replaces them.
            List<String> listGenerateFiles = new List<string>();
            string strErr;

            // All slave points of this CPU across every register range; each layout file below
            // filters them again.
            List<CModbusSlaveDpktEx> listModbusDP = HwInfo.GetModSlaveDpList(cpu);

            // Revision 
            uint rev = 1;
            // Without RevCount.txt, or when it cannot be read, the revision is 1 and is not raised
            // even if asked. Otherwise the stored number, raised to at least 1, goes up by one
            // when bIncRevision is set. The line break appended by WriteToFile is removed before
            // parsing. Example: the file holds "07", so rev is 7, or 8 with increment, and is
            // written back as "08".
            string strRevOld = ReadFromFile(strTargetPath, "RevCount.txt", enc).Replace("\r\n","");
            if (!String.IsNullOrEmpty(strRevOld))     // choose proper rev
            {
                uint revOld = GpConvert.ToUInt(strRevOld);
                rev = (uint)(revOld >= 1 ? revOld : 1);     // mist aber erlaubt
                if (bIncRevision)
                    rev++;
            }
            
            // Infos aufbereiten und speichern
            String strVer = m_strVersion;

            // all done
            String strKennungCPU = ((WMB.XML_Geraet)cpu.Geraet).Name;
            // Register numbers of the written points, per file kind. A point is recorded only if
            // it passes the kind filter and formats without an exception; the lists feed the block
            // files afterwards.
            var dicCount = new Dictionary<string, List<int>>();

            foreach (ExportFileStruktur itemExport in listRelevantFileDescription)
            {
                StringBuilder sbFile = new StringBuilder();
                // Each file starts with the header line and one blank line before the data lines.
                sbFile.AppendLine(BuildLinedModbusSlaveHead(itemExport));
                sbFile.AppendLine();

                // Points outside this file's inclusive register window are dropped and the rest
                // are sorted by register, so lines and later blocks come out in ascending order.
                var listDPSort = 
                    listModbusDP.Select(x => x)
                                .Where(x=> x.Register >= itemExport.MinReg && x.Register <= itemExport.MaxReg)
                                .OrderBy(x=> x.Register)
                                .ToList<CModbusSlaveDpktEx>();

                foreach (CModbusSlaveDpktEx item in listDPSort)
                {
                    try
                    {
                        uint uiDPID = item.DpktID;
                        int iItemNum = item.ItemNum;


                        List<Ixririo_BACnetXmlAtt> listAtt = new List<Ixririo_BACnetXmlAtt>();
                        // The point's own attribute set comes first when the point is a BACnet
                        // object; otherwise listAtt stays empty at this stage.
                        var objBacDp = m_objAnl.FbCfg.DP(uiDPID) as IBACnet_Object;
                        if (objBacDp != null)
                            listAtt.Add(new Ixririo_BACnetXmlAtt(objBacDp.Properties));

                        // SpecialHandling von AnalogList-DP
                        if (item.ItemNum > 0)
                        {
                            // A list point with an item number above 0 adds that item's attributes
                            // as a second entry. This happens only if the number is within
                            // NumItem, present in the table and has non-empty properties;
                            // otherwise the line uses the list point's attributes alone.
                            if (objBacDp is CSaGPItemListenParameter)
                            {
                                TabParaField tabPara = ((CSaGPItemListenParameter)objBacDp).WerteFeld;
                                if (tabPara != null && item.ItemNum <= tabPara.NumItem)
                                {
                                    if (tabPara.ContainsKey((uint)item.ItemNum))
                                    {
                                        TabParaFieldItem tabParaItem = tabPara[(uint)item.ItemNum] as TabParaFieldItem;
                                        if (tabParaItem != null)
                                        {
                                            // Vor 1082 wurde nur das XML_Attr des AL_DP genutzt
                                            // nach 1084 wird auch das Item-XML_Attr genützt
                                            if (!String.IsNullOrEmpty(tabParaItem.Eigenschaften))
                                                listAtt.Add(new Ixririo_BACnetXmlAtt(tabParaItem.Eigenschaften));
                                        }
                                    }
                                }
                            }
                        }

                        // check DP: the data-point kind of its BACnet type (186 + type; the IDs carry the kind of signal, parameter or schedule)
                        var idKenner = (listAtt.Count > 0 && Enum.TryParse(listAtt[0].Name, out BACnet_Object_Type oTyp)) ? (IDKenner)((int)IDKenner.AI_DP + (int)oTyp) : IdMgr.GetKennerFromID(item.DpktID);
                        // Points whose kind this file does not accept are skipped silently: no
                        // line, no register count, no error.
                        if (!itemExport.ValidIDs.ContainsKey(idKenner))
                            continue;

                            // build ModSlave DP
                        sbFile.AppendLine(BuildLinedModbusSlaveDp(strKennungCPU, listAtt, item.ItemNum, item, itemExport));

                        // count it
                        if (!dicCount.ContainsKey(itemExport.Typ))
                            dicCount.Add(itemExport.Typ, new List<int>());
                        dicCount[itemExport.Typ].Add(item.Register);
                    }
                    catch (Exception)
                    {
                        // A failing point still leaves a marker line in the file and one entry in
                        // the returned list; the loop then carries on with the next point.
                        sbFile.AppendLine("ERROR (" + item.Name + ")");
                        listGenerateFiles.Add("ERROR (" + itemExport.FileName + " | " + item.Name + ")");
                    }
                }

                // The layout file is written even when some points failed, with the add-on suffix;
                // a write error adds one more entry.
                strErr = WriteToFile(strTargetPath, itemExport.FileName, strFileNameAddOn, enc, sbFile);
                if (!String.IsNullOrEmpty(strErr))
                    listGenerateFiles.Add(strErr);
            }


            // setup additional files
            List<KeyValuePair<int,int>> listBlocks = null;

            // SEL_32_STR_AZP
            StringBuilder sb32_STR_AZP = new StringBuilder("REM ZPNr Gerätekennung        Bezeichnung         BerAnfang    BerEnde        WoPgm   AnzJhrPgm  AnzFeierPgm  AnzEinmalPgm  WoImJhrPgm  AnzEinWoPgm  MaskCSV");
            // STR_AZP.txt gets only its header line, with no data lines.
            strErr = WriteToFile(strTargetPath, "STR_AZP.txt", "", enc, sb32_STR_AZP);
            if (!String.IsNullOrEmpty(strErr))
                listGenerateFiles.Add(strErr);

            // SEL_33_STR_Block_CL
            StringBuilder sb33_STR_Block_CL = new StringBuilder();
            sb33_STR_Block_CL.AppendLine("REM Gerätekennung       BlockAnfang   BlockEnde        Klasse");

            // The coil block file always gets its header; a blank line and rows follow only when
            // coil registers were counted.
            if (dicCount.ContainsKey("CL"))
            {
                sb33_STR_Block_CL.AppendLine();
                // Only runs of at least two consecutive registers become rows; pairs with equal
                // start and end are skipped below.
                listBlocks = CreateBlockListe(dicCount["CL"]);            // with max len per block
                foreach (var block in listBlocks)
                {
                    if (block.Value == block.Key)
                        continue;

                    // Row layout: four spaces, then the quoted device name padded to 18, then
                    // start and end each padded to 12, separated by "; ", and finally the closing
                    // ";    1".
                    var row = "    " + ("\"" + strKennungCPU + "\"").PadRight(18) + "; " +
                              block.Key.ToString().PadRight(12) + "; " +
                              block.Value.ToString().PadRight(12) + ";    1";
                    sb33_STR_Block_CL.AppendLine(row);
                }
            }
            strErr = WriteToFile(strTargetPath, "STR_Block_CL.txt", "", enc, sb33_STR_Block_CL);
            if (!String.IsNullOrEmpty(strErr))
                listGenerateFiles.Add(strErr);


            // SEL_34_STR_Block_HR
            StringBuilder sb34_STR_Block_HR = new StringBuilder();
            sb34_STR_Block_HR.AppendLine("REM Gerätekennung       BlockAnfang   BlockEnde        Klasse");
            // Holding registers get the same block handling as coils. Schedule registers are
            // counted too but get no block file.
            if(dicCount.ContainsKey("HR"))
            {
                sb34_STR_Block_HR.AppendLine();
                listBlocks = CreateBlockListe(dicCount["HR"]);         // with max len per block
                foreach (var block in listBlocks)
                {
                    if (block.Value == block.Key)
                        continue;

                    var row = "    " + ("\"" + strKennungCPU + "\"").PadRight(18) + "; " +
                              block.Key.ToString().PadRight(12) + "; " +
                              block.Value.ToString().PadRight(12) + ";    1";
                    sb34_STR_Block_HR.AppendLine(row);
                }
            }
            strErr = WriteToFile(strTargetPath, "STR_Block_HR.txt", "", enc, sb34_STR_Block_HR);
            if (!String.IsNullOrEmpty(strErr))
                listGenerateFiles.Add(strErr);


            // SEL_35_STR_Geraet
            StringBuilder sb35_STR_Geraet = new StringBuilder();
            sb35_STR_Geraet.AppendLine("REM Gerätekennung        Gerätetyp            IdxAdr     IndexName            InCSV  MaskCSVFilterGruppe  SingelUse");
            sb35_STR_Geraet.AppendLine();

            // The device row is a template: the quoted device name fills both the first and the
            // second field, and the third and fourth fields are chosen by device name below.
            string template = "    $arg1$;  $arg2$;  $arg3$;  $arg4$;  1;     9;                   0";
            template = template.Replace("$arg1$", ("\"" + strKennungCPU + "\"").PadRight(18))
                               .Replace("$arg2$", ("\"" + strKennungCPU + "\"").PadRight(18));

            // Only three device names, compared case-insensitively, produce a row. For any other
            // name, STR_Geraet.txt holds just the header and a blank line.
            if(String.Equals(strKennungCPU, "6611-2", StringComparison.OrdinalIgnoreCase))
                sb35_STR_Geraet.AppendLine(template.Replace("$arg3$", 251.ToString().PadRight(8))
                                                   .Replace("$arg4$", "\"IND6611\"".PadRight(18)));
            else if (String.Equals(strKennungCPU, "6610", StringComparison.OrdinalIgnoreCase))
                sb35_STR_Geraet.AppendLine(template.Replace("$arg3$", 252.ToString().PadRight(8))
                                                   .Replace("$arg4$", "\"IND6610\"".PadRight(18)));
            else if (String.Equals(strKennungCPU, "6611-1", StringComparison.OrdinalIgnoreCase))
                sb35_STR_Geraet.AppendLine(template.Replace("$arg3$", 253.ToString().PadRight(8))
                                                   .Replace("$arg4$", "\"IND66XX\"".PadRight(18)));


            strErr = WriteToFile(strTargetPath, "STR_Geraet.txt", "", enc, sb35_STR_Geraet);
            if (!String.IsNullOrEmpty(strErr))
                listGenerateFiles.Add(strErr);

            // SEL_40_RevisionCount.txt
            StringBuilder sb40_RevisionCount = new StringBuilder(rev.ToString("D2"));
            // The revision is stored with at least two digits ("D2"), so 8 becomes "08"; it is the
            // value read back on the next export into this folder.
            strErr = WriteToFile(strTargetPath, "RevCount.txt", "", enc, sb40_RevisionCount);
            if (!String.IsNullOrEmpty(strErr))
                listGenerateFiles.Add(strErr);

            // SEL_50_Comment.txt
            string slCommentTemplate = "Gerät $arg1$ - $arg2$  [RV:$arg3$]";
            // Example for device X, version label V and revision 8: "Gerät X - V  [RV:0008]"; here
            // the revision is padded to four digits.
            string slComment = slCommentTemplate.Replace("$arg1$", strKennungCPU)
                                                .Replace("$arg2$", strVer)
                                                .Replace("$arg3$", rev.ToString("D4"));
            strErr = WriteToFile(strTargetPath, "Comment.txt", "", enc, new StringBuilder(slComment));
            if (!String.IsNullOrEmpty(strErr))
                listGenerateFiles.Add(strErr);

            // Holds only error texts; nothing is added for files that were written successfully.
            return listGenerateFiles;
        }

        /// <summary>
        /// Creates &lt;strPath&gt;\ExportSlaveProfile\&lt;station&gt; and runs the export for the
        /// chosen mode. In Compatible_2Files mode the standard set is written first and the
        /// extended set, with suffix _DOK, second. The second pass reads the RevCount.txt the first
        /// pass wrote, and its extra files replace those of the first pass. The error texts of all
        /// passes are returned together.
        /// </summary>
        protected List<String> ExportModbusSlaveDpCPU (CpuInfo cpu, string strPath, tagMode mode, Encoding enc, bool bIncRevision)
        {
            List<String> listGenerateFiles = new List<string>();

            // into pecular folder
            string strSubPath = Path.Combine(strPath, "ExportSlaveProfile");
            
            // add CPU
            strSubPath = Path.Combine(strSubPath, cpu.Station.ToString());
            DriveUtil.CreateDirectoryGP(strSubPath);


            if (mode == tagMode.Compatible)
                listGenerateFiles.AddRange(ExportModbusSlaveDpCPU_More(m_ListFileDescription, cpu, strSubPath, enc, bIncRevision));
            else if (mode == tagMode.Extended)
                listGenerateFiles.AddRange(ExportModbusSlaveDpCPU_More(m_ListFileDescriptionExt, cpu, strSubPath, enc, bIncRevision));
            else if (mode == tagMode.Compatible_2Files)
            {
                listGenerateFiles.AddRange(ExportModbusSlaveDpCPU_More(m_ListFileDescription, cpu, strSubPath, enc, bIncRevision));
                listGenerateFiles.AddRange(ExportModbusSlaveDpCPU_More(m_ListFileDescriptionExt, cpu, strSubPath, enc, bIncRevision, "_DOK"));
            }

            return listGenerateFiles;
        }

        /// <summary>
        /// Asks the user first, then exports every slave-enabled CPU and finally shows a summary. A
        /// Show() result of 1 raises the revision number; any other result keeps it. The target
        /// path is m_strTargetPath when set, otherwise the default Modbus project path. The summary
        /// carries the error count only when there is at least one error, plus the encoding's name
        /// and code page.
        /// </summary>
        public void DoIt(Encoding enc, tagMode mode = tagMode.Extended)
        {
            List<String> listGenerateFiles = new List<string>();

            // user settting
            MessageBoxEx dlg = new MessageBoxEx(LangUtils.TranslateMsgBoxText("MSG_ExportModbusSlaveQuestion"), LangUtils.Manager["GrafPro.MenuExtraModbusSlave"]);
            dlg.SetButtons(LangUtils.Manager["m_ctrlNoButton"], LangUtils.Manager["MSG_ExportModbusSlaveQuestionNextRev"]);
            bool bIncr = dlg.Show() == 1 ? true : false;

            String strTargetPath = String.IsNullOrEmpty(m_strTargetPath) ?  DriveUtil.ModbusProjPath() : m_strTargetPath;
            new HwInfo().InitModbusSlaveTables();   // the slave registers of the plant as it stands
            CpuInfoList cpuList = new CpuInfoList();
            foreach(CpuInfo cpu in cpuList.CpuListe)
            {
                // CPUs without the ModbusSlave flag get no folder and no files.
                if (cpu.ModbusSlave)
                    listGenerateFiles.AddRange(ExportModbusSlaveDpCPU(cpu, strTargetPath, mode, enc, bIncr));
            }


            // all OK ?
            string strAdd = "";
            // listGenerateFiles holds only error texts, so a non-zero count means something failed
            // during export.
            if (listGenerateFiles.Count > 0)
                strAdd = strAdd + "(ERR= " + listGenerateFiles.Count.ToString() + ")";

            // Ausgabefenster öffnen
            System.Windows.Forms.MessageBox.Show(
                LangUtils.TranslateMsgBoxText("MSG_ExportModbusSlave", strAdd, enc.EncodingName + " / " + enc.CodePage),
                LangUtils.Manager["GrafPro.MenuExtraModbusSlave"]);
        }


        /// <summary>
        /// Per-index scroll steps of a list point, parsed from its ScrollSchritt property. Without
        /// the property, or with a blank one, index 0 holds the default step, and a single value
        /// replaces it at index 0. A comma-separated list clears index 0 and stores entry i at key
        /// i + 1. Blank entries are skipped but keep their position: "1,,0.1" fills keys 1 and 3.
        /// </summary>
        public class SpecialAnalogListProperties
        {
            /// <summary>
            /// Keys are item indices as passed to GetScrollSchrittFromIndex; a plain point asks for
            /// index 0. Values are whatever GrafProScrollSchritte returned for each step.
            /// </summary>
            public Dictionary<int, object> m_dicScrollSchritte = new Dictionary<int, object>();
            public SpecialAnalogListProperties(Ixririo_BACnetXmlAtt att)
            {
                // default
                m_dicScrollSchritte.Add(0, GrafProScrollSchritte.GetDefaultScrollSchritt);

                // single
                if (att.IsBACnetPropAvailable("ScrollSchritt"))
                {
                    string strScroll = att.GetBACnetProp("ScrollSchritt").Trim();
                    // is valid ?
                    if (strScroll.Length > 0)
                    {
                        string[] arrSchritte = strScroll.Split(new char[] { ',' });
                        // multi
                        if (arrSchritte.Length > 1)
                        {
                            m_dicScrollSchritte.Clear();
                            for (int i = 0; i < arrSchritte.Length; i++)
                            {
                                string schritt = arrSchritte[i].Trim();
                                if (schritt.Length > 0)
                                {
                                    var val = GpConvert.ToDouble(arrSchritte[i]);
                                    m_dicScrollSchritte.Add(i + 1, GrafProScrollSchritte.GetScrollSchritt(val));
                                }
                            }
                        }
                        else if (arrSchritte.Length == 1)
                        {
                            m_dicScrollSchritte.Clear();
                            var val = GpConvert.ToDouble(arrSchritte[0]);
                            m_dicScrollSchritte.Add(0, GrafProScrollSchritte.GetScrollSchritt(val));
                        }
                    }
                }
            }
            /// <summary>
            /// Returns the stored step for an index, or null when the index has no entry;
            /// BuildLinedModbusSlaveDp then keeps the step it already had. A list point asked for
            /// index 0 gets null when its property holds several values.
            /// </summary>
            public KeyValuePair<string, double>? GetScrollSchrittFromIndex(int iIdxElem)
            {
                if (m_dicScrollSchritte.ContainsKey(iIdxElem))
                    return (KeyValuePair<string, double>)m_dicScrollSchritte[iIdxElem];

                return null;
            }
        }
    }
}
