/*
 * Edits a multi-state list parameter in a borderless Windows Forms grid: the state texts, the
 * number of states, the security role, the item count, each item's state, the export flag and, for
 * Modbus slave CPUs, the register settings. The constructor parses the working copy's property
 * string into m_oBAC, and the Load event builds the grid through CreateMyGrid. Each finished cell
 * edit goes to cmsGrid_endCellEdit, which picks a branch by the cell's tag, updates m_oBAC or the
 * parameter's WerteFeld, writes BuildPropertyString() back into m_oWorkingCopy.Properties and
 * enables the host dialog's Apply button. Edits that change the grid's layout rebuild it through
 * CreateMyGrid. In online mode, UpdateOnlineValue compares device values with the grid and records
 * differing item indexes in m_tabDetectDiff, which DetectDiffDBtoOnline hands out as a copy.
 */
namespace IXRIRIO.GrafPro.FrmBacnetTyp
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows.Forms;

    using IXRIRIO.MSGrid;
    using IXRIRIO.GrafPro.BACnet;
    using IXRIRIO.GrafPro.Bibliothek;
    using IXRIRIO.GrafPro.Datentypen;
    using IXRIRIO.GrafPro.Socket;
    using IXRIRIO.GrafPro.Datenpunkte;
    using IXRIRIO.GrafPro.Format;
    using IXRIRIO.GrafPro.XmlFB;

    using IXRIRIO.E33_Utils;
    using IXRIRIO.E33_Utils.GrafPro;
    using SaPluginInterface;
    using IXRIRIO.E33_Utils.GrafPro.Interface;

    /// <summary>
    /// Zusammenfassung für FrmMultiListe.
    /// </summary>
    public class FrmMultiListe : Form, ISheetEditDP
    {
        /// <summary>
        /// Object being edited; the code casts it to CSaGPItemListenParameter to reach WerteFeld,
        /// and its Properties string is rebuilt from m_oBAC after each change.
        /// </summary>
        private IBACnet_Object m_oWorkingCopy;
        private IGoObjectInfo m_IFinfo;
        private IDlgEditDP m_IFDlg;
        private IHwInfo m_IFHwInfo;
        /// <summary>
        /// Parsed view of m_oWorkingCopy.Properties; changes made here reach the working copy only
        /// when BuildPropertyString() is assigned back to Properties. UpdateDlgValue replaces it
        /// with a fresh parse.
        /// </summary>
        private Ixririo_BACnetXmlAtt m_oBAC;
        /// <summary>
        /// State texts of the multi-state value, loaded in CreateMyGrid; the edit handler resizes
        /// it or replaces single entries, then stores it back through
        /// SetBACnetPropMultiStateTxtList.
        /// </summary>
        private BACnetAttList m_listOfStates;
        /// <summary>
        /// Set to true when Return is pressed in the current edit control and reset each time a new
        /// edit control is created.
        /// </summary>
        private bool m_bReturnPressed;
        /// <summary>
        /// Keys are item indexes (uint) whose grid value differs from the device or was edited
        /// while online; values are always null. Access goes through a lock only when
        /// DetectDiffDBtoOnline copies it.
        /// </summary>
        private Hashtable m_tabDetectDiff;

        /// <summary>
        /// Does not build the grid; that waits for the Load event. m_oBAC is parsed once here from
        /// the initial property string.
        /// </summary>
        public FrmMultiListe(IXRIRIO.GrafPro.BACnet.IBACnet_Object oWorkingCopy, SaPluginInterface.IDlgEditDP IFDlg, SaPluginInterface.IGoObjectInfo IFinfo)
        {
            m_oWorkingCopy = oWorkingCopy;
            m_IFDlg = IFDlg;
            m_IFinfo = IFinfo;
            // Parsed before InitializeComponent, so m_oBAC is ready when Load triggers
            // CreateMyGrid.
            m_oBAC = new Ixririo_BACnetXmlAtt(oWorkingCopy.Properties);
            m_tabDetectDiff = new System.Collections.Hashtable();
            m_IFHwInfo = new IXRIRIO.GrafPro.HwUtils.HwInfo();
            InitializeComponent();
        }

        private System.ComponentModel.IContainer components;
        private CMSGrid cmsGrid;

        private ContextMenuStrip contextMenuStrip;
        private ToolStripMenuItem toolStripMenuItem;

        /// <summary>
        /// Entfernt bei allen Rows die rechts angezeigten Icons
        /// </summary>
        protected void RemoveRowIcon()
        {
            // Rows receive an icon in online mode when an item value is edited; this clears those
            // markers. It runs on close and after Apply.
            foreach (CGridRow row in cmsGrid.rows)
            {
                if (row.icon != null)
                {
                    System.Drawing.Icon icon = row.icon;
                    row.icon = null;
                }
            }
        }

        /// <summary>
        /// In online mode the cell is created read-only; otherwise it is editable.
        /// </summary>
        private CGridCell AddCell(SaProperty prop)
        {
            if (m_IFinfo.View.OnlineBetrieb())
                return MsGridUtils.AddCell_RO(cmsGrid, prop);
            return MsGridUtils.AddCell(cmsGrid, prop);
        }

        /// <summary>
        /// After the text of state iIdx changes, updates entry iIdx in every item's value combo
        /// box. Combo items are indexed by state number, the same index stored as the item value.
        /// </summary>
        private void UpdateWertefeldComboBoxen(int iIdx)
        {
            // Display text for the state index. For example, iIdx 2 formats the string "2".
            string szTexte = m_oBAC.FormatValue(iIdx.ToString());

            TabParaField werte = ((CSaGPItemListenParameter)m_oWorkingCopy).WerteFeld;
            // Walks all WerteFeld entries up to Count, not only NumItem; items without a grid row
            // give a null cell and are skipped.
            for (uint i = 1; i <= werte.Count; i++)
            {
                TabParaFieldItem data = werte[i] as TabParaFieldItem;
                // Value combos carry tags like "$&§1_007" for item 7, as created in CreateMyGrid.
                CGridComboBoxCell cell = MsGridUtils.FindCellByTag(cmsGrid, "$&§1_" + i.ToString("D3")) as CGridComboBoxCell;
                if (cell != null)
                {
                    // If this combo currently shows the renamed state, its displayed text must
                    // change as well as its list entry.
                    if (iIdx == cell.selectedIndex)
                        cell.Value = szTexte;
                    cell.items[iIdx] = szTexte;
                }
            }
        }

        /// <summary>
        /// Erstellt die das FlexGrid für die Eigenschaften.
        /// </summary>
        private void CreateMyGrid()
        {
            // Clears and rebuilds every row of the grid from m_oBAC, m_listOfStates and WerteFeld.
            // It runs on Load, after changes to the state count or item count, and when
            // UpdateDlgValue sees the ModbusSlave flag change. Cell tags set here are the keys
            // that cmsGrid_endCellEdit and UpdateOnlineValue later use to find and interpret
            // cells.
            List<string> strTmp = null;
            CGridCell currentCell = null;
            bool bOnline = m_IFinfo.View.OnlineBetrieb();
            // The extra online columns and live value cells are used only when the object has a
            // CPU id above zero and its type is not 'S'; this flag is combined with online mode
            // below.
            bool bGrafAndCpu = m_IFinfo.GetHelperInstance.GetIdCPU(m_IFinfo.View.IFDoc, m_oWorkingCopy.Object_Identifier) > 0 && m_oWorkingCopy.MyTyp != 'S';
            TabParaField werte = ((CSaGPItemListenParameter)m_oWorkingCopy).WerteFeld;

            // Paired with ResumeLayout at the end, so the many row additions do not relayout the
            // form one by one.
            SuspendLayout();
            cmsGrid.SetDefault();
            cmsGrid.Clear();
            cmsGrid.Alternate(false);

            cmsGrid.Text = LangUtils.Translate("m_ctrl_EA_Bezeichnung");

            CGridColumnHeader header = new CGridColumnHeader();
            header.text = LangUtils.Translate("GrafPro.TextKonfWert");
            header.width = 230;
            cmsGrid.columnHeaders.Add(header);

            // Online with a CPU adds two columns, for the online value and its status.
            if (bOnline & bGrafAndCpu)
            {
                header = new CGridColumnHeader();
                header.text = LangUtils.Translate("GrafPro.TextOnline");
                header.width = 130;
                cmsGrid.columnHeaders.Add(header);

                header = new CGridColumnHeader();
                header.text = LangUtils.Translate("GrafPro.TextStatusOnline");
                header.width = 100;
                cmsGrid.columnHeaders.Add(header);
            }
            cmsGrid.rows.Clear();

            // The upper limit for the state-count choices is the larger of the configured maximum
            // and the current list size, so the current size always appears among the choices.
            uint uiMaxStates = m_oBAC.GetBACnetPropMultiStateMaxItem();
            m_listOfStates = m_oBAC.GetBACnetPropMultiStateTxtList();
            if (uiMaxStates < m_listOfStates.Size)
                uiMaxStates = m_listOfStates.Size;
            strTmp = new List<string>();
            // Choices start at 2; a maximum of 4 gives "2", "3" and "4".
            for (int i = 2; i <= uiMaxStates; i++)
                strTmp.Add(i.ToString());
            currentCell = AddCell(FrmEditDlg.CreateCBProp(true,
                                    "GrafPro.MultiVal_TextNumberOfStates",
                                    m_listOfStates.Size.ToString(),
                                    strTmp));
            SF.AddOnlineColumns(currentCell, bOnline & bGrafAndCpu);

            // Vorbelegung
            ManageEST.HandleOfStates states = ManageEST.CreateHandleFromStates(m_listOfStates.ToDictionary(), null);
            for (int i = 0; i < m_listOfStates.Size; i++)
            {
                string strValue = states.GetValueFromState(i);
                strTmp = states.GetErsatztexteFromState(i);

                // The tag ends with the three-digit state index, for example state 5 gives
                // "GrafPro.MultiVal_TextItemState005"; the edit handler reads the index back from
                // the last three characters.
                string strIndex = "GrafPro.MultiVal_TextItemState" + i.ToString("D3");
                string strText = LangUtils.Translate("GrafPro.MultiVal_TextItemState") + " [" + i.ToString() + "]";
                currentCell = AddCell(FrmEditDlg.CreateSortedCBProp(false,
                                        strIndex, strText,
                                        strValue, strTmp));
                // When the "ZS_ERSATZTEXT" character set exists, typed state texts are limited to
                // its characters and maximum length.
                if (currentCell != null && currentCell is CGridComboBoxCell)
                {
                    SaZeichensatz zs = Globals.Zeichensaetze["ZS_ERSATZTEXT"];
                    if (zs != null)
                    {
                        ((CGridComboBoxCell)currentCell).allowedChars = zs.ToCharArr();
                        ((CGridComboBoxCell)currentCell).maxLength = zs.MaxLen;
                    }
                }
                SF.AddOnlineColumns(currentCell, bOnline & bGrafAndCpu);
            }

            MsGridUtils.Leerzeile(cmsGrid, false);

            // Anzeige der verwendeten Benutzergruppen
            KeyValuePair<string, int> highest = new KeyValuePair<string, int>(); // aktuelle Parameterwerte
            KeyValuePair<string, int> lowest = new KeyValuePair<string, int>();  // Defaultwerte
            // tab maps item numbers to role entries and is used below for the info cells next to
            // each item value.
            Dictionary<int, KeyValuePair<string, int>> tab = ((CSaGPItemListenParameter)m_oWorkingCopy).GenerateRoleInfo(ref highest, ref lowest);

            // The role combo box shows the translated key of the highest role.
            currentCell = GridTextCell.CreateListBoxCellWithAlignment(cmsGrid, null,
                                    "GrafPro.SecurityUserRole", 
                                    LangUtils.Translate(highest.Key), 
                                    GrafProSecurityRoles.GetTextRoles, 
                                    bOnline, HorizontalAlignment.Left);
            SF.AddOnlineColumns(currentCell, bOnline & bGrafAndCpu);
            // When the item count is fixed (MinItem equals MaxItem), the role cannot be changed
            // here.
            if (currentCell != null && werte.MinItem == werte.MaxItem)
                GridTextCell.SetReadOnly(currentCell, true);

            MsGridUtils.Leerzeile(cmsGrid, false);

            strTmp = new List<string>();
            // Item count choices run from 2 to MaxItem; the cell is read-only when MinItem equals
            // MaxItem.
            for (int i = 2; i <= werte.MaxItem; i++)
                strTmp.Add(i.ToString());
            currentCell = AddCell(FrmEditDlg.CreateCBProp(true,
                                    "GrafPro.ListenPara_NumItem",
                                    werte.NumItem.ToString(),
                                    strTmp));
            SF.AddOnlineColumns(currentCell, bOnline & bGrafAndCpu);
            if (werte.MinItem == werte.MaxItem)
                GridTextCell.SetReadOnly(currentCell, true);

            // Item value rows appear only for writable parameters.
            if (m_oWorkingCopy.RW && m_oWorkingCopy is CSaGPItemListenParameter)
            {
                MsGridUtils.Leerzeile(cmsGrid, false);

                // Every item combo lists all state values in state order, so a combo's
                // selectedIndex equals the state index stored in the item's Wert.
                strTmp = states.GetAllValues();
                for (uint i = 1; i <= werte.NumItem; i++)
                {
                    TabParaFieldItem item = werte[i] as TabParaFieldItem;
                    string strComment = item.Kommentar;
                    // The row label is the translated item comment, or, if the comment is empty,
                    // the present-value text plus "_" and the item number, for example "..._3".
                    string strPresentValue = (strComment.Length > 0)
                                                ? LangUtils.TranslateCond(strComment)
                                                : LangUtils.Translate("GrafPro.MultiVal_TextPresentValue") + "_" + i.ToString();
                    string strValue = m_oBAC.FormatValue(item.Wert);
                    // Built with MsGridUtils.AddCell rather than the local AddCell, so item values
                    // stay editable in online mode.
                    currentCell = MsGridUtils.AddCell(cmsGrid, FrmEditDlg.CreateCBProp(true,
                                            "$&§1_" + i.ToString("D3"),
                                            strPresentValue,
                                            strValue, strTmp));
                    // Online with a CPU: each item gets a cell tagged "$&§2_NNN" for the online
                    // value (" *** " until UpdateOnlineValue fills it) and a text box tagged
                    // "$&§3_NNN" for the status text.
                    if (currentCell != null && (bOnline & bGrafAndCpu) == true)
                    {
                        CGridCell cellFrom = GridTextCell.CreateAlphaNumTextCell(cmsGrid, currentCell,
                                                "$&§2_" + i.ToString("D3"), " *** ", "",
                                                64);
                        cellFrom.foreColor = Registry.Daten.ColorOnlineValue;
                        cellFrom.backColor = GridTextCell.ROW_COLOR_Background;
                        cellFrom.selectable = true;
                        CGridCell relCellFrom = GridTextCell.CreateAlphaNumTextBox(cmsGrid, currentCell,
                                "$&§3_" + i.ToString("D3"), "", "",
                                62, true);
                        relCellFrom.foreColor = Registry.Daten.ColorOnlineValue;
                    }
                    else
                    {
                        // Offline, or without a CPU, an info cell next to the value shows the
                        // item's role in parentheses, if tab has one.
                        if (currentCell != null)
                        {
                            System.Text.StringBuilder sb = new System.Text.StringBuilder();
                            // At most one role is appended per item, so the trailing-comma removal
                            // leaves, for example, "(RoleText)".
                            if (tab.ContainsKey((int)i))
                            {
                                sb.Append(LangUtils.Translate(tab[(int)i].Key) + ",");
                            }
                            if (sb.Length > 0)
                            {
                                sb.Remove(sb.Length - 1, 1); // letztes Komma weg
                                // Infozelle!
                                GridTextCell.CreateInfoCell(cmsGrid, currentCell,
                                                            cmsGrid.BackColor, ("(" + sb.ToString() + ")"));
                            }
                        }
                    }
                }
            }
            MsGridUtils.Leerzeile(cmsGrid, false);

            // The export checkbox is always shown; its edits go to the "GrafPro.TextExport" branch
            // of the edit handler.
            currentCell = GridTextCell.CreateCheckBox(cmsGrid, null,
                                    "GrafPro.TextExport", m_oBAC.GetBACnetProp("Export").ToBool(), bOnline);
            SF.AddOnlineColumns(currentCell, bOnline & bGrafAndCpu);

            // Modbus Einstellung
            bool? slave = m_IFinfo.GetHelperInstance.IsModbusSlaveCPU(m_IFinfo.View.IFDoc, m_oWorkingCopy.Object_Identifier);
            // A null answer from IsModbusSlaveCPU counts as not a slave.
            bool bCPUisSlave = (slave.HasValue && slave.HasValue) ? slave.Value : false;
            bool bIsSlave = m_oBAC.GetBACnetProp("ModbusSlave").ToBool();
            // The Modbus rows appear only when the CPU is a Modbus slave and the object itself has
            // ModbusSlave set.
            if (bCPUisSlave && bIsSlave)
            {
                MsGridUtils.Leerzeile(cmsGrid, false);

                // A missing ModbusUseRegCL property is created as "0" and written into the working
                // copy at once.
                if (!m_oBAC.IsBACnetPropAvailable("ModbusUseRegCL"))
                {
		            m_oBAC.SetBACnetProp("0", "ModbusUseRegCL");
                    m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                }
                bool bWithCoils = m_oBAC.GetBACnetProp("ModbusUseRegCL").ToBool();
                currentCell = GridTextCell.CreateCheckBox(cmsGrid, null,
                                        "GrafPro.ModbusUseRegCL", bWithCoils, bOnline);
                currentCell.enabled = true;
                SF.AddOnlineColumns(currentCell, bOnline & bGrafAndCpu);

                // With coils, ModbusErw becomes "1" when there are three or more states (for
                // example 3, 4 or 7); with two states, or without coils, it is "0".
                string strErw = "0";
                if (bWithCoils)
                {
                    if (m_listOfStates.Size == 3 | m_listOfStates.Size == 4)
                        strErw = "1";
                    else if (m_listOfStates.Size > 4)
                        strErw = "1";
                }
		        m_oBAC.SetBACnetProp(strErw, "ModbusErw");
                // ModbusSkal is given the value "1" only when it is absent; an existing value is
                // kept.
                if (!m_oBAC.IsBACnetPropAvailable("ModbusSkal"))
		            m_oBAC.SetBACnetProp("1", "ModbusSkal");

                int iAnzItem = (int)werte.NumItem;
                bool bExt = m_oBAC.GetBACnetProp("ModbusErw").ToBool();
                uint ulCpuId = m_IFinfo.GetHelperInstance.GetIdCPU(m_IFinfo.View.IFDoc, m_oWorkingCopy.Object_Identifier);
                uint ulObjId = m_oWorkingCopy.Object_Identifier;
                string szProps = m_oWorkingCopy.Properties;

                // work around: last entry of modbus table isn't filled yet - is it really invalid?
                int regUsed = 0;
                string value;
                if (m_oBAC.GetBACnetProp(out value, "ModbusReg"))
                    regUsed = value.ToInt();
                // A register counts as valid only if ModbusReg parses to a number above zero and
                // the hardware info accepts it for this CPU, object, extension flag and item
                // count.
                bool bValid = (regUsed > 0)
                            ? m_IFHwInfo.IsValid(ulCpuId, ulObjId, regUsed, szProps, bExt, iAnzItem)
                            : false;
                // Invalid or missing registers are replaced by the next free coil or holding
                // register, depending on bWithCoils. The change is stored and Apply is enabled so
                // the user can save the new allocation.
                if (!bValid)
                {
                    if (bWithCoils)
                        regUsed = m_IFHwInfo.GetNextFreeCoil(ulCpuId, ulObjId, bExt, iAnzItem);
                    else
                        regUsed = m_IFHwInfo.GetNextFreeHolding(ulCpuId, ulObjId, bExt, iAnzItem);

                    value = regUsed.ToString();
                    m_oBAC.SetBACnetProp(value, "ModbusReg");
                    m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                    m_IFDlg.ApplyButton(true);
                }
                int iMinReg = 0;
                int iMaxReg = 0;
                // The allowed range for the register spin box comes from the hardware info and the
                // updated property string.
                m_IFHwInfo.GetMinMaxReg(ulObjId, m_oWorkingCopy.Properties, out iMinReg, out iMaxReg);
                regUsed = m_oBAC.GetBACnetProp("ModbusReg").ToInt();
                currentCell = GridTextCell.CreateNumericUpDownCell(cmsGrid, null,
                                        "GrafPro.ModbusReg",
                                        regUsed,
                                        iMinReg, iMaxReg, bOnline);
                CGridRow currentRow = currentCell.parentRow;
                // A register that fails FrmMultiValue.CheckValidRegisterUsing marks the whole row
                // red with a tooltip.
                if (!FrmMultiValue.CheckValidRegisterUsing(m_oBAC))
                {
                    currentRow.backColor = System.Drawing.Color.Red;
                    currentRow.toolTipText = LangUtils.Translate("GrafPro.ModbusUseRegIsInvalid");
                }
                // The row text ends with "(CL)" or "(HR)"; the ModbusUseRegCL branch of the edit
                // handler swaps these suffixes when the register type changes.
                currentRow.text += " (" + (bWithCoils ? "CL" : "HR")+ ")";
                SF.AddOnlineColumns(currentCell, bOnline & bGrafAndCpu);

                bExt = m_oBAC.GetBACnetProp("ModbusErw").ToBool();
                currentCell = GridTextCell.CreateCheckBox(cmsGrid, null,
                                        "GrafPro.ModbusErw", bExt, bOnline);
                // ModbusErw is shown but disabled because it is computed above from the coil flag
                // and the state count.
                currentCell.enabled = false;
                SF.AddOnlineColumns(currentCell, bOnline & bGrafAndCpu);

                // The slave category text box accepts the characters of the "ZS_NAME_PROJ" set.
                SaValidCharSet zsText = Registry.Daten.GetValidCharset("ZS_NAME_PROJ");
                string szKat = m_oBAC.GetBACnetProp("ModbusSlaveKat");
                currentCell = GridTextCell.CreateAlphaNumTextBox(cmsGrid, null,
                                        "GrafPro.ModbusSlaveKat", szKat,
                                        zsText.Value, 12,
                                        bOnline);
                SF.AddOnlineColumns(currentCell, bOnline & bGrafAndCpu);
            }

            // The parameter's ID is registered with the dialog only when the online columns exist.
            if (bOnline & bGrafAndCpu)
            {
                // Signal registrieren
                m_IFDlg.AdviseDP(((CSaGPItemParameter)(CSaGPItemListenParameter)m_oWorkingCopy).ID);
            }

            // After optimizing, fixed widths are set again, overriding the header widths given
            // earlier (230, 130 and 100 become 180, 150 and 100).
            cmsGrid.optimizeColumnWidths();
            cmsGrid.columnHeaders[0].width = 180;
            if (bOnline & bGrafAndCpu)
            {
                cmsGrid.columnHeaders[1].width = 150;
                cmsGrid.columnHeaders[2].width = 100;
            }
            // A dummy column is added and the last column stretched to fill the remaining grid
            // width.
            cmsGrid.addDummyColumn(cmsGrid.BackColor);
            cmsGrid.extendLastColumn();

            ResumeLayout(false);
        }

        /// <summary>
        /// The grid is built on first display, after the constructor has parsed m_oBAC.
        /// </summary>
        private void FrmMultiListe_Load(object sender, EventArgs e)
        {
            CreateMyGrid();
        }

        /// <summary>
        /// Clears the edit markers set on rows while online.
        /// </summary>
        private void FrmMultiListe_FormClosed(object sender, FormClosedEventArgs e)
        {
            RemoveRowIcon();
        }

        /// <summary>
        /// Each new edit control gets its own KeyDown hook, and the Return flag starts false for
        /// every edit.
        /// </summary>
        private void cmsGrid_editControlCreated(object sender, CMSGrid.CControlCreatedEventArgs args)
        {
            m_bReturnPressed = false;
            args.control.KeyDown += new KeyEventHandler(myEditCtrlKeyDown);
        }

        private void myEditCtrlKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
                m_bReturnPressed = true;
        }
        
        /// <summary>
        /// On a right click in online mode, with no row selected and a focused value combo (tag
        /// "$&amp;§1_NNN"), sets the menu item text according to the item index.
        /// </summary>
        private void cmsGrid_MouseUp(object sender, MouseEventArgs e)
        {
            if (sender != null && e != null
                && sender is CMSGrid
                && e.Button == MouseButtons.Right) // right mouse button
            {
                bool bOnline = m_IFinfo.View.OnlineBetrieb();
                if (bOnline)
                {
                    if (cmsGrid.selectedRow == null)
                    {
                        CGridCell cell = MsGridUtils.FindFocusedCell(cmsGrid);
                        if (cell != null && cell.tag != null)
                        {
                            string szTag = cell.tag.ToString();
                            toolStripMenuItem.Text = "";

                            if (szTag.StartsWith("$&§1_"))
                            {
                                // The index is read from the characters after the five-character
                                // prefix; for example, "$&§1_007" gives 7.
                                uint iIdx = szTag.Substring(5).ToUInt();
                                if (iIdx == 0)
                                    toolStripMenuItem.Text = "Onlinewert des Listenparameter übernehmen";
                                else if (iIdx >= 1)
                                    toolStripMenuItem.Text = "Onlinewert des Listenparameterelementes übernehmen";
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles every finished cell edit by matching the cell's tag. Setting e.Cancel rejects
        /// the edit: this happens when a value is unchanged in the state branches, when a tag or
        /// cell type is not handled, and when any exception is thrown. Accepted changes update
        /// m_oBAC or WerteFeld, rewrite m_oWorkingCopy.Properties and enable Apply.
        /// </summary>
        private void cmsGrid_endCellEdit(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // An edit already cancelled by the grid is left untouched.
            if (e.Cancel)
                return;

            try
            {
                CGridCell currentCell = sender as CGridCell;
                if (currentCell != null && currentCell.tag != null)
                {
                    string strTag = currentCell.tag.ToString();
                    // Changing the number of states resizes m_listOfStates and clamps the item
                    // values into the new range. For example, shrinking from 5 to 3 states turns
                    // an item value of "4" into "2". The grid is then rebuilt.
                    if (strTag == "GrafPro.MultiVal_TextNumberOfStates")
                    {
                        CGridComboBoxCell cell = currentCell as CGridComboBoxCell;
                        if (cell != null)
                        {
                            uint uiNewSize = uint.Parse(cell.Value);
                            if (m_listOfStates.Size != uiNewSize)
                            {
                                Ixririo_BACnetXmlAtt prop = null;
                                // When the configuration entry stored under 300006 is an
                                // XML_Parameter, its first object properties are passed to the
                                // resize; otherwise prop stays null.
                                XML_Parameter fb = Daten.FBCfgObjekte[300006] as XML_Parameter;
                                if (fb != null)
                                {
                                    BacNetObjProperty objProp = fb.SignalTyp.GetBacNetObjProperties(0);
                                    prop = new Ixririo_BACnetXmlAtt(objProp.Eigenschaften);
                                }
                                m_listOfStates.ConvertListToNewSize(uiNewSize, prop);

                                int iMaxIdx = (int)m_listOfStates.Size - 1;
                                TabParaField werte = ((CSaGPItemListenParameter)m_oWorkingCopy).WerteFeld;
                                for (uint i = 1; i <= werte.Count; i++)
                                {
                                    TabParaFieldItem data = werte[i] as TabParaFieldItem;
                                    // Item values are state indexes stored as strings; an index at
                                    // or beyond the new size is set to the new highest index.
                                    int iIdx = int.Parse(data.Wert);
                                    if (iIdx >= m_listOfStates.Size)
                                        data.Wert = iMaxIdx.ToString();
                                }
                                m_oBAC.SetBACnetPropMultiStateTxtList(m_listOfStates);
                                m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                                
                                m_IFDlg.ApplyButton(true);

                                // The rebuild is needed because the number of state rows and the
                                // value combo lists depend on the state count.
                                CreateMyGrid();
                            }
                            else
                                e.Cancel = true;
                        }
                        else
                            e.Cancel = true;
                    }

                    else if (strTag.StartsWith("GrafPro.MultiVal_TextItemState"))
                    {
                        // The state index comes from the last three characters of the tag, as
                        // built in CreateMyGrid.
                        string szIndex = strTag.Substring(strTag.Length - 3);
                        int iIdx = 0;
                        if (int.TryParse(szIndex, out iIdx))
                        {
                            #region ComboBox mit Ersatztexten
                            Ersatztexte ersText = Globals.Ersatztexte(iIdx) as Ersatztexte;
                            string strValue = MsGridUtils.UpdateValue(currentCell);
                            IErsatztexteTranslator trans = Globals.Ersatztexte(iIdx) as IErsatztexteTranslator;
                            // The state's current text comes from the translator when the
                            // replacement-text object implements IErsatztexteTranslator, and
                            // otherwise from TranslateItem. The edit is accepted only if the typed
                            // text differs.
                            string strErs = (trans != null) ? trans.GetTextFrom(m_listOfStates[((uint)iIdx)], null) : ersText.TranslateItem(m_listOfStates[((uint)iIdx)]);
                            if (strErs != strValue)
                            {
                                // AddTranslatedValue returns the key under which the typed text is
                                // stored; the state list keeps this key, not the text itself.
                                string newIdx = ersText.AddTranslatedValue(strValue);
                                strValue = (trans!=null) ? trans.GetTextFrom(newIdx, null) : ersText.TranslateItem(newIdx);
                                if (newIdx != strValue) // neuer Text?
                                    FuncErsatztexte.UpdateStringListComboBox(newIdx, strValue, currentCell);
                                m_listOfStates.SetAt((uint)iIdx, newIdx);

                                m_oBAC.SetBACnetPropMultiStateTxtList(m_listOfStates);
                                m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                                // Writable parameters also refresh entry iIdx in every item value
                                // combo box.
                                if (m_oWorkingCopy.RW)
                                    UpdateWertefeldComboBoxen(iIdx);
                                m_IFDlg.ApplyButton(true);
                            }
                            else
                                e.Cancel = true;
                            #endregion
                        }
                        else
                            e.Cancel = true;
                    }

                    else if (strTag == "GrafPro.ListenPara_NumItem")
                    {
                        // Raising the item count adds any missing items from NumItem+1 up to the
                        // new count, each with value "0" and the current Unix time. Lowering it
                        // only lowers NumItem, so items above the new count stay in WerteFeld.
                        TabParaField werte = ((CSaGPItemListenParameter)m_oWorkingCopy).WerteFeld;
                        uint uiNewCount = uint.Parse(((CGridComboBoxCell)currentCell).Value);
                        if (werte.NumItem != uiNewCount)
                        {
                            #region ListenParameter
                            if (uiNewCount > werte.NumItem)
                            {
                                string szValue = "0";
                                uint ulActTime = TimeUtils.GetUnixTimeStamp(DateTime.Now);
                                for (uint i = werte.NumItem + 1; i <= uiNewCount; i++)
                                {
                                    if (!werte.ContainsKey(i))
                                    {
                                        TabParaFieldItem data = new TabParaFieldItem(i, 0, "", szValue, ulActTime.ToString(), "", "");
                                        werte.Add(i, data);
                                    }
                                }
                                werte.UpdateNumItem(uiNewCount);
                            }
                            else
                            {
                                werte.UpdateNumItem(uiNewCount);
                            }
                            // The grid is rebuilt before the "item" property is written;
                            // CreateMyGrid reads the count directly from WerteFeld.
                            CreateMyGrid();

                            m_oBAC.SetBACnetProp(werte.NumItem.ToString(), "item");
                            m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                            m_IFDlg.ApplyButton(true);
                            #endregion
                        }
                    }

                    else if (strTag == "GrafPro.TextExport")
                    {
                        bool bWert = ((CGridCheckBoxCell)currentCell).Value;
                        bool bOldWert = m_oBAC.GetBACnetProp("Export").ToBool();
                        if (bOldWert != bWert)
                        {
                            ((CGridCheckBoxCell)currentCell).Value = bWert;
                            m_oBAC.SetBACnetProp(bWert ? "1" : "0", "Export");
                            m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                            // UpdateBACnetEditFrm lets the host dialog refresh its other views
                            // after the export flag changes.
                            m_IFDlg.UpdateBACnetEditFrm();
                            m_IFDlg.ApplyButton(true);
                        }
                    }

                    else if (strTag == "GrafPro.ModbusReg")
                    {
                        // The new register is checked against the hardware info first. An invalid
                        // register paints the cell red, disables OK and Apply, and returns without
                        // storing the value.
                        decimal iNewReg = ((CGridNumericUpDownCell)currentCell).Value;

                        TabParaField werte = ((CSaGPItemListenParameter)m_oWorkingCopy).WerteFeld;
                        int iAnzItem = (int)werte.NumItem;
                        uint ulCpuId = m_IFinfo.GetHelperInstance.GetIdCPU(m_IFinfo.View.IFDoc, m_oWorkingCopy.Object_Identifier);
                        uint ulObjId = m_oWorkingCopy.Object_Identifier;
                        string szProps = m_oWorkingCopy.Properties;
                        bool bExt = m_oBAC.GetBACnetProp("ModbusErw").ToBool();
                        if (m_IFHwInfo.IsValid(ulCpuId, ulObjId, (int)iNewReg, szProps, bExt, iAnzItem))
                        {
                            m_IFDlg.OKButton(true);
                            currentCell.backColor = GridTextCell.ROW_COLOR_Background;
                        }
                        else
                        {
                            currentCell.backColor = System.Drawing.Color.Red;
                            m_IFDlg.OKButton(false);
                            m_IFDlg.ApplyButton(false);
                            return;
                        }

                        // A valid register restores the cell colour; it is stored and Apply is
                        // enabled only if it differs from the stored value.
                        int iOldReg = m_oBAC.GetBACnetProp("ModbusReg").ToInt();
                        if (iOldReg != iNewReg)
                        {
                            m_oBAC.SetBACnetProp(iNewReg.ToString(), "ModbusReg");
                            m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();

                            m_IFDlg.OKButton(true);
                            m_IFDlg.ApplyButton(true);
                        }
                    }

                    else if (strTag == "GrafPro.ModbusSlaveKat")
                    {
                        // The slave category is stored as typed whenever it differs from the
                        // stored value.
                        string szNewKat = ((CGridTextBoxCell)currentCell).Value;
                        string szOldKat = m_oBAC.GetBACnetProp("ModbusSlaveKat");
                        if (szOldKat != szNewKat)
                        {
                            m_oBAC.SetBACnetProp(szNewKat, "ModbusSlaveKat");
                            m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();

                            m_IFDlg.ApplyButton(true);
                        }
                    }

                    else if (strTag == "GrafPro.SecurityUserRole")
                    {
                        // Roles are compared by translated text. The new role is the first entry
                        // in GrafProSecurityRoles.GetRoles whose translated key matches the combo
                        // text; if none matches, the edit is cancelled.
                        string szOldText = LangUtils.Translate(((IRoleDP)m_oWorkingCopy).SecurityRole.Key);
                        string szNewText = ((CGridComboBoxCell)currentCell).Value;
                        if (szOldText != szNewText)
                        {
                            bool bFound = false;
                            foreach (var item in GrafProSecurityRoles.GetRoles)
                            {
                                if (LangUtils.Translate(item.Key) == szNewText)
                                {
                                    ((IRoleDP)m_oWorkingCopy).SecurityRole = item;
                                    m_IFDlg.ApplyButton(true);
                                    
                                    bFound = true;
                                    break;
                                }
                            }
                            if (!bFound)
                                e.Cancel = true;
                        }
                    }

                    else if (strTag == "GrafPro.ModbusUseRegCL")
                    {
                        // Switching between coils and holding registers calls
                        // FrmMultiValue.SwitchRegisterTo and writes the properties again. The
                        // register row is updated only if it exists, which holds only when the
                        // Modbus section was built.
                        bool bWert = ((CGridCheckBoxCell)currentCell).Value;
                        bool bOldWert = m_oBAC.GetBACnetProp("ModbusUseRegCL").ToBool();
                        if (bOldWert != bWert)
                        {
                            m_oBAC.SetBACnetProp(bWert ? "1" : "0", "ModbusUseRegCL");
                            m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();

                            CGridNumericUpDownCell cell = MsGridUtils.FindCellByTag(cmsGrid, "GrafPro.ModbusReg") as CGridNumericUpDownCell;
                            CGridRow currentRow = (cell != null && cell.parentRow != null) ? cell.parentRow : null;
                            if (currentRow != null)
                            {
                                TabParaField werte = ((CSaGPItemListenParameter)m_oWorkingCopy).WerteFeld;
                                int iAnzItem = (int)werte.NumItem;
                                uint ulCpuId = m_IFinfo.GetHelperInstance.GetIdCPU(m_IFinfo.View.IFDoc, m_oWorkingCopy.Object_Identifier);
                                uint ulObjId = m_oWorkingCopy.Object_Identifier;
                                if (bWert)
                                {
                                    string value = FrmMultiValue.SwitchRegisterTo(ulCpuId, ulObjId, iAnzItem, m_oBAC, cmsGrid, m_IFHwInfo);
                                    m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                                    // Checked: the row turns red if the register use is invalid,
                                    // and its suffix changes from "(HR)" to "(CL)".
                                    if (!FrmMultiValue.CheckValidRegisterUsing(m_oBAC))
                                    {
                                        currentRow.backColor = System.Drawing.Color.Red;
                                        currentRow.toolTipText = LangUtils.Translate("GrafPro.ModbusUseRegIsInvalid");
                                    }
                                    currentRow.text = currentRow.text.Replace("(HR)", "(CL)");
                                }
                                else
                                {
                                    string value = FrmMultiValue.SwitchRegisterTo(ulCpuId, ulObjId, iAnzItem, m_oBAC, cmsGrid, m_IFHwInfo);
                                    m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();

                                    // Unchecked: the row gets the read-only colour, loses its
                                    // tooltip, and its suffix changes from "(CL)" to "(HR)".
                                    currentRow.backColor = GridTextCell.CELL_COLOR_ReadOnly;
                                    currentRow.toolTipText = null;
                                    currentRow.text = currentRow.text.Replace("(CL)", "(HR)");
                                }
                            }

                            m_IFDlg.UpdateBACnetEditFrm();
                            m_IFDlg.ApplyButton(true);
                        }
                    }
                    else
                    {
                        // ComboBoxen identifizieren die gleichzeitig EditBox sind
                        #region ComboBox+EditBox
                        if (strTag.Length==8 && strTag.Substring(0,3)=="$&§")
                        {
                            CGridComboBoxCell cell = currentCell as CGridComboBoxCell;
                            if (cell != null)
                            {
                                char kategorie = strTag[3];
                                uint iIndex = 0;
                                if (!uint.TryParse(strTag.Substring(5, 3), out iIndex))
                                {
                                    e.Cancel = true;
                                    return;
                                }

                                TabParaField werte = ((CSaGPItemListenParameter)m_oWorkingCopy).WerteFeld;
                                TabParaFieldItem data = werte[iIndex] as TabParaFieldItem;
                                if (data != null)
                                {
                                    // The selected index is the new state index, because every
                                    // value combo lists all states in order.
                                    int iNewValue = cell.selectedIndex;
                                    int iOldValue = int.Parse(data.Wert);
                                    if (iOldValue != iNewValue)
                                    {
                                        data.Wert = iNewValue.ToString();
                                        // Each accepted change records the current Unix time as
                                        // the item's change time.
                                        data.WertGeaendert = TimeUtils.GetUnixTimeStamp(DateTime.Now).ToString();

                                        // While online, the edited row gets an edit icon and the
                                        // item is recorded as differing from the device; both are
                                        // cleared after Apply or on close.
                                        if (m_IFinfo.View.OnlineBetrieb())
                                        {
                                            currentCell.parentRow.icon = ImageLib.GProIcon("16_EditElement");
                                            if (!m_tabDetectDiff.ContainsKey(iIndex))
                                                m_tabDetectDiff.Add(iIndex, null);
                                        }
                                        m_IFDlg.ApplyButton(true);
                                    }
                                }
                                else
                                    e.Cancel = true;
                            }
                            else
                                e.Cancel = true;
                        }
                        #endregion
                        else
                            e.Cancel = true;
                    }
                }
                else
                    e.Cancel = true;
            }
            catch (Exception)
            {
                e.Cancel = true;
            }
            return;
        }

        // Interface ISheetEditDP
        public void UpdateOnlineValue(object accessManager)
        {
            if (m_oWorkingCopy.MyTyp == 'P')
            {
                #region ListenParameter aktualisieren
                AccessHandleDpManager manager = accessManager as AccessHandleDpManager;
                if (manager != null)
                {
                    uint planAdr;
                    if (manager.ConvertPlanIDtoLogAdr(out planAdr, m_IFinfo.GetHelperInstance.GetPlanId(m_IFinfo.View.IFDoc, m_oWorkingCopy.Object_Identifier)))
                    {
                        Hashtable tab = manager.ReadItemLP(((CSaGPItemParameter)(CSaGPItemListenParameter)m_oWorkingCopy).ID, planAdr);
                        if (tab != null)
                        {
                            TabParaField werte = ((CSaGPItemListenParameter)m_oWorkingCopy).WerteFeld;
                            for (uint i = 1; i <= werte.NumItem; i++)
                            {
                                TabParaFieldItem data = werte[i] as TabParaFieldItem;
                                // Items with ItemId 0 are skipped; the device results are keyed by
                                // ItemId, not by item number.
                                if (data.ItemId != 0)
                                {
                                    ResultAvisedDP réss = tab[data.ItemId] as ResultAvisedDP;
                                    if (réss != null)
                                    {
                                        CpsDpkt dpObjekt = new CpsDpkt(réss.PropDP);

                                        CGridComboBoxCell cell = MsGridUtils.FindCellByTag(cmsGrid, "$&§1_" + i.ToString("D3")) as CGridComboBoxCell;
                                        CGridTextCell relCell = MsGridUtils.FindCellByTag(cmsGrid, "$&§2_" + i.ToString("D3")) as CGridTextCell;
                                        CGridTextBoxCell relTextCell = MsGridUtils.FindCellByTag(cmsGrid, "$&§3_" + i.ToString("D3")) as CGridTextBoxCell;
                                        long lbTime = 0;
                                        string szTexte = null, szError = null;
                                        // When ExtValue succeeds, the value is formatted the same
                                        // way as the combo entries, so the text comparison below
                                        // uses the same display form.
                                        if(dpObjekt.ExtValue(ref lbTime, ref szTexte, ref szError)) {
                                            szTexte = m_oBAC.FormatValue(szTexte);
                                        }
                                        if (cell != null && cell.Value != szTexte)
                                        {
                                            cell.backColor = System.Drawing.Color.Yellow;
                                            if (!m_tabDetectDiff.ContainsKey(i))
                                                m_tabDetectDiff.Add(i, null);
                                        }
                                        else if (cell != null)
                                        {
                                            cell.backColor = GridTextCell.ROW_COLOR_Background;
                                            if (m_tabDetectDiff.ContainsKey(i))
                                                m_tabDetectDiff.Remove(i);
                                        }
                                        if (relCell != null)
                                            relCell.Value = szTexte;
                                        if(relTextCell != null)
                                            relTextCell.Value = szError;
                                    }
                                }
                            }
                        }
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// After Apply, the edit icons are cleared, since the edits have been taken over.
        /// </summary>
        public void DoPostApplyButtonClick()
        {
            RemoveRowIcon();
        }

        public void DoSelect(string strSelector)
        {
        }

        /// <summary>
        /// Called when the working copy has changed outside this form. Re-parses the properties,
        /// refreshes the export checkbox, and rebuilds the whole grid only if the ModbusSlave flag
        /// changed, because that flag decides whether the Modbus rows exist.
        /// </summary>
        public void UpdateDlgValue()
        {
            if (cmsGrid != null)
            {
                // Check ob durch externe Einflüsse der "Modbus" Status verändert wurde
                bool oldValue = m_oBAC.GetBACnetProp("ModbusSlave").ToBool();
                m_oBAC = new Ixririo_BACnetXmlAtt(m_oWorkingCopy.Properties);
                foreach (CGridRow row in cmsGrid.rows)
                {
                    foreach (CGridCell cell in row.cells)
                    {
                        if (cell != null && cell.tag != null && cell.tag is string)
                        {
                            switch((string)cell.tag)
                            {
                                case "GrafPro.TextExport":
                                    if (cell is CGridCheckBoxCell)
                                        ((CGridCheckBoxCell)cell).Value = m_oBAC.Export;
                                    break;
                            }
                        }
                    }
                }
                bool newValue = m_oBAC.GetBACnetProp("ModbusSlave").ToBool();
                if (oldValue != newValue)
                {
                    cmsGrid.rows.Clear();
                    CreateMyGrid();
                }
            }
        }

        /// <summary>
        /// Returns a snapshot, taken under a lock on the table, so callers can iterate it while
        /// this form keeps adding and removing entries.
        /// </summary>
        public Hashtable DetectDiffDBtoOnline()
        {
            lock (m_tabDetectDiff)
            {
                return new Hashtable(m_tabDetectDiff);
            }
        }

        #region private code
        /// <summary>
        /// Die verwendeten Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer components container only on an explicit dispose, then lets
            // the base form clean up.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridColumnHeader> cNotifyListColumnHeaders = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridColumnHeader>();
            IXRIRIO.MSGrid.CMSGridState cmsGridState = new IXRIRIO.MSGrid.CMSGridState();
            IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow> cNotifyListRows = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow>();
            IXRIRIO.MSGrid.CNotifyList<int> cNotifyListSelectedRowIndexes = new IXRIRIO.MSGrid.CNotifyList<int>();
            IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow> cNotifyListSelectedRows = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow>();
            this.cmsGrid = new IXRIRIO.MSGrid.CMSGrid();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmsGrid
            // 
            this.cmsGrid.AllowDrop = true;
            this.cmsGrid.alternateRowBackColor = System.Drawing.Color.Gainsboro;
            this.cmsGrid.BackColor = System.Drawing.Color.Gainsboro;
            this.cmsGrid.columnHeaderHeight = 22;
            this.cmsGrid.columnHeaders = cNotifyListColumnHeaders;
            this.cmsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cmsGrid.drawBorder = false;
            this.cmsGrid.focusedCellPosition = new System.Drawing.Point(-1, -1);
            this.cmsGrid.gridState = cmsGridState;
            this.cmsGrid.highlightColor = System.Drawing.SystemColors.Highlight;
            this.cmsGrid.highlightTextColor = System.Drawing.SystemColors.HighlightText;
            this.cmsGrid.Location = new System.Drawing.Point(0, 0);
            this.cmsGrid.multiselect = false;
            this.cmsGrid.Name = "cmsGrid";
            this.cmsGrid.rowBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(255)))));
            this.cmsGrid.rowHeadersWidth = 30;
            this.cmsGrid.rowHeight = 22;
            this.cmsGrid.rows = cNotifyListRows;
            this.cmsGrid.selectedRow = null;
            this.cmsGrid.selectedRowIndex = -1;
            this.cmsGrid.selectedRowIndexes = cNotifyListSelectedRowIndexes;
            this.cmsGrid.selectedRows = cNotifyListSelectedRows;
            this.cmsGrid.Size = new System.Drawing.Size(784, 383);
            this.cmsGrid.TabIndex = 2;
            this.cmsGrid.Text = "cmsGrid";
            this.cmsGrid.textFormatFlags = System.Windows.Forms.TextFormatFlags.Default;
            this.cmsGrid.toolTip = null;
            this.cmsGrid.toolTipText = "";
            this.cmsGrid.endCellEdit += new System.ComponentModel.CancelEventHandler(this.cmsGrid_endCellEdit);
            this.cmsGrid.editControlCreated += new IXRIRIO.MSGrid.CMSGrid.CControlCreatedEventHandler(this.cmsGrid_editControlCreated);
            this.cmsGrid.MouseUp += new System.Windows.Forms.MouseEventHandler(cmsGrid_MouseUp);
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.toolStripMenuItem });
            this.contextMenuStrip.Name = "contextMenuStrip_EditPara";
            this.contextMenuStrip.Size = new System.Drawing.Size(169, 26);
            // 
            // toolStripMenuItem
            // 
            this.toolStripMenuItem.Name = "toolStripMenuItem";
            this.toolStripMenuItem.Size = new System.Drawing.Size(168, 22);
            this.toolStripMenuItem.Text = "toolStripMenuItem1";
            // 
            // FrmMultiListe
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(784, 383);
            this.Controls.Add(this.cmsGrid);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FrmMultiListe";
            this.ShowInTaskbar = false;
            this.Text = "FrmDpAllgm";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmMultiListe_FormClosed);
            this.Load += new System.EventHandler(this.FrmMultiListe_Load);
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        #endregion
    }
}
