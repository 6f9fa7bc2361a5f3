/*
 * Copies hardware-model rows and the rows that hang off them (devices, I/O channels, Modbus data
 * points, info objects) from the current project's dataset into a separate dataset. That dataset
 * is stored as ASTemp.xml under the project path, and a later paste reads it back and appends the
 * rows to the project with freshly allocated IDs. On the copy side, InitCopy creates an empty
 * clipboard dataset, the Export methods fill it table by table, and Write saves it. On the paste
 * side, InitPaste loads the file, then PasteModellDaten must run first, because its model list is
 * how PasteHwGeraete and PasteInfoObjekte translate old IDs into new ones. PasteHwGeraete must in
 * turn run before PasteHwEa and PasteModbusDpkt, which remap device IDs through its device list.
 */
#region Using directives

using System;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.Bibliothek.DATABASE;
using IXRIRIO.GrafPro.DbUtils;
using IXRIRIO.GrafPro.WmBibliothek;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;
using Microsoft.Win32;

#endregion

namespace IXRIRIO.GrafPro.DataBase
{
    #region SaHwAsClipboard

    /// <summary>
    /// Holds the project dataset and one clipboard dataset, plus the lists one paste step leaves
    /// behind for the next, so one instance should carry a whole copy or a whole paste sequence.
    /// </summary>
    public class SaHwAsClipboard
    {
        #region Private Fields
        /// <summary>
        /// Taken from Daten.CurrentProjekt when the object is built; m_tds is read from it. m_tds
        /// is the source when copying and the target when pasting.
        /// </summary>
        Anlage m_objAnl = null;
        TurboDataSetGP m_tds = null;
        /// <summary>
        /// Replaced by InitCopy or InitPaste. The Export methods and Write do nothing while it is
        /// null.
        /// </summary>
        TurboDataSetGP m_dsClipboard = null;

        /// <summary>
        /// Filled by PasteModellDaten. Each entry keeps the model's old idHW next to its newly
        /// allocated idHwNew, which later steps use to map references to pasted models.
        /// </summary>
        cHwModellListe PasteListe = null;
        /// <summary>
        /// Filled by PasteHwGeraete with each device's old idHW and new idHW_Neu. PasteHwEa and
        /// PasteModbusDpkt read it without a null check, so they need it set first.
        /// </summary>
        List<cHwGeraet> GeraeteListe = null;
        /// <summary>
        /// Rebuilt on every call of the matching Paste method, the same as the two lists below.
        /// </summary>
        List<cHwEA> EAListe = null;
        List<cHwModbus> ModbusListe = null;
        List<cHwInfo> InfoListe = null;

        #endregion

        #region Constructors

