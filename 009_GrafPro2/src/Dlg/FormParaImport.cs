/*
 * Imports saved parameter values from backup files into the open project through a dialog. A
 * folder is searched for backup text files that belong to the current project, and the results are
 * grouped by the backup timestamp taken from the folder path. They are shown in a tree with one
 * node per timestamp and one child per station. A right-click on a timestamp node or a station
 * node starts the import. ImportBackupParameterFrom sorts the backup entries by ID kind and then
 * updates plain parameters, list-parameter elements, schedules and calendars in turn. Each step
 * writes lines to a log that is shown on the second tab.
 */
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.Datentypen;
using DbUtils = IXRIRIO.GrafPro.DbUtils;
using IXRIRIO.ResourceManager;
using IXRIRIO.TimeprogrammEditor;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace GrafPro2.Dlg {
    public partial class FormParaImport : Form {
        
        /// <summary>
        /// Runs the designer layout first and then replaces the captions with translated texts, so
        /// the fixed German texts set in InitializeComponent are only fallbacks. The checkbox that
        /// allows overwriting newer values with older backup values starts unchecked.
        /// </summary>
        public FormParaImport() {
            InitializeComponent();
            ((CLanguageResourceManager)LangUtils.Manager).initForm(this);
            this.tabPageTvBackupFiles.Text = LangUtils.Translate("ParaImport.TextTvBackupFiles");
            this.tabPageImportProtokoll.Text = LangUtils.Translate("ParaImport.TextPageImport");
            this.Text = LangUtils.Translate("ParaImport.DlgTextCaption");
            this.btnOpen.Text = LangUtils.Translate("ParaImport.BtnSelBackupFile");
            this.btnClose.Text = LangUtils.Translate("$btnSchliessen");
            this.chkBoxOverwriteWithOlderPara.Text = LangUtils.Translate("ParaImport.MsgProt9");
            this.chkBoxOverwriteWithOlderPara.Checked = false;
        }

        private void btnClose_Click(object sender, EventArgs e) {
            Close();
        }

        /// <summary>
        /// Lets the user choose a folder and scans it recursively for backup files. Each accepted
        /// file is parsed into an SaPropertyList and stored under its timestamp folder name, keyed
        /// by station name and the first three characters of the file name. The tree is then
        /// rebuilt from that table. The log text and the tree are cleared on every call, even when
        /// the user cancels the folder dialog.
        /// </summary>
        private void btnOpen_Click(object sender, EventArgs e) {
            Dictionary<string, List<KeyValuePair<string, KeyValuePair<string, SaPropertyList>>>> tabBackup =
                new Dictionary<string, List<KeyValuePair<string, KeyValuePair<string, SaPropertyList>>>>();
            // Auslesen der Backup-DBs
            Anlage projekt = Daten.CurrentProjekt;
            // With no open project the method leaves before touching the dialog, so the previous
            // tree and log stay visible.
            if (projekt == null) return;
            this.tabPageImportProtokoll.Text = LangUtils.Translate("ParaImport.TextPageImport");
            this.tbImportProtokoll.Text = "";
            this.tViewImportData.Nodes.Clear();
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.Description = LangUtils.Translate("ParaImport.DlgTextDescription");
            dialog.ShowNewFolderButton = false;
            dialog.SelectedPath = DriveUtil.ExportParaPfad();
            
            if (dialog.ShowDialog() == DialogResult.OK) {
                // Subfolders are searched as well, because the timestamp is taken from a folder
                // three levels above each file.
                string[] strFiles = Directory.GetFiles(dialog.SelectedPath, "*_BKUP_PARA.txt", SearchOption.AllDirectories);
                if (strFiles.Length > 0) {
                    foreach (string strIndividualFile in strFiles) {
                        string[] strSuffix = strIndividualFile.Split(Path.DirectorySeparatorChar);
                        // Falls back to the alternate separator when splitting on the primary one
                        // yields only one part, for paths written with the other slash.
                        if (strSuffix.Length <= 1)
                            strSuffix = strIndividualFile.Split(Path.AltDirectorySeparatorChar);
                        // The file is read completely before any check, because the project name
                        // test looks at its first 150 characters.
                        if (strSuffix.Length >= 2) {
                            string strProperty = "";
                            StreamReader fp = new StreamReader(strIndividualFile);
                            strProperty = fp.ReadToEnd();
                            fp.Close();
                            string str = "NAME=" + projekt.Name;
                            // A quick pre-filter. "NAME=<project name>" must appear, ignoring
                            // case, in the first 150 characters, and not at position 0. Files that
                            // fail this are skipped before they are parsed.
                            if (strProperty.Substring(0, Math.Min(150, strProperty.Length)).ToUpper().IndexOf(str.ToUpper()) > 0) {
                                SaPropertyList listProperty = new SaPropertyList(strProperty, "\n");
                                if (listProperty != null && listProperty.Count > 0) {
                                    SaProperty projektInfo = listProperty.Find("0x01000000");
                                    if (projektInfo != null) {
                                        string strProjektnameString = projektInfo.GetItemString("NAME");
                                        string strStationsnameString = projektInfo.GetItemString("STATION");
                                        string strProjektParameter = projektInfo.GetItemString("PROJEKT");
                                        // Parsing line by line, the NAME item of the entry under
                                        // key 0x01000000 must equal the project name, ignoring
                                        // case. The path also needs at least five parts, so that a
                                        // folder exists three levels above the file.
                                        if (strSuffix.Length >= 4 && strSuffix.Length - 4 > 0 && string.Equals(strProjektnameString, projekt.Name, StringComparison.OrdinalIgnoreCase)) {
                                            // The timestamp is the folder at index Length-4. For a
                                            // path whose parts end with D, a, b, file.txt, that
                                            // folder is D.
                                            string strDateTime = strSuffix[strSuffix.Length - 4];
                                            string[] strDateSuffix = strDateTime.Split('_');
                                            // The name must split into exactly two parts on '_'
                                            // and must parse as yyyyMMdd_HHmmss. Otherwise the
                                            // exception is swallowed and the file is skipped.
                                            if (strDateSuffix.Length == 2) {
                                                try {
                                                    DateTime backupDate = DateTime.ParseExact(strDateTime, "yyyyMMdd_HHmmss", CultureInfo.InvariantCulture);
                                                    if (!tabBackup.ContainsKey(strDateTime))
                                                        tabBackup.Add(strDateTime, new List<KeyValuePair<string, KeyValuePair<string, SaPropertyList>>>());
                                                    // Several stations can share one timestamp, so the
                                                    // entries are appended to one list per timestamp.
                                                    // The inner pair holds the three-character file-name
                                                    // prefix and the parsed property list.
                                                    tabBackup[strDateTime].Add(new KeyValuePair<string, KeyValuePair<string, SaPropertyList>>(strStationsnameString,
                                                        new KeyValuePair<string,SaPropertyList>(strSuffix[strSuffix.Length - 1].Substring(0, 3), listProperty)));
                                                }
                                                catch (Exception) {
                                                }
                                            }

                                        }


                                    }
                                }
                            }
                        }

                    }

                    // The root node has no Tag, so right-clicking it opens no context menu. It is
                    // added even when no file passed the checks, and is then left without
                    // children.
                    TreeNode root = new TreeNode();
                    root.Text = projekt.Name;
                    CreateBackupTreeView(root, tabBackup);
                    this.tViewImportData.Nodes.Add(root);
                }
            }
        }

        /// <summary>
        /// Handles right mouse button releases only. The node under the cursor is selected first.
        /// The node's Tag type decides which menu appears: a timestamp node offers import of all
        /// its stations, and a station node offers import of that one station.
        /// </summary>
        private void tViewImportData_MouseUp(object sender, MouseEventArgs e) {
            if (e.Button != MouseButtons.Right) return;
            TreeNode node = this.tViewImportData.GetNodeAt(e.X, e.Y);
            if (node != null) {
                this.tViewImportData.SelectedNode = node;
                if (node.Tag != null) {
                    ContextMenuStrip tvContextMenu = null;
                    // The caption comes from the first station's info entry, so this branch relies
                    // on CreateBackupTreeView only tagging nodes with lists that are not empty.
                    if (node.Tag is List<KeyValuePair<string, KeyValuePair<string, SaPropertyList>>>) {
                        tvContextMenu = new ContextMenuStrip();
                        List<KeyValuePair<string, KeyValuePair<string, SaPropertyList>>> listProp = (List<KeyValuePair<string, KeyValuePair<string, SaPropertyList>>>)node.Tag;
                        SaProperty projektInfo = listProp[0].Value.Value.Find("0x01000000");
                        ToolStripMenuItem tsmImportAll = new ToolStripMenuItem(LangUtils.Translate("ParaImport.TextTvNodeImport", projektInfo.GetItemString("NAME")),
                            null, new EventHandler(doStartImportParaProjekt));
                        tsmImportAll.Tag = node.Tag;
                        tvContextMenu.Items.Add(tsmImportAll);
                    }
                    else if (node.Tag is KeyValuePair<string, SaPropertyList>) {
                        tvContextMenu = new ContextMenuStrip();
                        KeyValuePair<string, SaPropertyList> prop = (KeyValuePair<string, SaPropertyList>)node.Tag;
                        SaProperty projektInfo = prop.Value.Find("0x01000000");
                        ToolStripMenuItem tsmImportStation = new ToolStripMenuItem(LangUtils.Translate("ParaImport.TextTvNodeImport1", projektInfo.GetItemString("STATION")),
                            null, new EventHandler(doStartImportParaStation));
                        tsmImportStation.Tag = node.Tag;
                        tvContextMenu.Items.Add(tsmImportStation);
                    }
                    if (tvContextMenu != null)
                        tvContextMenu.Show(tViewImportData.PointToScreen(new Point(e.X + 2, e.Y + 2)));
                }
            }
        }

        /// <summary>
        /// Imports every station of one backup timestamp in list order. Before each station's
        /// result, a header line with its STATION name is written. The log tab is renamed only when
        /// all stations finish; an exception stops the loop.
        /// </summary>
        private void doStartImportParaProjekt(object sender, EventArgs e) {
            ToolStripMenuItem tsmAll = sender as ToolStripMenuItem;
            if (tsmAll != null && tsmAll.Tag != null && tsmAll.Tag is List<KeyValuePair<string, KeyValuePair<string, SaPropertyList>>>) {
                List<KeyValuePair<string, KeyValuePair<string, SaPropertyList>>> listProp = (List<KeyValuePair<string, KeyValuePair<string, SaPropertyList>>>)tsmAll.Tag;
                StringBuilder sbAllSb = new StringBuilder();
                try {
                    Anlage projekt = Daten.CurrentProjekt;
                    if (projekt != null) {
                        foreach (KeyValuePair<string, KeyValuePair<string, SaPropertyList>> prop in listProp) {
                            SaProperty stationInfo = prop.Value.Value.Find("0x01000000");
                            sbAllSb.AppendLine(LangUtils.Translate("ParaImport.TextTvNodeImport2", stationInfo.GetItemString("STATION")));
                            sbAllSb.AppendLine(ImportBackupParameterFrom(prop.Value));
                        }
                        tbImportProtokoll.Text = sbAllSb.ToString();
                        this.tabPageImportProtokoll.Text = LangUtils.Translate("ParaImport.TextTvNodeImport4");
                    }
                }
                catch (Exception ex) {
                    // The log then shows the stations finished so far, followed by the exception
                    // message.
                    sbAllSb.AppendLine(ex.Message);
                    tbImportProtokoll.Text = sbAllSb.ToString();
                }
            }
        }

        /// <summary>
        /// Imports a single station and shows its log. The log tab title is set to that station's
        /// name after the import returns.
        /// </summary>
        private void doStartImportParaStation(object sender, EventArgs e) {
            ToolStripMenuItem tsmStation = sender as ToolStripMenuItem;
            if (tsmStation != null && tsmStation.Tag != null && tsmStation.Tag is KeyValuePair<string, SaPropertyList>) {
                KeyValuePair<string, SaPropertyList> prop = (KeyValuePair<string, SaPropertyList>)tsmStation.Tag;
                try {
                    this.tbImportProtokoll.Text = ImportBackupParameterFrom(prop);
                    SaProperty stationInfo = prop.Value.Find("0x01000000");
                    this.tabPageImportProtokoll.Text = LangUtils.Translate("ParaImport.TextTvNodeImport2", stationInfo.GetItemString("STATION"));
                }
                catch (Exception ex) {
                    this.tbImportProtokoll.Text = ex.Message;
                }
            }
        }

        /// <summary>
        /// Writes one log line for each key of the backup table that is absent from the database
        /// table, using the ID as eight hex digits; for example 256 becomes "0x00000100". The keys
        /// of the backup table must be boxed uint values, or the cast throws.
        /// </summary>
        protected void CheckIDs(StringBuilder sbProtokoll, Hashtable tabDB, Hashtable tabPropertyList) {
            IDictionaryEnumerator it = tabPropertyList.GetEnumerator();
            while (it.MoveNext()) {
                if (!tabDB.ContainsKey((uint)it.Key))
                    sbProtokoll.AppendLine("  " + LangUtils.Translate("ParaImport.MsgProt1", "0x" + ((uint)it.Key).ToString("X8")));
            }
        }
        /// <summary>
        /// Like CheckIDs, but it checks backup IDs against the element dictionary that is built
        /// from list parameters, and it uses its own message key.
        /// </summary>
        protected void CheckListenParameterElementenIDs(StringBuilder sbProtokoll, Dictionary<uint, KeyValuePair<TabParaFieldItem, CSaGPItemListenParameter>> tabDB, Hashtable tabPropertyList) {
            IDictionaryEnumerator it = tabPropertyList.GetEnumerator();
            while (it.MoveNext()) {
                if (!tabDB.ContainsKey((uint)it.Key)) {
                    sbProtokoll.AppendLine("  " + LangUtils.Translate("ParaImport.MsgProt1a", "0x" + ((uint)it.Key).ToString("X8"), ""));
                }
            }
        }
        /// <summary>
        /// Tests a backup value against the limits given by the object's BACnet attribute string,
        /// with inclusive bounds. The limits are returned as text for the log. Object types other
        /// than analog, binary or multistate input or value return false with an empty range, so
        /// such values are reported as out of range.
        /// </summary>
        protected bool CheckRange(string strEigenschaften, string strParaUebernahmeWert, out string strRange) {
            strRange = "";
            Ixririo_BACnetXmlAtt objAttribute = new Ixririo_BACnetXmlAtt(strEigenschaften);
            if (objAttribute.GetBACnetTyp() == BACnet_Object_Type.ANALOG_INPUT ||
                objAttribute.GetBACnetTyp() == BACnet_Object_Type.ANALOG_VALUE) {
                // Analog limits come from the Min_Pres_Value and Max_Pres_Value properties. They
                // are formatted with five decimals in the current culture; a minimum of 0 becomes
                // "0.00000".
                double dMin = GpConvert.ToDouble(objAttribute.GetBACnetProp("Min_Pres_Value"));
                double dMax = GpConvert.ToDouble(objAttribute.GetBACnetProp("Max_Pres_Value"));
                double dValue = GpConvert.ToDouble(strParaUebernahmeWert);
                strRange = "(" + dMin.ToString("F5") + " ... " + dMax.ToString("F5") + ")";
                return (dMin <= dValue && dValue <= dMax);
            }
            else if (objAttribute.GetBACnetTyp() == BACnet_Object_Type.BINARY_INPUT ||
                objAttribute.GetBACnetTyp() == BACnet_Object_Type.BINARY_VALUE) {
                int nMin = 0;
                int nMax = 1;
                int nValue = GpConvert.ToInt(strParaUebernahmeWert);
                strRange = "(" + nMin.ToString() + " ... " + nMax.ToString() + ")";
                return (nMin <= nValue && nValue <= nMax);

            }
            else if (objAttribute.GetBACnetTyp() == BACnet_Object_Type.MULTISTATE_INPUT) {
                int nMin = 0;
                // Multistate values count from zero. With states = 4 the range is 0 ... 3, so a
                // value of 4 is rejected.
                int nMax = GpConvert.ToInt(objAttribute.GetBACnetProp("states")) - 1;
                int nValue = GpConvert.ToInt(strParaUebernahmeWert);
                strRange = "(" + nMin.ToString() + " ... " + nMax.ToString() + ")";
                return (nMin <= nValue && nValue <= nMax);

            }
            else if (objAttribute.GetBACnetTyp() == BACnet_Object_Type.MULTISTATE_VALUE) {
                int nMin = 0;
                int nMax = GpConvert.ToInt(objAttribute.GetBACnetProp("states")) - 1;
                int nValue = GpConvert.ToInt(strParaUebernahmeWert);
                strRange = "(" + nMin.ToString() + " ... " + nMax.ToString() + ")";
                return (nMin <= nValue && nValue <= nMax);

            }
            // Reached only for object types that none of the branches above handles.
            return false;
        }

        /// <summary>
        /// Takes one plain parameter from the backup into the database object when four conditions
        /// hold. The values must differ, the backup value must be within range, the backup
        /// timestamp must be at least as new as the database timestamp unless the checkbox forces
        /// it, and the runtime type must fit the object type. Each outcome writes a log line, and a
        /// taken value also copies the backup timestamp.
        /// </summary>
        protected void CheckAndTakeParaValue(StringBuilder sbUebernahmeProtokoll, SaProperty prop, CSaGPItemParameter paraDB) {
            // den richtigen Parameterwert holen
            bool bZeitWert = prop.GetItem("t") == null;
            string strTimeKeyString = (bZeitWert ? "ZEIT" : "t");
            uint valuetime = prop.GetItemUInt(strTimeKeyString);
            // Timestamps are compared as unsigned numbers. A backup is accepted when
            // valueTimeOnServer <= valuetime, so equal times also lead to an update.
            uint valueTimeOnServer = GpConvert.ToUInt(paraDB.WertGeaendert);
            // When checked, the timestamp test is ignored and older backup values may replace
            // newer database values.
            bool bEmpty = this.chkBoxOverwriteWithOlderPara.Checked;
            object value = paraDB.Present_Value;
            // With no present value nothing is compared or logged. Runtime types other than float,
            // double or int are skipped silently as well.
            if (value != null) {
                string strName = paraDB.Name;
                // Floating values are handled for analog input and value objects (as CheckRange
                // checks them). Other types are logged with MsgProt5 and not imported.
                if (value is float || value is double) {
                    string strLoadKey = "";
                    if (paraDB.Object_Type == BACnet_Object_Type.ANALOG_INPUT || paraDB.Object_Type == BACnet_Object_Type.ANALOG_VALUE) {
                        strLoadKey = (bZeitWert ? "PWA" : "v");
                    }
                    else
                        sbUebernahmeProtokoll.Append("  " + LangUtils.Translate("ParaImport.MsgProt5", strName, "0x" + paraDB.Id.ToString("X8")));
                    if (strLoadKey.Length > 0) {
                        int iReturn = 0;
                        string strV1="", strV3="";
                        // A nonzero result counts as "values differ". strV3 is the backup value
                        // that is range-checked and logged, and strV1 is logged next to it.
                        if ( 0 != (iReturn = GpConvert.CmpFloatStringEx(paraDB.Wert, prop.GetItemString(strLoadKey), 3, ref strV1, ref strV3))) {
                            string strBereich;
                            if (CheckRange(paraDB.Eigenschaften, strV3, out strBereich)) {
                                // The database value and its change time are both replaced from
                                // the backup, so the next comparison uses the backup's timestamp.
                                if (valueTimeOnServer <= valuetime || bEmpty) {
                                    sbUebernahmeProtokoll.AppendLine("  " + LangUtils.Translate("ParaImport.MsgProt2", strName, "0x" + paraDB.Id.ToString("X8"), strV3, strV1));
                                    paraDB.Wert = prop.GetItemString(strLoadKey);
                                    paraDB.WertGeaendert = prop.GetItemString(strTimeKeyString);
                                }
                                else
                                    sbUebernahmeProtokoll.AppendLine("  " + LangUtils.Translate("ParaImport.MsgProt3", strName, "0x" + paraDB.Id.ToString("X8"), strV3, strV1));
                            }
                            else
                                sbUebernahmeProtokoll.AppendLine("  " + LangUtils.Translate("ParaImport.MsgProt4", strName, "0x" + paraDB.Id.ToString("X8"), strV3, strBereich));
                        }

                    }
                }
                else if (value is int) {
                    // Integer values belong to binary or multistate objects. The key stays empty
                    // for other object types, and the update step is then skipped.
                    string strLoadKey = "";
                    if (paraDB.Object_Type == BACnet_Object_Type.BINARY_INPUT || paraDB.Object_Type == BACnet_Object_Type.BINARY_VALUE) {
                        strLoadKey = (bZeitWert ? "PWB" : "v");
                    }
                    else if (paraDB.Object_Type == BACnet_Object_Type.MULTISTATE_INPUT || paraDB.Object_Type == BACnet_Object_Type.MULTISTATE_VALUE) {
                        strLoadKey = (bZeitWert ? "PWM" : "v");
                    }
                    else
                        sbUebernahmeProtokoll.Append("  " + LangUtils.Translate("ParaImport.MsgProt5", strName, "0x" + paraDB.Id.ToString("X8")));
                    if (strLoadKey.Length > 0) {
                        // The raw backup string is used both for the range check and as the new
                        // value, while the integer is used only for the comparison and the log.
                        int ibakValue = prop.GetItemInt(strLoadKey);
                        if ((int)value != ibakValue) {
                            string strBereich;
                            if (CheckRange(paraDB.Eigenschaften, prop.GetItemString(strLoadKey), out strBereich)) {
                                if (valueTimeOnServer <= valuetime || bEmpty) {
                                    sbUebernahmeProtokoll.AppendLine("  " + LangUtils.Translate("ParaImport.MsgProt2", strName, "0x" + paraDB.Id.ToString("X8"), ibakValue.ToString(), ((int)value).ToString()));
                                    paraDB.Wert = prop.GetItemString(strLoadKey);
                                    paraDB.WertGeaendert = prop.GetItemString(strTimeKeyString);
                                }
                                else
                                    sbUebernahmeProtokoll.AppendLine("  " + LangUtils.Translate("ParaImport.MsgProt3", strName, "0x" + paraDB.Id.ToString("X8"), ibakValue.ToString(), ((int)value).ToString()));
                            }
                            else
                                sbUebernahmeProtokoll.AppendLine("  " + LangUtils.Translate("ParaImport.MsgProt4", strName, "0x" + paraDB.Id.ToString("X8"), ibakValue.ToString(), strBereich));
                        }
                    }
                }


            }
        }

        /// <summary>
        /// Same rules as CheckAndTakeParaValue, applied to one element of a list parameter. The
        /// element kind is found from its own item ID. The range comes from the owning list
        /// parameter's attributes, and a new value is written through SetIndexValue using the
        /// element index. Element kinds other than analog, binary or multistate inputs are ignored
        /// without a log line.
        /// </summary>
        protected void CheckAndTakeItemLpParaValue(StringBuilder sbUebernahmeProtokoll, SaProperty prop, KeyValuePair<TabParaFieldItem, CSaGPItemListenParameter> kpv) {
            bool bZeitWert = prop.GetItem("t") == null;
            string strTimeKeyString = (bZeitWert ? "ZEIT" : "t");
            uint valuetime = prop.GetItemUInt(strTimeKeyString);
            uint valueTimeOnServer = GpConvert.ToUInt(kpv.Key.WertGeaendert);
            bool bEmpty = this.chkBoxOverwriteWithOlderPara.Checked;
            // The log name adds the element number to the list parameter name, for example "Name
            // <3>".
            string strName = ((CSaGPItemParameter)kpv.Value).Name + " <" + kpv.Key.Nr.ToString() + ">";
            IDKenner idKennerOfItem = DbUtils.IdMgr.GetKennerFromID(kpv.Key.ItemId);
            if (idKennerOfItem == IDKenner.Analog_Input_Item || idKennerOfItem == IDKenner.Software_Analog_Input_Item) {
                string strLoadKey = (bZeitWert ? "PWA" : "v");
                string strV1 = "", strV3 = "";
                int iReturn = 0;
                // The database element value is the first argument here; strV3, taken from the
                // comparison, is what gets stored.
                if (0 != (iReturn = GpConvert.CmpFloatStringEx(kpv.Key.Wert, prop.GetItemString(strLoadKey), 3, ref strV1, ref strV3))) {
                    string strBereich;
                    if (CheckRange(((CSaGPItemParameter)kpv.Value).Eigenschaften, strV3, out strBereich)) {
                        if (valueTimeOnServer <= valuetime || bEmpty) {
                            sbUebernahmeProtokoll.AppendLine("  " + LangUtils.Translate("ParaImport.MsgProt2", strName, "0x" + kpv.Key.ItemId.ToString("X8"), strV3, strV1));
                            kpv.Value.SetIndexValue(kpv.Key.Nr, strV3, prop.GetItemString(strTimeKeyString));
                        }
                        else
                            sbUebernahmeProtokoll.AppendLine("  " + LangUtils.Translate("ParaImport.MsgProt3", strName, "0x" + kpv.Key.ItemId.ToString("X8"), strV3, strV1));
                    }
                    else
                        sbUebernahmeProtokoll.AppendLine("  " + LangUtils.Translate("ParaImport.MsgProt4", strName, "0x" + kpv.Key.ItemId.ToString("X8"), strV3, strBereich));
                }
            }
            else if ((idKennerOfItem == IDKenner.Binary_Input_Item || idKennerOfItem == IDKenner.Software_Binary_Input_Item
                || idKennerOfItem == IDKenner.Multi_State_Input_Item || idKennerOfItem == IDKenner.Software_Multi_State_Input_Item)) {

                string strLoadKey;
                if (idKennerOfItem == IDKenner.Binary_Input_Item || idKennerOfItem == IDKenner.Software_Binary_Input_Item) {
                    strLoadKey = (bZeitWert ? "PWB" : "v");
                }
                else {
                    strLoadKey = (bZeitWert ? "PWM" : "v");
                }
                // The element's stored value is converted to int for comparison with the backup
                // integer under the chosen key.
                int ibakValue = GpConvert.ToInt(kpv.Key.Wert);
                int ival = prop.GetItemInt(strLoadKey);
                if (ibakValue != ival) {
                    string strBereich;
                    if (CheckRange(((CSaGPItemParameter)kpv.Value).Eigenschaften, prop.GetItemString(strLoadKey), out strBereich)) {
                        if (valueTimeOnServer <= valuetime || bEmpty) {
                            sbUebernahmeProtokoll.AppendLine("  " + LangUtils.Translate("ParaImport.MsgProt2", strName, "0x" + kpv.Key.ItemId.ToString("X8"), ival.ToString(), ibakValue.ToString()));
                            kpv.Value.SetIndexValue(kpv.Key.Nr, prop.GetItemString(strLoadKey), prop.GetItemString(strTimeKeyString));
                        }
                        else
                            sbUebernahmeProtokoll.AppendLine("  " + LangUtils.Translate("ParaImport.MsgProt3", strName, "0x" + kpv.Key.ItemId.ToString("X8"), ival.ToString(), ibakValue.ToString()));
                    }
                    else
                        sbUebernahmeProtokoll.AppendLine("  " + LangUtils.Translate("ParaImport.MsgProt4", strName, "0x" + kpv.Key.ItemId.ToString("X8"), ival.ToString(), strBereich));
                }


            }
        }


        /// <summary>
        /// Takes a schedule from the backup when the backup timestamp is not older than the
        /// database one, or when the checkbox forces it. Effective period, weekly schedule,
        /// exception schedule and object-reference list are each compared on their own, and only
        /// the differing parts are replaced. The change time is updated only if at least one part
        /// changed.
        /// </summary>
        protected void CheckAndTakeScheduleValue(StringBuilder sbUebernahmeProtokoll, SaProperty prop, CSaGPItemSchedule scheduleDB) {
            bool bUseDynPara = prop.GetItem("t") == null;
            string strKeyTimeString = (bUseDynPara ? "ZEIT" : "t");
            uint valuetime = prop.GetItemUInt(strKeyTimeString);
            uint valueTimeOnServer = GpConvert.ToUInt(scheduleDB.WertGeaendert);
            bool bEmpty = this.chkBoxOverwriteWithOlderPara.Checked;
            // When the timestamp test fails, MsgProt6 is logged without any content comparison, so
            // it also appears when the contents are equal.
            if (valueTimeOnServer <= valuetime || bEmpty) {
                TimePgmComparer compare = new TimePgmComparer();
                // The current database strings are saved before any assignment, so every
                // comparison sees the old value.
                string strSave_EffectivePeriode = scheduleDB.EffectivePeriod;
                string strSave_WeeklySchedule = scheduleDB.WeeklySchedule;
                string strSave_ExceptionSchedule = scheduleDB.ExceptionSchedule;
                string strSave_ListOfObjectPropertyReferences = scheduleDB.ListOfObjectPropertyReferences;
                string strEffectiveNewValue = prop.GetItemString(bUseDynPara ? "BAC_EFFECTIVE_PERIOD" : "p");
                string strWeeklyNewValue = prop.GetItemString(bUseDynPara ? "BAC_WEEKLY_SCHEDULE" : "w");
                string strExceptionNewValue = prop.GetItemString(bUseDynPara ? "BAC_EXCEPTION_SCHEDULE" : "e");
                string strListOfObjNewValue = prop.GetItemString(bUseDynPara ? "BAC_OBJ_PROP_REFERENCES_LIST" : "r");
                bool bApply = false;
                // The messages for changed parts are appended without a line break, so all changes
                // to one schedule end up on one log line. That line is ended below.
                if (!compare.IsEqual_EffectivePeriod(strSave_EffectivePeriode, strEffectiveNewValue)) {
                    sbUebernahmeProtokoll.Append("  " + LangUtils.Translate("ParaImport.MsgProt7a", scheduleDB.Name, "0x" + scheduleDB.ID.ToString("X8")));
                    scheduleDB.EffectivePeriod = strEffectiveNewValue;
                    bApply = true;
                }
                if(!compare.IsEqual_WeeklySchedule(strSave_WeeklySchedule, strWeeklyNewValue)) {
                    sbUebernahmeProtokoll.Append("  " + LangUtils.Translate("ParaImport.MsgProt7b", scheduleDB.Name, "0x" + scheduleDB.ID.ToString("X8")));
                    scheduleDB.WeeklySchedule = strWeeklyNewValue;
                    bApply = true;
                }
                if(!compare.IsEqual_ExceptionSchedule(strSave_ExceptionSchedule, strExceptionNewValue)) {
                    sbUebernahmeProtokoll.Append("  " + LangUtils.Translate("ParaImport.MsgProt7c", scheduleDB.Name, "0x" + scheduleDB.ID.ToString("X8")));
                    scheduleDB.ExceptionSchedule = strExceptionNewValue;
                    bApply = true;
                }
                if (!compare.IsEqual_ListOfObjReferences(strSave_ListOfObjectPropertyReferences, strListOfObjNewValue)) {
                    Hashtable tabItemListOfObjectPropertyReferences = ItemScheduleRef.ParseScheduleRefString(strListOfObjNewValue);
                    sbUebernahmeProtokoll.Append("  " + LangUtils.Translate("ParaImport.MsgProt7d", scheduleDB.Name, "0x" + scheduleDB.ID.ToString("X8")));
                    scheduleDB.ListOfObjectPropertyReferences = strListOfObjNewValue;
                    bApply = true;
                }
                // Without any change the log gets no line and the schedule's timestamp is left as
                // it is.
                if (bApply) {
                    sbUebernahmeProtokoll.AppendLine();
                    scheduleDB.WertGeaendert = prop.GetItemString(strKeyTimeString);
                }
                    
            }
            else
                sbUebernahmeProtokoll.AppendLine("  " + LangUtils.Translate("ParaImport.MsgProt6", scheduleDB.Name, "0x" + scheduleDB.ID.ToString("X8")));
        }

        /// <summary>
        /// Takes a calendar's date list from the backup under the same timestamp and override rules
        /// as schedules. The list and its change time are replaced only when TimePgmComparer finds
        /// the old and new lists different.
        /// </summary>
        protected void CheckAndTakeCalenderValue(StringBuilder sbUebernahmeProtokoll, SaProperty prop, CSaGPItemCalendar calenderDB) {
            bool bUseDynPara = prop.GetItem("t") == null;
            string strKeyTimeString = (bUseDynPara ? "ZEIT" : "t");
            uint valuetime = prop.GetItemUInt(strKeyTimeString);
            uint valueTimeOnServer = GpConvert.ToUInt(calenderDB.WertGeaendert);
            bool bEmpty = this.chkBoxOverwriteWithOlderPara.Checked;
            // Equal times count as "not older", so a backup taken at the same time as the stored
            // value still passes.
            if (valueTimeOnServer <= valuetime || bEmpty) {
                TimePgmComparer compare = new TimePgmComparer();
                string strSave_Datelist = calenderDB.DateList;
                string strDatelistNewValue = prop.GetItemString(bUseDynPara ? "BAC_DATELIST" : "c");
                // The date list key follows the backup layout: "BAC_DATELIST" when there is no "t"
                // item, "c" otherwise.
                if (!compare.IsEqual_DateList(strSave_Datelist, strDatelistNewValue)) {
                    sbUebernahmeProtokoll.AppendLine("  " + LangUtils.Translate("ParaImport.MsgProt8", calenderDB.Name, "0x" + calenderDB.ID.ToString("X8")));
                    calenderDB.DateList = strDatelistNewValue;
                    calenderDB.WertGeaendert = prop.GetItemString(strKeyTimeString);
                }

            }
            else
                sbUebernahmeProtokoll.AppendLine("  " + LangUtils.Translate("ParaImport.MsgProt6a", calenderDB.Name, "0x" + calenderDB.ID.ToString("X8")));
        }


        /// <summary>
        /// Adds one child to the root for each timestamp, newest first, and under it one node per
        /// station sorted by station number. Timestamp nodes are tagged with their station list and
        /// station nodes with their file-prefix/property-list pair. These tags are what
        /// tViewImportData_MouseUp checks to choose the menu.
        /// </summary>
        protected void CreateBackupTreeView(TreeNode root, Dictionary<string, List<KeyValuePair<string, KeyValuePair<string, SaPropertyList>>>> tabBackup) {
            // erstmal alles angezeigt
            List<string> listSortierteDatum = new List<string>();
            foreach (KeyValuePair<string, List<KeyValuePair<string, KeyValuePair<string, SaPropertyList>>>> backupelement in tabBackup) {
                listSortierteDatum.Add(backupelement.Key);
            }
            // The names have the form yyyyMMdd_HHmmss with fixed width, so a reverse string order
            // puts the newest backup first.
            listSortierteDatum.Sort(new ItemSortByDate());
            foreach (string strDatum in listSortierteDatum) {
                // The key already parsed while scanning, so ParseExact succeeds here. The node
                // text uses the default DateTime format of the current culture.
                DateTime backupDate = DateTime.ParseExact(strDatum, "yyyyMMdd_HHmmss", CultureInfo.InvariantCulture);
                TreeNode rootSubNode = new TreeNode(backupDate.ToString());
                List<KeyValuePair<string, KeyValuePair<string, SaPropertyList>>> listBackupStationen = tabBackup[strDatum];
                // Sorts the list in place. The node Tag points to this same list, so the import
                // order follows the tree order.
                listBackupStationen.Sort(new ItemSortByStation());
                rootSubNode.Tag = listBackupStationen;
                foreach (KeyValuePair<string, KeyValuePair<string, SaPropertyList>> kpv in listBackupStationen) {
                    // The label is built from the STATION value, not from the file-name prefix.
                    TreeNode subNode = new TreeNode(LangUtils.Translate("ParaImport.TextNode1", kpv.Key));
                    subNode.Tag = kpv.Value;
                    rootSubNode.Nodes.Add(subNode);
                }
                root.Nodes.Add(rootSubNode);
            }

        }

        /// <summary>
        /// Orders strings by ordinal-culture CompareTo and then reverses the result, giving
        /// descending order.
        /// </summary>
        public class ItemSortByDate : IComparer<string> {
            int IComparer<string>.Compare(string x, string y) {
                int iResult = x.CompareTo(y);
                return (iResult * -1);
            }
        }
        /// <summary>
        /// Orders station entries by their station name read as an integer, ascending. For example
        /// "2" comes before "10", whereas a string compare would put them the other way.
        /// </summary>
        public class ItemSortByStation : IComparer<KeyValuePair<string, KeyValuePair<string, SaPropertyList>>> {
            int IComparer<KeyValuePair<string, KeyValuePair<string, SaPropertyList>>>.Compare(KeyValuePair<string, KeyValuePair<string, SaPropertyList>> x, KeyValuePair<string, KeyValuePair<string, SaPropertyList>> y) {
                try {
                    int x1 = int.Parse(x.Key);
                    int y1 = int.Parse(y.Key);
                    if (x1 < y1) return -1;
                    else if (x1 > y1) return 1;
                    return 0;
                }
                catch (Exception) {
                    // If either name is not an integer, the comparer answers "less than" whatever
                    // the argument order.
                    return -1;
                }
            }
        }
        /// <summary>
        /// Imports one station's backup and returns the log text. Entries are grouped by the ID
        /// kind taken from the entry name. Then plain parameters, list-parameter elements,
        /// schedules and calendars are handled in that order. Each group first logs backup IDs that
        /// are missing from the database and then calls the matching CheckAndTake method for IDs
        /// present on both sides. With no open project it returns an empty string.
        /// </summary>
        protected string ImportBackupParameterFrom(KeyValuePair<string, SaPropertyList> listProp) {
            Anlage projekt = Daten.CurrentProjekt;
            if (projekt != null) {
                // zuerst mal alle Parameter in der DB holen
                Hashtable listParaDB = projekt.FbCfg.PARA.CreateCRT_ListenparameterItem(); // diese DB enthält auch schon die Listenparameter-Itemliste
                Hashtable tabPara = new Hashtable();
                Hashtable tabTimeProgramm = new Hashtable();
                Hashtable tabParaItemList = new Hashtable();
                Hashtable tabSchedule = new Hashtable();
                Hashtable tabCalender = new Hashtable();
                string strProjekt = listProp.Key;
                ISaIdMgr mgrProp = Globals.IdMgr as ISaIdMgr;
                // Each entry's name is read as a numeric ID. When an ID appears more than once,
                // only its first entry is kept.
                foreach (SaProperty prop in listProp.Value) {
                    uint id = GpConvert.ToUInt(prop.Name);
                    IDKenner kenner = mgrProp.KennerFromID(id);
                    switch (kenner) {
                        case IDKenner.Analog_Input_Item:
                        case IDKenner.Binary_Input_Item:
                        case IDKenner.Multi_State_Input_Item:
                        case IDKenner.Software_Analog_Input_Item:
                        case IDKenner.Software_Binary_Input_Item:
                        case IDKenner.Software_Multi_State_Input_Item:
                            // Input-item IDs found in the list-parameter table are handled as list
                            // elements; all other input-item IDs are handled as plain parameters.
                            if (!listParaDB.ContainsKey(id)) {
                                if (!tabPara.ContainsKey(id))
                                    tabPara.Add(id, prop);
                            }
                            else {
                                if (!tabParaItemList.ContainsKey(id))
                                    tabParaItemList.Add(id, prop);
                            }

                            break;
                        case IDKenner.BACnetWeeklySchedule:
                        case IDKenner.BACnetDateList:
                        case IDKenner.BACnetEvent_Enrollment:
                            // Weekly schedules, date lists and event enrollments share one table.
                            // That table is used below to look up list parameters.
                            if (!tabTimeProgramm.ContainsKey(id))
                                tabTimeProgramm.Add(id, prop);
                            break;
                        case IDKenner.GP_Schedule_Obj:
                            if (!tabSchedule.ContainsKey(id))
                                tabSchedule.Add(id, prop);
                            break;
                        case IDKenner.GP_Datelist_Obj:
                            if (!tabCalender.ContainsKey(id))
                                tabCalender.Add(id, prop);
                            break;
                        // Counter items and any kind not listed are not imported.
                        case IDKenner.Positiv_Counter_Item:
                            break;
                    }
                }
                // Check if all individual Prameterids are contained by project db
                StringBuilder sbProtokoll = new StringBuilder();
                StringBuilder sbresultProtokoll = new StringBuilder();
                // Only the IDs collected as plain parameters are looked up in the database. The
                // result table drives the update loop below.
                Hashtable tabParaDB = projekt.FbCfg.PARA.GetAllParaFromTab(tabPara);
                CheckIDs(sbProtokoll, tabParaDB, tabPara);
                // Each non-empty block of missing-ID lines is put between blank lines and then
                // cleared, so the builder can be reused for the next group.
                if (sbProtokoll.Length > 0) {
                    sbresultProtokoll.AppendLine();
                    sbresultProtokoll.Append(sbProtokoll);
                    sbresultProtokoll.AppendLine();
                    sbProtokoll.Clear();
                }
                // The loop runs over the database result, so backup IDs missing from the database
                // were logged above and are not updated.
                IDictionaryEnumerator itParaDB = tabParaDB.GetEnumerator();
                while (itParaDB.MoveNext()) {
                    uint id = (uint)itParaDB.Key;
                    CSaGPItemParameter para = (CSaGPItemParameter)itParaDB.Value;
                    if (tabPara.ContainsKey(id))
                        CheckAndTakeParaValue(sbresultProtokoll, (SaProperty)tabPara[id], para);
                }
                // Every list parameter found is expanded into its elements, keyed by element item
                // ID. A second element with the same item ID makes Dictionary.Add throw, which
                // ends the whole station import.
                Hashtable tabParaItemDB = projekt.FbCfg.PARA.GetAllParaFromTab(tabTimeProgramm);
                Dictionary<uint, KeyValuePair<TabParaFieldItem, CSaGPItemListenParameter>> tabAllItemLPDB = new Dictionary<uint, KeyValuePair<TabParaFieldItem, CSaGPItemListenParameter>>();
                IDictionaryEnumerator e = tabParaItemDB.GetEnumerator();
                while (e.MoveNext()) {
                    CSaGPItemListenParameter itemLP = e.Value as CSaGPItemListenParameter;
                    if (itemLP != null) {
                        IDictionaryEnumerator it = ((Hashtable)itemLP.WerteFeld).GetEnumerator();
                        while (it.MoveNext()) {
                            TabParaFieldItem item = it.Value as TabParaFieldItem;
                            if (item != null)
                                tabAllItemLPDB.Add(item.ItemId, new KeyValuePair<TabParaFieldItem, CSaGPItemListenParameter>(item, itemLP));
                        }
                    }
                }
                // Missing-ID checks for list parameters and their elements happen only after the
                // element dictionary is built.
                CheckIDs(sbProtokoll, tabParaItemDB, tabTimeProgramm);
                if (sbProtokoll.Length > 0) {
                    sbresultProtokoll.AppendLine();
                    sbresultProtokoll.Append(sbProtokoll);
                    sbresultProtokoll.AppendLine();
                    sbProtokoll.Clear();
                }
                CheckListenParameterElementenIDs(sbProtokoll, tabAllItemLPDB, tabParaItemList);
                if (sbProtokoll.Length > 0) {
                    sbresultProtokoll.AppendLine();
                    sbresultProtokoll.Append(sbProtokoll);
                    sbresultProtokoll.AppendLine();
                    sbProtokoll.Clear();
                }
                // Element updates use backup entries from tabParaItemList, matched by element item
                // ID.
                IEnumerator<KeyValuePair<uint, KeyValuePair<TabParaFieldItem, CSaGPItemListenParameter>>> eps = tabAllItemLPDB.GetEnumerator();
                while (eps.MoveNext()) {
                    uint id = eps.Current.Key;
                    if (tabParaItemList.ContainsKey(id))
                        CheckAndTakeItemLpParaValue(sbresultProtokoll, (SaProperty)tabParaItemList[id], eps.Current.Value);
                }
                // Schedules are looked up by their IDs and then compared part by part in
                // CheckAndTakeScheduleValue.
                Hashtable tabTimeProgramDB = projekt.FbCfg.Schedule.GetListAllScheduleFromTab(tabSchedule);
                CheckIDs(sbProtokoll, tabTimeProgramDB, tabSchedule);
                if (sbProtokoll.Length > 0) {
                    sbresultProtokoll.AppendLine();
                    sbresultProtokoll.Append(sbProtokoll);
                    sbresultProtokoll.AppendLine();
                    sbProtokoll.Clear();
                }
                IDictionaryEnumerator itParaList = tabTimeProgramDB.GetEnumerator();
                while (itParaList.MoveNext()) {
                    uint id = (uint)itParaList.Key;
                    CSaGPItemSchedule schedule = (CSaGPItemSchedule)itParaList.Value;
                    if (tabSchedule.ContainsKey(id))
                        CheckAndTakeScheduleValue(sbresultProtokoll, (SaProperty)tabSchedule[id], schedule);
                }
                // Kalenderdaten
                Hashtable tabCalenderDB = projekt.FbCfg.Calendar.GetListAllCalenderFromTab(tabCalender);
                // Calendar IDs are checked and taken the same way as schedules, with the date list
                // as the only compared content.
                CheckIDs(sbProtokoll, tabCalenderDB, tabCalender);
                if (sbProtokoll.Length > 0) {
                    sbresultProtokoll.AppendLine();
                    sbresultProtokoll.Append(sbProtokoll);
                    sbresultProtokoll.AppendLine();
                    sbProtokoll.Clear();
                }
                IDictionaryEnumerator it2 = tabCalenderDB.GetEnumerator();
                while (it2.MoveNext()) {
                    uint id = (uint)it2.Key;
                    CSaGPItemCalendar para = (CSaGPItemCalendar)it2.Value;
                    if (tabCalender.ContainsKey(id))
                        CheckAndTakeCalenderValue(sbresultProtokoll, (SaProperty)tabCalender[id], para);
                }
                // The log holds missing-ID blocks and the per-value lines in processing order; it
                // is empty when nothing was missing or changed.
                return sbresultProtokoll.ToString();
            }
            return "";
        }
    }
}