        /// <summary>
        /// The project is fixed here, so switching projects afterwards does not affect an existing
        /// instance.
        /// </summary>
        public SaHwAsClipboard()
        {
            m_objAnl = Daten.CurrentProjekt;
            m_tds = m_objAnl.DataSetProjekt;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Starts an empty clipboard and drops any previous one. It returns false only when the
        /// project has no dataset.
        /// </summary>
        public bool InitCopy()
        {
            if (m_tds == null) return false;
            m_dsClipboard = new TurboDataSetGP();

            if (m_dsClipboard == null) return false;

            return true;
        }

        /// <summary>
        /// Writes to the same ASTemp.xml path that InitPaste reads, creating the folder first when
        /// it is missing.
        /// </summary>
        public bool Write()
        {
            if ((m_tds == null) || (m_dsClipboard == null)) return false;

            string Pfad = DriveUtil.AnlagenPfad() + "\\ASTemp.xml";
            string PfadToCreate = DriveUtil.GetPath(Pfad);
            if (Directory.Exists(PfadToCreate) == false)
                Directory.CreateDirectory(PfadToCreate);
            m_dsClipboard.saveXml(Pfad);

            return true;
        }

        /// <summary>
        /// For each ID, formats it as hex with GpConvert.ToHex and looks up the row whose idHW
        /// matches. It then copies that row into the clipboard table column by column. IDs with no
        /// matching row are skipped silently.
        /// </summary>
        public void ExportHwModellDaten(IdListe liste)
        {
            if ((m_tds == null) || (m_dsClipboard == null)) return;

            TurboDataTableGP tab = m_tds.getTable("TabHardwareModellDaten");
            if (tab == null) return;

            TurboDataTableGP tabClipboard = Bibliothek.SaDbUtils.AddTableAndColumns(m_dsClipboard, "TabHardwareModellDaten", HARDWAREMODELLDATEN.FLD_LISTE);
            if (tabClipboard == null) return;

            foreach (uint id in liste)
            {
                string hex = GpConvert.ToHex(id);
                int row = tab.findRowIndex("idHW", hex);

                if (row < 0) { continue; }

                int newrow = tabClipboard.addRow_NC();

                // Fields are copied by position from 0 to the upper bound of the field list. This
                // relies on the source table's first columns being in the same order as
                // HARDWAREMODELLDATEN.FLD_LISTE.
                int Max = HARDWAREMODELLDATEN.FLD_LISTE.GetUpperBound(0);
                for (int field = 0; field <= Max; field++)
                {
                    string strVal = tab.getItem(field, row);
                    tabClipboard.setItem_NC(field, newrow, strVal);
                }
            }
        }

        /// <summary>
        /// Copies one row per device, matching each device's IdGeraet against the idHW column.
        /// Devices with no row are skipped.
        /// </summary>
        public void ExportGeraete(List<XML_Geraet> Geraeteliste)
        {
            if ((m_tds == null) || (m_dsClipboard == null)) return;

            TurboDataTableGP tab = m_tds.getTable("TabHardwareGeraete");
            if (tab == null) return;

            TurboDataTableGP tabClipboard = Bibliothek.SaDbUtils.AddTableAndColumns(m_dsClipboard, "TabHardwareGeraete", HARDWAREGERAETE.FLD_LISTE);
            if (tabClipboard == null) return;

            foreach (XML_Geraet Geraet in Geraeteliste)
            {
                string hex = GpConvert.ToHex(Geraet.IdGeraet);
                int row = tab.findRowIndex("idHW", hex);

                if (row < 0) { continue; }

                int newrow = tabClipboard.addRow_NC();

                int Max = HARDWAREGERAETE.FLD_LISTE.GetUpperBound(0);
                for (int field = 0; field <= Max; field++)
                {
                    string strVal = tab.getItem(field, row);
                    tabClipboard.setItem_NC(field, newrow, strVal);
                }
            }
        }

        /// <summary>
        /// Copies one row per channel, matching each channel's Id against the idPIO column. The
        /// copy is by position, in the order of HARDWARE_EA.FLD_LISTE.
        /// </summary>
        public void ExportKanaele(List<XML_EA> EaList)
        {
            if ((m_tds == null) || (m_dsClipboard == null)) return;

            TurboDataTableGP tab = m_tds.getTable("TabHardwareEA");
            if (tab == null) return;

            TurboDataTableGP tabClipboard = Bibliothek.SaDbUtils.AddTableAndColumns(m_dsClipboard, "TabHardwareEA", HARDWARE_EA.FLD_LISTE);
            if (tabClipboard == null) return;

            foreach (XML_EA EA in EaList)
            {
                string hex = GpConvert.ToHex(EA.Id);
                int row = tab.findRowIndex("idPIO", hex);

                if (row < 0) { continue; }

                int NewRow = tabClipboard.addRow_NC();

                int Max = HARDWARE_EA.FLD_LISTE.GetUpperBound(0);
                for (int field = 0; field <= Max; field++)
                {
                    string strVal = tab.getItem(field, row);
                    tabClipboard.setItem_NC(field, NewRow, strVal);
                }
            }
        }

        /// <summary>
        /// Uses findRowIndexes, so a single device can contribute several data-point rows. All rows
        /// whose idHW equals the device's ID are copied.
        /// </summary>
        public void ExportModbus(List<XML_Geraet> liste)
        {
            if ((m_tds == null) || (m_dsClipboard == null)) return;

            TurboDataTableGP tab = m_tds.getTable("TabModbusDpkt");
            if (tab == null) return;

            TurboDataTableGP tabClipboard = Bibliothek.SaDbUtils.AddTableAndColumns(m_dsClipboard, "TabModbusDpkt", MODBUS_DPKT.FLD_LISTE);
            if (tabClipboard == null) return;

            foreach (XML_Geraet Geraet in liste)
            {
                string hex = GpConvert.ToHex(Geraet.IdGeraet);
                List<int> rows = tab.findRowIndexes("idHW", hex);

                if (rows.Count <= 0) { continue; }

                foreach(int row in rows)
                {
                    int newrow = tabClipboard.addRow_NC();

                    int Max = MODBUS_DPKT.FLD_LISTE.GetUpperBound(0);
                    for (int field = 0; field <= Max; field++)
                    {
                        string strVal = tab.getItem(field, row);
                        tabClipboard.setItem_NC(field, newrow, strVal);
                    }
                }
            }
        }

        /// <summary>
        /// Copies every info-object row whose idPM equals one of the given IDs, so one ID can yield
        /// any number of rows.
        /// </summary>
        public void ExportInfoObjekte(IdListe liste)
        {
            if ((m_tds == null) || (m_dsClipboard == null)) return;

            TurboDataTableGP tab = m_tds.getTable("TabInfoObjekte");
            if (tab == null) return;

            TurboDataTableGP tabClipboard = Bibliothek.SaDbUtils.AddTableAndColumns(m_dsClipboard, "TabInfoObjekte", INFO_OBJEKTE.FLD_LISTE);
            if (tabClipboard == null) return;

            foreach (uint id in liste)
            {
                string hex = GpConvert.ToHex(id);
                List<int> rows = tab.findRowIndexes("idPM", hex);

                if (rows.Count <= 0) { continue; }

                foreach (int row in rows)
                {
                    int newrow = tabClipboard.addRow_NC();

                    int Max = INFO_OBJEKTE.FLD_LISTE.GetUpperBound(0);
                    for (int field = 0; field <= Max; field++)
                    {
                        string strVal = tab.getItem(field, row);
                        tabClipboard.setItem_NC(field, newrow, strVal);
                    }
                }
            }
        }

        /// <summary>
        /// Returns false when there is no project dataset, when the file is missing, when the file
        /// has no tables or no TabHardwareModellDaten table, or when reading it throws a
        /// SystemException. The model table is required because PasteModellDaten depends on it.
        /// </summary>
        public bool InitPaste()
        {
            if (m_tds == null) return false;
            m_dsClipboard = new TurboDataSetGP();
            
            if (m_dsClipboard == null) return false;

            string Pfad = DriveUtil.AnlagenPfad() + "\\ASTemp.xml";
            string Path = DriveUtil.GetPath(Pfad);
            if (File.Exists(Pfad) == false) return false;

            //daten einlesen
            try
            {
                m_dsClipboard.readXml(Pfad);
                if (m_dsClipboard.tableCount == 0) return false;
                if (m_dsClipboard.getTable("TabHardwareModellDaten") == null) return false;
            }
            catch (SystemException)
            {
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Appends the clipboard's model rows to the project under InsertID, or at the top level
        /// when InsertID &lt;= 0. Each row gets a new DEVICE ID and the same station prefix. It
        /// returns -1 when no ID allocator is set, when the project table or clipboard table is
        /// unavailable, or when InsertID is not found. Otherwise it returns the number of rows
        /// added.
        /// </summary>
        public int PasteModellDaten(int InsertID, uint uiStation)
        {
            int Added = 0;

            if (m_objAnl.HwCfg.HW.doGetNextFreeID == null) return -1;

            TurboDataTableGP TdTable = Bibliothek.SaDbUtils.AddTableAndColumns(m_tds, "TabHardwareModellDaten", HARDWAREMODELLDATEN.FLD_LISTE);
            if (TdTable == null) return -1;
            // The station is padded to two digits plus an underscore, so 3 becomes "03_".
            string strStation = uiStation.ToString("d2") + "_";

            TurboDataTableGP TdTableClipboard = new TurboDataTableGP("TabHardwareModellDaten");
            TdTableClipboard = m_dsClipboard.getTable("TabHardwareModellDaten");
            if (TdTableClipboard == null) return -1;

            int AddedCount = TdTableClipboard.rowCount;
            // By default the running number starts after the existing rows. An insert under a
            // parent replaces it below with the parent's lfdNr.
            int InsertLfdNr = TdTable.rowCount;
            PasteListe = new cHwModellListe();
            // One new DEVICE ID is allocated per clipboard row, before any rows are removed or
            // re-linked in the list.
            for (int i = 0; i < AddedCount; i++)
            {
                uint NewID = m_objAnl.HwCfg.HW.doGetNextFreeID(IDKenner.DEVICE);
                string[] strData = TdTableClipboard.getRowCopy(i);
                PasteListe.Add(NewID, InsertLfdNr, strData, strStation);
            }
            
            PasteListe.RemoveAsNode();

            PasteListe.UpdateIDs();

            int lfdnr = 0;
            List<uint> dependId = new List<uint>();

            // A top-level paste gives the models the dependency chain [0]. A nested paste takes
            // the parent's own dependency list and appends the parent's ID to it, so the pasted
            // models sit one level below that parent.
            if (InsertID <= 0)
            {
                dependId.Insert(0, 0);
            }
            else
            {
                //find InsertID....
                string hex = GpConvert.ToHex(InsertID);
                int row = TdTable.findRowIndex("idHW", hex);

                if (row < 0) return -1;

                cHwModell Parent = new cHwModell();
                string[] rowData = TdTable.getRowCopy(row);
                Parent.Init(0, 0, rowData, strStation);
                InsertLfdNr = Parent.lfdNr;

                // This is the same list object as Parent.depends. Parent is a temporary built from
                // a row copy, so the Add does not change the table.
                dependId = Parent.depends;
                dependId.Add((uint)InsertID);
            }

            PasteListe.UpdateIDs(dependId);
            // The value returned here is the next running number used to renumber the existing
            // rows after the insertion point.
            lfdnr = PasteListe.UpdateLfdNr(InsertLfdNr);

            // Only for nested pastes, existing rows whose Pfad number is greater than the parent's
            // are moved up to make room. Pfad is "NNNNN=rest" and is zero-padded, so the string
            // sort matches numeric order. For example, with InsertLfdNr 12 and lfdnr 15, "00013=a"
            // becomes "00015=a" and the next row "00014=b" becomes "00016=b".
            if (InsertID > 0)
            {
                TdTable.sort("Pfad");
                for (int row = 0; row < TdTable.rowCount; row++)
                {
                    string Value = TdTable.getItem("Pfad", row);
                    string[] values = Value.Split(new char[] { '=' });
                    int RowLfdNr = GpConvert.ToInt(values[0]);

                    if (RowLfdNr <= InsertLfdNr) { continue; }

                    TdTable.setItem("Pfad", row, lfdnr.ToString("d5") + "=" + values[1]);
                    lfdnr += 1;
                }
            }

            // Each pasted model starts from its copied raw row. Its ID, node name and rebuilt Pfad
            // then overwrite the copied values.
            foreach (cHwModell Modell in PasteListe)
            {
                Modell.PfadCombine();
                int row = TdTable.addRow();
                TdTable.setRow(Modell.rawData, row);
                TdTable.setItem("idHW", row, GpConvert.ToHex(Modell.idHwNew));
                TdTable.setItem("nameKnoten", row, Modell.nameKnoten);
                TdTable.setItem("Pfad", row, Modell.strPfad);
                Added++;
            }
            return Added;
        }

        /// <summary>
        /// Must follow PasteModellDaten. It returns -1 without a clipboard and 0 when no models
        /// were pasted or the clipboard has no device table. Each device gets a new ID of the same
        /// kind as its old one and the name "Modul" followed by that ID in decimal.
        /// </summary>
        public int PasteHwGeraete(uint uiStation)
        {
            int Added = 0;

            if (m_dsClipboard == null) return -1;
            if (PasteListe == null) return 0;
            if (PasteListe.Count == 0) return 0;

            TurboDataTableGP TdTable = m_dsClipboard.getTable("TabHardwareGeraete");
            if (TdTable == null) return 0;

            int AddedCount = TdTable.rowCount;
            string[] strTabGeraete;
            ISaIdMgr idmgr = Globals.IdMgr as ISaIdMgr;

            GeraeteListe = new List<cHwGeraet>();

            for (int i = 0; i < AddedCount; i++)
            {
                strTabGeraete = TdTable.getRowCopy(i);
                cHwGeraet Geraet = new cHwGeraet(strTabGeraete);
                Geraet.CheckOptions(uiStation);

                // KennerFromID derives the ID kind from the old ID, and GetId allocates a fresh ID
                // of that kind.
                IDKenner id = idmgr.KennerFromID(Geraet.idHW);
                Geraet.idHW_Neu = idmgr.GetId(id);

                string nameHw = "Modul" + DbUtils.IdMgr.IdToString(Geraet.idHW_Neu , "d");

                Geraet.nameHw = nameHw;
                GeraeteListe.Add(Geraet);
            }

            // Every pasted device gets extDaten set to the first model's new ID. idPlan is
            // remapped only when it names a pasted model; otherwise the old value is kept.
            cHwModell mainModell = PasteListe[0];

            foreach (cHwGeraet Geraet in GeraeteListe)
            {
                Geraet.extDaten = mainModell.idHwNew;

                foreach (cHwModell Modell in PasteListe)
                {
                    if (Geraet.idPlan == Modell.idHW)
                    {
                        Geraet.idPlan = Modell.idHwNew;
                        break;
                    }
                }
            }

            TurboDataTableGP TdAdd = Bibliothek.SaDbUtils.AddTableAndColumns(m_tds, "TabHardwareGeraete", HARDWAREGERAETE.FLD_LISTE);
            if (TdAdd == null) return 0;

            foreach (cHwGeraet Geraet in GeraeteListe)
            {
                int row = TdAdd.addRow();
                TdAdd.setRow(Geraet.rawData, row);
                TdAdd.setItem("idHW", row, GpConvert.ToHex(Geraet.idHW_Neu));
                TdAdd.setItem("nameHW", row, Geraet.nameHw);
                TdAdd.setItem("idPlan", row, GpConvert.ToHex(Geraet.idPlan));
                TdAdd.setItem("extDaten", row, GpConvert.ToHex(Geraet.extDaten));
                // A CheckDpID option is reset so the pasted device does not carry the copied
                // value.
                string opts = RemoveCheckDpID(Geraet.options);
                TdAdd.setItem("Options", row, opts);
                Added++;
            }
            return Added;
        }

        /// <summary>
        /// When the text does not contain "CheckDpID", it is returned as is. Otherwise the text is
        /// parsed as a property list, that property is set to "0x00000000", and the list is written
        /// back to XML. If the substring appears but no such property exists, the original text is
        /// returned.
        /// </summary>
        public string RemoveCheckDpID(string source)
        {
            if (!source.Contains("CheckDpID")) return source;
            SaPropertyList props = new SaPropertyList();
            props.FromXmlString(source);
            SaProperty dpid = props.Find("CheckDpID");
            if (dpid == null) return source;
            dpid.Wert = "0x00000000";
            string res = props.ToXmlString();
            return res;
        }

        /// <summary>
        /// Must follow PasteHwGeraete. Each channel gets a new idPIO of the same kind. Its idHW is
        /// remapped to the new ID of the device it belonged to, and channels whose device was not
        /// pasted keep the old idHW. It returns the number of rows added, or 0 when the clipboard
        /// table is missing or empty.
        /// </summary>
        public int PasteHwEa(uint uiStation)
        {
            int Added = 0;

            TurboDataTableGP tabClipboard = m_dsClipboard.getTable("TabHardwareEA");
            if (tabClipboard == null) return 0;

            int rows = tabClipboard.rowCount;
            if (rows == 0) return 0;

            string[] strTab;
            ISaIdMgr idmgr = Globals.IdMgr as ISaIdMgr;

            EAListe = new List<cHwEA>();

            // The "NN_" station prefix is handed to each channel as it is built from its row.
            string strStation = uiStation.ToString("d2") + "_";

            for (int i = 0; i < rows; i++)
            {
                strTab = tabClipboard.getRowCopy(i);
                cHwEA Ein = new cHwEA(strTab, strStation);
                IDKenner id = idmgr.KennerFromID(Ein.idPIO);
                Ein.idPIO = idmgr.GetId(id);
                EAListe.Add(Ein);
            }

            foreach (cHwEA Ein in EAListe)
            {
                foreach (cHwGeraet Geraet in GeraeteListe)
                {
                    if (Ein.idHW == Geraet.idHW)
                    {
                        Ein.idHW = Geraet.idHW_Neu;
                        break;
                    }
                }
            }

            TurboDataTableGP TdAdd = Bibliothek.SaDbUtils.AddTableAndColumns(m_tds, "TabHardwareEA", HARDWARE_EA.FLD_LISTE);
            if (TdAdd == null) return 0;

            foreach (cHwEA Ein in EAListe)
            {
                int row = TdAdd.addRow();
                TdAdd.setRow(Ein.rawData, row);
                TdAdd.setItem("idHW", row, GpConvert.ToHex(Ein.idHW));
                TdAdd.setItem("idPIO", row, GpConvert.ToHex(Ein.idPIO));
                TdAdd.setItem("idFB", row, GpConvert.ToHex(Ein.idFB));
                // idFB and Options are written back as parsed from the row, without remapping.
                TdAdd.setItem("Options", row, Ein.options);
                Added++;
            }
            return Added;
        }

        /// <summary>
        /// Must follow PasteHwGeraete. Each data point gets a new idDpkt of the same kind, and its
        /// idHW is remapped through the pasted devices in the same way as the channels. idLink is
        /// written back unchanged. It returns the number of rows added.
        /// </summary>
        public int PasteModbusDpkt()
        {
            int Added = 0;

            TurboDataTableGP tabClipboard = m_dsClipboard.getTable("TabModbusDpkt");
            if (tabClipboard == null) return 0;

            int rows = tabClipboard.rowCount;
            if (rows == 0) return 0;

            string[] strTab;
            ISaIdMgr idmgr = Globals.IdMgr as ISaIdMgr;

            ModbusListe = new List<cHwModbus>();

            for (int i = 0; i < rows; i++)
            {
                strTab = tabClipboard.getRowCopy(i);
                cHwModbus ModBus = new cHwModbus(strTab);
                IDKenner id = idmgr.KennerFromID(ModBus.idDpkt);
                ModBus.idDpkt = idmgr.GetId(id);
                ModbusListe.Add(ModBus);
            }

            foreach (cHwModbus Modbus in ModbusListe)
            {
                foreach (cHwGeraet Geraet in GeraeteListe)
                {
                    if (Modbus.idHW == Geraet.idHW)
                    {
                        Modbus.idHW = Geraet.idHW_Neu;
                        break;
                    }
                }
            }

            TurboDataTableGP TdAdd = Bibliothek.SaDbUtils.AddTableAndColumns(m_tds, "TabModbusDpkt", MODBUS_DPKT.FLD_LISTE);
            if (TdAdd == null) return 0;

            foreach (cHwModbus Modbus in ModbusListe)
            {
                int row = TdAdd.addRow();
                TdAdd.setRow(Modbus.rawData, row);
                TdAdd.setItem("idHW", row, GpConvert.ToHex(Modbus.idHW));
                TdAdd.setItem("idDpkt", row, GpConvert.ToHex(Modbus.idDpkt));
                TdAdd.setItem("idLink", row, GpConvert.ToHex(Modbus.idLink));
                Added++;
            }
            return Added;
        }

        /// <summary>
        /// Must follow PasteModellDaten, because PasteListe is iterated without a null check. Only
        /// rows whose obauPlan starts with "Comment" are pasted. Each gets a new idObj, the name
        /// "InfoObjekt" followed by that ID in decimal, and idPM remapped to the new ID of its
        /// pasted model. If that model is not among the pasted ones, the old idPM is kept.
        /// </summary>
        public int PasteInfoObjekte()
        {
            int Added = 0;

            TurboDataTableGP tabClipboard = m_dsClipboard.getTable("TabInfoObjekte");
            if (tabClipboard == null) return 0;

            int rows = tabClipboard.rowCount;
            if (rows == 0) return 0;

            string[] strTab;
            ISaIdMgr idmgr = Globals.IdMgr as ISaIdMgr;

            InfoListe = new List<cHwInfo>();

            for (int i = 0; i < rows; i++)
            {
                strTab = tabClipboard.getRowCopy(i);
                cHwInfo Info = new cHwInfo(strTab);
                if (Info.obauPlan.StartsWith("Comment") == false) { continue; }

                IDKenner id = idmgr.KennerFromID(Info.idObj);
                Info.idObj = idmgr.GetId(id);

                string nameObj = "InfoObjekt" + DbUtils.IdMgr.IdToString(Info.idObj, "d");

                Info.nameObj = nameObj;

                foreach (cHwModell Modell in PasteListe)
                {
                    if (Info.idPM == Modell.idHW)
                    {
                        Info.idPM = Modell.idHwNew;
                        break;
                    }
                }

                InfoListe.Add(Info);
            }

            TurboDataTableGP TdAdd = Bibliothek.SaDbUtils.AddTableAndColumns(m_tds, "TabInfoObjekte", INFO_OBJEKTE.FLD_LISTE);
            if (TdAdd == null) return 0;

            foreach (cHwInfo Info in InfoListe)
            {
                int row = TdAdd.addRow();
                TdAdd.setRow(Info.rawData, row);
                TdAdd.setItem("idObj", row, GpConvert.ToHex(Info.idObj));
                TdAdd.setItem("nameObj", row, Info.nameObj);
                TdAdd.setItem("idPM", row, GpConvert.ToHex(Info.idPM));
                TdAdd.setItem("obauPlan", row, Info.obauPlan);
                Added++;
            }
            return Added;
        }

        #endregion
    }

    #endregion

    #region etc

    /// <summary>
    /// Holds a document x/y position and a scale factor, starting at the origin with scale 1.
    /// </summary>
    public class ItemDocInfo
    {
        public float fDocXPos = 0.0f;
        public float fDocYPos = 0.0f;
        public float fDocScale = 1.0f;
    }
    #endregion
}
