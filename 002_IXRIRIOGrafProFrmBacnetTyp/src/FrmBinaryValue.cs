/*
 * Edits the properties of a binary BACnet value in a grid and writes each change back into the
 * working copy's property string. Loading the form builds the grid from the properties parsed into
 * m_oBAC. Which rows appear depends on the object type character ('S' or another), on online mode,
 * on whether the object sits on a CPU, and on the Modbus slave settings. Each finished cell edit
 * is dispatched by the cell's tag string: it updates m_oBAC, rebuilds m_oWorkingCopy.Properties
 * from it and enables the host dialog's Apply button, or it cancels the edit. In online mode the
 * host pushes readings through UpdateOnlineValue. That method records a mismatch between the
 * stored and live present value in a table that DetectDiffDBtoOnline hands out as a copy.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using SaPluginInterface;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.Datenpunkte;
using IXRIRIO.GrafPro.SymTab;
using IXRIRIO.MSGrid;
using IXRIRIO.GrafPro.Format;

namespace IXRIRIO.GrafPro.FrmBacnetTyp
{
    public partial class FrmBinaryValue : System.Windows.Forms.Form, ISheetEditDP
    {
        /// <summary>
        /// Object being edited. Accepted edits replace its Properties string, and Present_Value and
        /// SecurityRole are set on it directly.
        /// </summary>
        private IBACnet_Object m_oWorkingCopy = null;
        private IGoObjectInfo m_IFinfo = null;
        private IDlgEditDP    m_IFDlg = null;
        /// <summary>
        /// Parsed view of m_oWorkingCopy.Properties. Edits go into it first, and
        /// BuildPropertyString turns it back into the string. UpdateDlgValue replaces it when the
        /// properties may have changed elsewhere.
        /// </summary>
        private Ixririo_BACnetXmlAtt m_oBAC;
        /// <summary>
        /// Set when Return is pressed in the current edit control, and reset each time a new edit
        /// control is created.
        /// </summary>
        private bool  m_bReturnPressed = false;
        /// <summary>
        /// Keys of data points whose stored and online values differ. Only key 0u is used here, for
        /// the present value, and its value is always null.
        /// </summary>
        private Hashtable m_tabDetectDiff = null;
        /// <summary>
        /// Used to validate a stored Modbus register, to allocate the next free coil and to get the
        /// register range.
        /// </summary>
        private IHwInfo m_IFHwInfo = null;

        /// <summary>
        /// The properties are parsed before InitializeComponent, so m_oBAC exists by the time the
        /// Load handler builds the grid.
        /// </summary>
        public FrmBinaryValue(IXRIRIO.GrafPro.BACnet.IBACnet_Object oWorkingCopy, SaPluginInterface.IDlgEditDP IFDlg, SaPluginInterface.IGoObjectInfo IFinfo)
        {
            m_oWorkingCopy = oWorkingCopy;
            m_IFDlg = IFDlg;
            m_IFinfo = IFinfo;
            m_oBAC = new Ixririo_BACnetXmlAtt(oWorkingCopy.Properties);
            m_tabDetectDiff = new System.Collections.Hashtable();
            m_IFHwInfo = new IXRIRIO.GrafPro.HwUtils.HwInfo();
            InitializeComponent();
        }
        private IXRIRIO.MSGrid.CMSGrid cmsGrid;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem;

        /// <summary>
        /// Maps state 0 to the stored inactive text (txt0) and state 1 to the active text (txt1),
        /// the form in which Bibliothek.ManageEST takes its states.
        /// </summary>
        private Dictionary<int, string> CreateListOfStates()
        {
            Dictionary<int, string> tab = new Dictionary<int, string>()
            {
                {0, m_oBAC.GetBACnetProp("txt0")}, 
                {1, m_oBAC.GetBACnetProp("txt1")}
            };

            return tab;
        }

        /// <summary>
        /// Restricts a replacement-text combo cell to the characters and maximum length of the
        /// 'ZS_ERSATZTEXT' character set. Returns false and leaves the cell unchanged when the cell
        /// is null, for example because the cast of a non-combo cell failed, or when that set does
        /// not exist.
        /// </summary>
        private bool SetDefinitonsForCellEdit(IXRIRIO.MSGrid.CGridComboBoxCell cell)
        {
            if (cell != null)
            {
                SaZeichensatz zs = ((SaZeichensatzListe)Globals.Zeichensaetze)["ZS_ERSATZTEXT"];
                if (zs != null)
                {
                    cell.allowedChars = zs.ToCharArr();
                    cell.maxLength    = zs.MaxLen;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Clears the edit marker icons that a present-value edit puts on rows. Called after Apply
        /// and when the form closes.
        /// </summary>
        protected void RemoveRowIcon()
        {
            foreach (CGridRow rowAct in cmsGrid.rows)
            {
                if (rowAct.icon != null)
                {
                    Icon icon = rowAct.icon;
                    rowAct.icon = null;
                }
            }
        }

        /// <summary>
        /// In online mode, property rows are added read-only, so the state texts cannot be changed
        /// while connected.
        /// </summary>
        private CGridCell AddCell(SaProperty prop)
        {
            if (m_IFinfo.View.OnlineBetrieb())
                 return MsGridUtils.AddCell_RO(cmsGrid, prop);
            else return MsGridUtils.AddCell(cmsGrid, prop);
        }

        /// <summary>
        /// Refreshes the entry for state iIdx in the combo cell tagged strCell after a state text
        /// changed. The new entry is FormatValue of the index as a string, which yields the current
        /// text for that state. The displayed Value is replaced too, but only when that state is
        /// selected. Example: the active text changes while the cell shows state 1, so both
        /// items[1] and Value change; with state 0 selected, only items[1] changes. Nothing happens
        /// when no cell has that tag.
        /// </summary>
        private void UpdateStringListComboBox(int iIdx, string strCell)
        {
            IXRIRIO.MSGrid.CGridComboBoxCell cell = (IXRIRIO.MSGrid.CGridComboBoxCell)MsGridUtils.FindCellByTag(cmsGrid, strCell);

            if (cell != null)
            {
                string strNewValue = m_oBAC.FormatValue(iIdx.ToString());
                if (iIdx == cell.selectedIndex) cell.Value = strNewValue;
                cell.items[iIdx] = strNewValue;
            }
        }

        /// <summary>
        /// Fills the grid from m_oBAC and the working copy. It is called on Load and again from
        /// UpdateDlgValue, so it clears and resets the grid itself first.
        /// </summary>
        private void CreateMyGrid()
        {
            List<string>        lstErsatztexte = null;
            string              strValue = "";
            CGridCell           cell   = null;
            CGridRow            row    = null;

            bool                bOnline = m_IFinfo.View.OnlineBetrieb();
            // Online columns need an object that sits on a CPU (id above zero) and whose type is
            // not 'S'. So every bOnline && bDevice branch below stays off for 'S' objects.
            bool                bDevice = (m_IFinfo.GetHelperInstance.GetIdCPU(m_IFinfo.View.IFDoc, m_oWorkingCopy.Object_Identifier) > 0) && (m_oWorkingCopy.MyTyp != 'S');
            uint                iFlags  = m_IFinfo.View.AssocByAdmin(m_oWorkingCopy.Object_Identifier);
            // Either of the two lowest admin flag bits makes the state texts read-only. Example:
            // flags 6 gives 6 & 3 = 2, so the object is virtual; flags 4 gives 0, so it is not.
            bool                bVirtual = ((iFlags & 3u) != 0);

            // Layout is suspended while the rows are added and resumed at the end without forcing
            // an immediate layout.
            SuspendLayout();

            MsGridUtils.SetDefault(cmsGrid);

            MsGridUtils.Clear(cmsGrid);
            MsGridUtils.Alternate(cmsGrid, false);

            cmsGrid.Text = LangUtils.Translate("m_ctrl_EA_Bezeichnung");

            MSGrid.CGridColumnHeader hdr = new MSGrid.CGridColumnHeader();
            hdr.text = LangUtils.Translate("GrafPro.TextKonfWert");
            hdr.width = 230;
            cmsGrid.columnHeaders.Add(hdr);

            // The online and online-status columns are added only when live values can be read.
            // Column indices 1 and 2, used at the end, exist only in that case.
            if (bOnline && bDevice)
            {
                hdr = new MSGrid.CGridColumnHeader();
                hdr.text = LangUtils.Translate("GrafPro.TextOnline");
                hdr.width = 130;
                cmsGrid.columnHeaders.Add(hdr);

                hdr = new MSGrid.CGridColumnHeader();
                hdr.text = LangUtils.Translate("GrafPro.TextStatusOnline");
                hdr.width = 100;
                cmsGrid.columnHeaders.Add(hdr);
            }
            cmsGrid.rows.Clear();

            // The state handle is built once. Its values list feeds the initial value, present
            // value and alarm value combos, so those offer the same two texts as the state rows.
            Bibliothek.ManageEST.HandleOfStates myMngEST = Bibliothek.ManageEST.CreateHandleFromStates(CreateListOfStates());

            lstErsatztexte = myMngEST.GetErsatztexteFromState(0);
            strValue = myMngEST.GetValueFromState(0);
            cell = AddCell(FrmEditDlg.CreateSortedCBProp(false, "GrafPro.BinVal_TextInactive", strValue, lstErsatztexte));
            // The return value is ignored. If the cast fails or the character set is missing, the
            // row still appears, just without the restriction.
            SetDefinitonsForCellEdit(cell as IXRIRIO.MSGrid.CGridComboBoxCell);
            SF.AddOnlineColumns(cell, bOnline && bDevice);
            // Virtual objects get read-only state texts even offline.
            if (cell != null && bVirtual) GridTextCell.SetReadOnly(cell, true);

            lstErsatztexte = myMngEST.GetErsatztexteFromState(1);
            strValue = myMngEST.GetValueFromState(1);
            cell = AddCell(FrmEditDlg.CreateSortedCBProp(false, "GrafPro.BinVal_TextActive", strValue, lstErsatztexte));
            SetDefinitonsForCellEdit(cell as IXRIRIO.MSGrid.CGridComboBoxCell);
            SF.AddOnlineColumns(cell, bOnline && bDevice);
            if (cell != null && bVirtual)  GridTextCell.SetReadOnly(cell, true);

            List<string> lstStates = myMngEST.GetAllValues();

            // 'S' objects store an initial value and alarm and archive settings in the properties;
            // other objects show their Present_Value instead.
            if (m_oWorkingCopy.MyTyp == 'S')
            {
                string          strValueAct;
                // Without a stored IniValue, the symbol-table default for 'INIB=0' is used. The
                // end-edit handler uses the same fallback, so its comparison matches what is shown
                // here.
                if (!m_oBAC.GetBACnetProp(out strValueAct, "IniValue")) strValueAct = SymbTabValue.GetDefaultValue("INIB=0");
                strValueAct = m_oBAC.FormatValue(strValueAct);

                cell = MsGridUtils.AddCell(cmsGrid, FrmEditDlg.CreateCBProp(true,
                                                                          "GrafPro.BinVal_InitialValue",
                                                                          strValueAct,
                                                                          lstStates));

                // Locked in online mode.
                MsGridUtils.MakeCellReadOnly(cell, bOnline);
            }
            else
            {
                // Present_Value is formatted through its string form, which gives the state text
                // that the combo shows.
                string strValueAct = m_oBAC.FormatValue(m_oWorkingCopy.Present_Value.ToString());
                cell = MsGridUtils.AddCell(cmsGrid, FrmEditDlg.CreateCBProp(true,
                                                                          "GrafPro.BinVal_TextPresentValue",  
                                                                          strValueAct,
                                                                          lstStates));
                // The online value and status cells sit in the extra columns of the present value
                // row. UpdateOnlineValue later finds them by their tags.
                if (cell != null && bOnline && bDevice)
                {
                    CGridCell cellOnline = GridTextCell.CreateAlphaNumTextCell(cmsGrid, cell,
                                                                              "GrafPro.BinVal_TextOnlineValue", 
                                                                              " *** ",
                                                                              "",
                                                                              64);
                    cellOnline.foreColor = Registry.Daten.ColorOnlineValue;
                    cellOnline.backColor = GridTextCell.ROW_COLOR_Background;
                    cellOnline.selectable = true;
                    CGridCell cellStatus = GridTextCell.CreateAlphaNumTextBox(cmsGrid, cell, "GrafPro.BinVal_TextOnlineStatus", "", "", 62, true);
                    cellStatus.foreColor = Registry.Daten.ColorOnlineValue;
                }
                // Registers the object for online reads. The readings arrive through
                // UpdateOnlineValue.
                if (bOnline && bDevice) m_IFDlg.AdviseDP(m_oWorkingCopy.Object_Identifier);
            }

            MsGridUtils.Leerzeile(cmsGrid, false);
            KeyValuePair<string, int> kP = m_oWorkingCopy.SecurityRole;
            // The current role is shown by its translated name. The end-edit handler maps a chosen
            // name back to a role by translating each role and comparing.
            cell = GridTextCell.CreateListBoxCellWithAlignment(cmsGrid, null, "GrafPro.SecurityUserRole", LangUtils.Translate(kP.Key), GrafProSecurityRoles.GetTextRoles, bOnline, System.Windows.Forms.HorizontalAlignment.Left);
            SF.AddOnlineColumns(cell, bOnline && bDevice);

            if (m_oWorkingCopy.MyTyp == 'S')
            {
                MsGridUtils.Leerzeile(cmsGrid, false);
                cell = GridTextCell.CreateCheckBox(cmsGrid, null, "GrafPro.TextLimitEnable",
                                                   GpConvert.ToBool(m_oBAC.GetBACnetProp("Alarm_Value_Enable")),
                                                   bOnline);
                SF.AddOnlineColumns(cell, bOnline && bDevice);

                string strValueAct = m_oBAC.GetBACnetProp("Alarm_Value");
                // An empty Alarm_Value counts as state 1, both here and in the end-edit handler.
                if (strValueAct.Length == 0) strValueAct = "1";
                strValueAct = m_oBAC.FormatValue(strValueAct);

                cell = MsGridUtils.AddCell(cmsGrid, FrmEditDlg.CreateCBProp(true,
                                                                          "GrafPro.BinVal_AlarmValue",  
                                                                          strValueAct,
                                                                          lstStates));

                MsGridUtils.MakeCellReadOnly(cell, bOnline);
                MsGridUtils.Leerzeile(cmsGrid, false);

                cell = GridTextCell.CreateCheckBox(cmsGrid, null, "GrafPro.Arch",
                                                GpConvert.ToBool(m_oBAC.GetBACnetProp("Arch")),
                                                bOnline);
                SF.AddOnlineColumns(cell, bOnline && bDevice);

                string strArchCycle = m_oBAC.GetBACnetProp("ArchTimeCycle");
                // An empty ArchTimeCycle shows the symbol-table default for 'ARCH=10'. The spinner
                // allows 1 to 999.
                int iArchCycle = (strArchCycle.Length > 0) ? GpConvert.ToInt(strArchCycle) : GpConvert.ToInt(SymbTabValue.GetDefaultValue("ARCH=10"));

                cell = GridTextCell.CreateNumericUpDownCell(cmsGrid, null, "GrafPro.ArchTime", iArchCycle, 1, 999, bOnline);
                SF.AddOnlineColumns(cell, bOnline && bDevice);
            }

            MsGridUtils.Leerzeile(cmsGrid, false);
            cell = GridTextCell.CreateCheckBox(cmsGrid, null, "GrafPro.ArchGLT",
                                            GpConvert.ToBool(m_oBAC.GetBACnetProp("ArchGLT")),
                                            bOnline);
            SF.AddOnlineColumns(cell, bOnline && bDevice);

            MsGridUtils.Leerzeile(cmsGrid, false);
            cell = GridTextCell.CreateCheckBox(cmsGrid, null, "GrafPro.TextExport",
                                                GpConvert.ToBool(m_oBAC.GetBACnetProp("Export")),
                                                bOnline);
            SF.AddOnlineColumns(cell, bOnline && bDevice);

            bool? bIsModbusCPU = m_IFinfo.GetHelperInstance.IsModbusSlaveCPU(m_IFinfo.View.IFDoc, m_oWorkingCopy.Object_Identifier);
            // A null answer is treated as not being a Modbus slave CPU.
            bool bIsModbus     = (bIsModbusCPU.HasValue && bIsModbusCPU.HasValue) ? bIsModbusCPU.Value : false;
            bool bHasModbusObj = GpConvert.ToBool(m_oBAC.GetBACnetProp("ModbusSlave"));

            // The Modbus rows appear only when the CPU is a Modbus slave and the object has
            // ModbusSlave set. UpdateDlgValue rebuilds the grid when that object flag changes.
            if (bIsModbus && bHasModbusObj)
            {
                MsGridUtils.Leerzeile(cmsGrid, false);

                bool bPropChanged = false;
                // A missing ModbusErw is stored as "0", so the register allocation below reads a
                // defined setting.
                if (!m_oBAC.IsBACnetPropAvailable("ModbusErw"))
                {
                    m_oBAC.SetBACnetProp("0", "ModbusErw");
                    bPropChanged = true;
                }

                bool bExtended    = GpConvert.ToBool(m_oBAC.GetBACnetProp("ModbusErw"));
                bool bIsCoil      = m_oWorkingCopy.MyTyp == 'S';

                uint   iIdCPU     = m_IFinfo.GetHelperInstance.GetIdCPU(m_IFinfo.View.IFDoc, m_oWorkingCopy.Object_Identifier);
                uint   iIdObj     = m_oWorkingCopy.Object_Identifier;
                string strPropObj = m_oWorkingCopy.Properties;

                string strRegister  = "";
                int    iRegister    = 0;
                if (m_oBAC.GetBACnetProp(out strRegister, "ModbusReg")) iRegister = GpConvert.ToInt(strRegister);
                bool   bValidOldReg = false;
                // A stored register is kept only if it is above zero and IsValid accepts it for
                // this CPU, object and property string.
                if (iRegister > 0) bValidOldReg = m_IFHwInfo.IsValid(iIdCPU, iIdObj, iRegister, strPropObj);

                // Otherwise the next free coil is taken, in the range chosen by the extended flag,
                // and stored. Example: with no ModbusReg stored, iRegister stays 0, so a new coil
                // number is fetched and written.
                if (iRegister <= 0 || !bValidOldReg)
                {
                    iRegister   = m_IFHwInfo.GetNextFreeCoil(iIdCPU, iIdObj, bExtended);
                    strRegister = iRegister.ToString();
                    m_oBAC.SetBACnetProp(strRegister, "ModbusReg");
                    bPropChanged = true;
                }

                // Changes made while building the grid are written back to the working copy at
                // once and Apply is enabled. So just opening the form can create a pending change.
                if (bPropChanged)
                {
                    m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                    m_IFDlg.ApplyButton(true);
                }

                int iMin = 0;
                int iMax = 0;
                // The range is read from the property string just rebuilt, so it reflects any
                // ModbusErw or register set above.
                m_IFHwInfo.GetMinMaxReg(iIdObj, m_oWorkingCopy.Properties, out iMin, out iMax);

                // Reads back the register actually stored, whether it was kept or newly allocated.
                iRegister = GpConvert.ToInt(m_oBAC.GetBACnetProp("ModbusReg"));
                cell = GridTextCell.CreateNumericUpDownCell(cmsGrid, null, "GrafPro.ModbusReg", iRegister, 1, iMax, bOnline);
                SF.AddOnlineColumns(cell, bOnline && bDevice);

                SaValidCharSet charSet = Registry.Daten.GetValidCharset("ZS_NAME_PROJ");
                string strKategorie = m_oBAC.GetBACnetProp("ModbusSlaveKat");
                // The category text accepts the characters of 'ZS_NAME_PROJ', up to 12 of them.
                cell = GridTextCell.CreateAlphaNumTextBox(cmsGrid, null, "GrafPro.ModbusSlaveKat", strKategorie, charSet.Value, 12, bOnline);
                SF.AddOnlineColumns(cell, bOnline && bDevice);
            }

            // Fixed widths are set after the optimisation, so the first column ends up 180 pixels
            // wide. The two online columns get 150 and 100 when they exist.
            cmsGrid.optimizeColumnWidths();
            cmsGrid.columnHeaders[0].width = 180;
            if (bOnline && bDevice)
            {
                cmsGrid.columnHeaders[1].width = 150;
                cmsGrid.columnHeaders[2].width = 100;
            }
            // A filler column is added and stretched over the remaining width.
            cmsGrid.addDummyColumn(cmsGrid.BackColor);
            cmsGrid.extendLastColumn();

            ResumeLayout(false);
        }

        private void FrmBinaryValue_Load(object sender, EventArgs e)
        {
            // The grid is built at Load rather than in the constructor, once InitializeComponent
            // has created it.
            CreateMyGrid();
        }

        private void FrmBinaryValue_FormClosed(object sender, FormClosedEventArgs e)
        {
            RemoveRowIcon();
        }

        /// <summary>
        /// Every new edit control starts with the Return flag cleared. If the cell's tag is an
        /// SaTextBoxFormat, it sets up the control's input format. The KeyDown handler is attached
        /// to each new control.
        /// </summary>
        private void cmsGrid_editControlCreated(object sender, MSGrid.CMSGrid.CControlCreatedEventArgs args)
        {
            m_bReturnPressed = false;

            CGridCell cell = sender as IXRIRIO.MSGrid.CGridCell;
            if (cell != null && cell.tag != null && cell.tag is SaTextBoxFormat) ((SaTextBoxFormat)cell.tag).InitTextBox(args.control);
            args.control.KeyDown += new KeyEventHandler(myEditCtrlKeyDown);
        }

        private void myEditCtrlKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return) m_bReturnPressed = true;
        }

        /// <summary>
        /// Handles a right click in online mode with no row selected: the menu item text is cleared
        /// for the focused cell and set only for the present value cell. Offline, or with a row
        /// selected, the text is left as it was.
        /// </summary>
        private void cmsGrid_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (sender != null && e != null && sender is CMSGrid && e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                bool bOnline = m_IFinfo.View.OnlineBetrieb();

                if (bOnline)
                {
                    if (cmsGrid.selectedRow == null)
                    {
                        CGridCell cell = MsGridUtils.FindFocusedCell(cmsGrid);
                        if (cell != null && cell.tag != null)
                        {
                            string strCell = cell.tag.ToString();
                            toolStripMenuItem.Text = "";

                            if (strCell == "GrafPro.BinVal_TextPresentValue")
                            {
                                toolStripMenuItem.Text = "Onlinewert des Parameter übernehmen";
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Applies one finished edit, chosen by the cell's tag string. For a property, the current
        /// cell value is compared with the stored one; on a difference it is stored in m_oBAC,
        /// m_oWorkingCopy.Properties is rebuilt, the host is refreshed and Apply is enabled.
        /// e.Cancel rejects the edit when the edit was already cancelled, the tag is null or
        /// unknown, a combo value is unchanged, a combo cast fails, or any exception is thrown.
        /// </summary>
        private void cmsGrid_endCellEdit(object sender, CancelEventArgs e)
        {
            if (e.Cancel) return;

            try
            {
                CGridCell cell = sender as CGridCell;
                if (cell != null && cell.tag != null)
                {
                    string strCell = cell.tag.ToString();

                    Dictionary<int, string> tab = new Dictionary<int, string>()
                    {
                        {0, m_oBAC.GetBACnetProp("txt0")}, 
                        {1, m_oBAC.GetBACnetProp("txt1")}
                    };
                    Bibliothek.ManageEST.HandleOfStates myMngEST = Bibliothek.ManageEST.CreateHandleFromStates(tab);

                    // State texts are stored as IDs in a replacement-text list (list 0 here), not
                    // as plain text. The stored ID is translated and compared with the typed text.
                    // If they differ, the text is added to the list to get its ID, and the cell
                    // shows the translated form when it differs from the ID. The ID is then stored
                    // in txt0, and the combos that list the states are refreshed for index 0.
                    if (strCell == "GrafPro.BinVal_TextInactive")
                    {
                        Bibliothek.Ersatztexte ersatztexte = Globals.Ersatztexte_0 as Bibliothek.Ersatztexte;

                        string strValue = MsGridUtils.UpdateValue(cell);
                        IErsatztexteTranslator trans  = Globals.Ersatztexte(0) as IErsatztexteTranslator;
                        string strText1 = m_oBAC.GetBACnetProp("txt0");
                        // The translator interface is preferred; TranslateItem of the list itself
                        // is used only when no translator is available.
                        string strText2 = (trans != null) ? trans.GetTextFrom(strText1) : ersatztexte.TranslateItem(strText1);

                        if (strText2 != strValue)
                        {
                            string strID = ersatztexte.AddTranslatedValue(strValue);
                            strValue = (trans != null) ? trans.GetTextFrom(strID) : ersatztexte.TranslateItem(strID);
                            if (strID != strValue) Bibliothek.FuncErsatztexte.UpdateStringListComboBox(strID, strValue, cell);
                            
                            m_oBAC.SetBACnetProp(strID, "txt0");
                            m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                            // 'S' objects list the states in the initial and alarm value combos,
                            // other objects in the present value combo, matching the rows that
                            // CreateMyGrid built.
                            if (m_oWorkingCopy.MyTyp == 'S')
                            {
                                UpdateStringListComboBox(0, "GrafPro.BinVal_InitialValue");
                                UpdateStringListComboBox(0, "GrafPro.BinVal_AlarmValue");
                            }
                            else UpdateStringListComboBox(0, "GrafPro.BinVal_TextPresentValue");

                            m_IFDlg.UpdateBACnetEditFrm();
                            m_IFDlg.ApplyButton(true);
                        }
                    }
                    else if (strCell == "GrafPro.BinVal_TextActive")
                    {
                        // Same steps as the inactive text, but with list 1, txt1 and state index
                        // 1.
                        Bibliothek.Ersatztexte ersatztexte = Globals.Ersatztexte_1 as Bibliothek.Ersatztexte;

                        string strValue = MsGridUtils.UpdateValue(cell);
                        IErsatztexteTranslator trans  = Globals.Ersatztexte(1) as IErsatztexteTranslator;
                        string strText1 = m_oBAC.GetBACnetProp("txt1");
                        string strText2 = (trans != null) ? trans.GetTextFrom(strText1) : ersatztexte.TranslateItem(strText1);

                        if (strText2 != strValue)
                        {
                            string strID = ersatztexte.AddTranslatedValue(strValue);
                            strValue = (trans != null) ? trans.GetTextFrom(strID) : ersatztexte.TranslateItem(strID);
                            if (strID != strValue) Bibliothek.FuncErsatztexte.UpdateStringListComboBox(strID, strValue, cell);

                            m_oBAC.SetBACnetProp(strID, "txt1");
                            m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                            if (m_oWorkingCopy.MyTyp == 'S')
                            {
                                UpdateStringListComboBox(1, "GrafPro.BinVal_InitialValue");
                                UpdateStringListComboBox(1, "GrafPro.BinVal_AlarmValue");
                            }
                            else UpdateStringListComboBox(1, "GrafPro.BinVal_TextPresentValue");

                            m_IFDlg.UpdateBACnetEditFrm();
                            m_IFDlg.ApplyButton(true);
                        }
                    }
                    else if (strCell == "GrafPro.BinVal_TextPresentValue")
                    {
                        // The selected index, 0 or 1, becomes the new Present_Value and is stamped
                        // with TimeUtils' timestamp for the current time. In online mode the row
                        // gets an edit icon and key 0u goes into the difference table, so the
                        // values count as different until UpdateOnlineValue finds them equal.
                        IXRIRIO.MSGrid.CGridComboBoxCell cellCB = cell as IXRIRIO.MSGrid.CGridComboBoxCell;
                        if (cellCB != null)
                        {
                            int iNewValue = cellCB.selectedIndex;
                            int iOldValue = (int)m_oWorkingCopy.Present_Value;
                            if (iNewValue != iOldValue)
                            {
                                m_oWorkingCopy.Present_Value = iNewValue;
                                m_oWorkingCopy.Present_Value_Changed = TimeUtils.GetUnixTimeStamp(DateTime.Now).ToString();
                                if (m_IFinfo.View.OnlineBetrieb())
                                {
                                    cell.parentRow.icon = ImageLib.GProIcon("16_EditElement");
                                    if (!m_tabDetectDiff.ContainsKey(0u)) m_tabDetectDiff.Add(0u, null);
                                }
                                m_IFDlg.ApplyButton(true);
                            }
                            else e.Cancel = true;
                        }
                        else e.Cancel = true;
                    }
                    else if (strCell == "GrafPro.BinVal_InitialValue")
                    {
                        IXRIRIO.MSGrid.CGridComboBoxCell cellCB = cell as IXRIRIO.MSGrid.CGridComboBoxCell;
                        if (cellCB != null)
                        {
                            string strValue = null;

                            // The value is stored as the selected index in text form, e.g.
                            // choosing the second entry stores "1".
                            if (!m_oBAC.GetBACnetProp(out strValue, "IniValue")) strValue = SymbTabValue.GetDefaultValue("INIB=0");
                            int iNewValue = cellCB.selectedIndex;
                            int iOldValue = GpConvert.ToInt(strValue);
                            if (iNewValue != iOldValue)
                            {
                                m_oBAC.SetBACnetProp(iNewValue.ToString(), "IniValue");
                                m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                                m_IFDlg.UpdateBACnetEditFrm();
                                m_IFDlg.ApplyButton(true);
                            }
                            else e.Cancel = true;
                        }
                        else e.Cancel = true;
                    }
                    else if (strCell == "GrafPro.BinVal_AlarmValue")
                    {
                        IXRIRIO.MSGrid.CGridComboBoxCell cellCB = cell as IXRIRIO.MSGrid.CGridComboBoxCell;
                        if (cellCB != null)
                        {
                            string strValue = m_oBAC.GetBACnetProp("Alarm_Value");
                            if (strValue.Length == 0) strValue = "1";

                            int iNewValue = cellCB.selectedIndex;
                            int iOldValue = GpConvert.ToInt(strValue);
                            if (iNewValue != iOldValue)
                            {
                                m_oBAC.SetBACnetProp(iNewValue.ToString(), "Alarm_Value");
                                m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                                m_IFDlg.UpdateBACnetEditFrm();
                                m_IFDlg.ApplyButton(true);
                            }
                            else e.Cancel = true;
                        }
                        else e.Cancel = true;
                    }
                    else if (strCell == "GrafPro.TextLimitEnable")
                    {
                        // Check box rows store "1" or "0" and write back only on a difference. An
                        // unchanged check box is accepted without cancelling.
                        bool bNewValue = ((CGridCheckBoxCell)cell).Value;
                        bool bOldValue = GpConvert.ToBool(m_oBAC.GetBACnetProp("Alarm_Value_Enable"));
                        if (bOldValue != bNewValue)
                        {
                            ((CGridCheckBoxCell)cell).Value = bNewValue;
                            m_oBAC.SetBACnetProp((bNewValue) ? "1" : "0", "Alarm_Value_Enable");
                            m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                            m_IFDlg.UpdateBACnetEditFrm();
                            m_IFDlg.ApplyButton(true);
                        }
                    }
                    else if (strCell == "GrafPro.TextExport")
                    {
                        bool bNewValue = ((CGridCheckBoxCell)cell).Value;
                        bool bOldValue = GpConvert.ToBool(m_oBAC.GetBACnetProp("Export"));
                        if (bOldValue != bNewValue)
                        {
                            ((CGridCheckBoxCell)cell).Value = bNewValue;
                            m_oBAC.SetBACnetProp((bNewValue) ? "1" : "0", "Export");
                            m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                            m_IFDlg.UpdateBACnetEditFrm();
                            m_IFDlg.ApplyButton(true);
                        }
                    }
                    else if (strCell == "GrafPro.Arch")
                    {
                        bool bNewValue = ((CGridCheckBoxCell)cell).Value;
                        bool bOldValue = GpConvert.ToBool(m_oBAC.GetBACnetProp("Arch"));
                        if (bOldValue != bNewValue)
                        {
                            ((CGridCheckBoxCell)cell).Value = bNewValue;
                            m_oBAC.SetBACnetProp((bNewValue) ? "1" : "0", "Arch");

                            // Turning archiving on fills in the default cycle when none is stored.
                            // Turning it off leaves the stored cycle as it is.
                            if (bNewValue)
                            {
                                if (m_oBAC.GetBACnetProp("ArchTimeCycle").Trim().Length == 0)
                                {
                                    int iArchTimeCycle = GpConvert.ToInt(SymbTabValue.GetDefaultValue("ARCH=10"));
                                    m_oBAC.SetBACnetProp(iArchTimeCycle.ToString(), "ArchTimeCycle");
                                }
                            }

                            m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                            m_IFDlg.UpdateBACnetEditFrm();
                            m_IFDlg.ApplyButton(true);
                        }
                    }
                    else if (strCell == "GrafPro.ArchTime")
                    {
                        // The spinner's decimal value is converted to int before it is compared
                        // with the stored cycle.
                        int iNewValue = System.Convert.ToInt32(((CGridNumericUpDownCell)cell).Value);
                        int iOldValue = GpConvert.ToInt(m_oBAC.GetBACnetProp("ArchTimeCycle"));
                        if (iOldValue != iNewValue)
                        {
                            ((CGridNumericUpDownCell)cell).Value = iNewValue;
                            m_oBAC.SetBACnetProp(iNewValue.ToString(), "ArchTimeCycle");
                            m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                            m_IFDlg.UpdateBACnetEditFrm();
                            m_IFDlg.ApplyButton(true);
                        }
                    }
                    else if (strCell == "GrafPro.ArchGLT")
                    {
                        bool bNewValue = ((CGridCheckBoxCell)cell).Value;
                        bool bOldValue = GpConvert.ToBool(m_oBAC.GetBACnetProp("ArchGLT"));
                        if (bOldValue != bNewValue)
                        {
                            ((CGridCheckBoxCell)cell).Value = bNewValue;
                            m_oBAC.SetBACnetProp((bNewValue) ? "1" : "0", "ArchGLT");
                            m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                            m_IFDlg.UpdateBACnetEditFrm();
                            m_IFDlg.ApplyButton(true);
                        }
                    }
                    else if (strCell == "GrafPro.ModbusReg")
                    {
                        decimal iNewValue   = ((CGridNumericUpDownCell)cell).Value;
                        uint    iIdCPU      = m_IFinfo.GetHelperInstance.GetIdCPU(m_IFinfo.View.IFDoc, m_oWorkingCopy.Object_Identifier);
                        uint    iIdObj      = m_oWorkingCopy.Object_Identifier;
                        string  strPropsObj = m_oWorkingCopy.Properties;
                        // The register must pass IsValid against the current property string
                        // before anything is stored. An invalid number colours the cell red,
                        // disables OK and Apply, and returns without cancelling, so the cell keeps
                        // the number while ModbusReg keeps the old one. A valid number restores
                        // the background and enables OK again.
                        if (m_IFHwInfo.IsValid(iIdCPU, iIdObj, (int)iNewValue, strPropsObj))
                        {
                            m_IFDlg.OKButton(true);
                            cell.backColor = GridTextCell.ROW_COLOR_Background;
                        }
                        else
                        {
                            cell.backColor = Color.Red;
                            m_IFDlg.OKButton(false);
                            m_IFDlg.ApplyButton(false);
                            return;
                        }
                        int iOldValue = GpConvert.ToInt(m_oBAC.GetBACnetProp("ModbusReg"));
                        // Compares the int from the properties with the spinner's decimal. For
                        // example, a stored "12" and a spinner value of 12 count as unchanged.
                        if (iOldValue != iNewValue)
                        {
                            m_oBAC.SetBACnetProp(iNewValue.ToString(), "ModbusReg");
                            m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                            m_IFDlg.OKButton(true);
                            m_IFDlg.ApplyButton(true);
                        }
                    }
                    else if (strCell == "GrafPro.ModbusSkal")
                    {
                        decimal iNewValue = ((CGridNumericUpDownCell)cell).Value;
                        // Compares the stored unsigned value with the spinner's decimal.
                        uint iOldValue = GpConvert.ToUInt(m_oBAC.GetBACnetProp("ModbusSkal"));
                        if (iOldValue != iNewValue)
                        {
                            m_oBAC.SetBACnetProp(iNewValue.ToString(), "ModbusSkal");
                            m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                            m_IFDlg.ApplyButton(true);
                        }
                    }
                    else if (strCell == "GrafPro.ModbusErw")
                    {
                        bool bNewValue = ((CGridCheckBoxCell)cell).Value;
                        bool bOldValue = GpConvert.ToBool(m_oBAC.GetBACnetProp("ModbusErw"));
                        if (bOldValue != bNewValue)
                        {
                            m_oBAC.SetBACnetProp((bNewValue) ? "1" : "0", "ModbusErw");
                            m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                            m_IFDlg.ApplyButton(true);
                        }
                    }
                    else if (strCell == "GrafPro.ModbusSlaveKat")
                    {
                        string strNewValue = ((CGridTextBoxCell)cell).Value;
                        string strOldValue = m_oBAC.GetBACnetProp("ModbusSlaveKat");
                        if (strOldValue != strNewValue)
                        {
                            m_oBAC.SetBACnetProp(strNewValue, "ModbusSlaveKat");
                            m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                            m_IFDlg.ApplyButton(true);
                        }
                    }
                    else if (strCell == "GrafPro.SecurityUserRole")
                    {
                        // Roles are compared by translated name: the chosen text is matched
                        // against the translation of each known role, and the first match becomes
                        // the new SecurityRole. Unlike the other rows, the property string is not
                        // rebuilt here. A text that matches no role cancels the edit.
                        string strOldValue = LangUtils.Translate(m_oWorkingCopy.SecurityRole.Key);
                        string strNewValue = ((CGridComboBoxCell)cell).Value;

                        if (strOldValue != strNewValue)
                        {
                            bool boFound = false;
                            foreach (KeyValuePair<string, int> kP in GrafProSecurityRoles.GetRoles)
                            {
                                if (LangUtils.Translate(kP.Key) == strNewValue)
                                {
                                    m_oWorkingCopy.SecurityRole = kP;
                                    m_IFDlg.ApplyButton(true);
                                    boFound = true;
                                    break;
                                }
                            }
                            if (!boFound)
                                e.Cancel = true;
                        }
                    }
                    else e.Cancel = true;
                }
                else e.Cancel = true;
            }
            catch (Exception)
            {
                // Any exception, such as a cell whose type does not match the cast for its tag,
                // rejects the edit.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Called with the online reading for this form. Only objects of type 'P' are handled, and
        /// an argument that is not an AccessHandleDpManager is ignored. The plan ID is converted to
        /// a logical address, the advised data point is read, and its value and status are
        /// extracted. If the formatted live value differs from the present value combo, the cell
        /// turns yellow and key 0u is added to the difference table; if they match, the background
        /// is restored and the key removed.
        /// </summary>
        public void UpdateOnlineValue(object accessManager)
        {
            IXRIRIO.GrafPro.Socket.AccessHandleDpManager manager = accessManager as IXRIRIO.GrafPro.Socket.AccessHandleDpManager;

            if (m_oWorkingCopy.MyTyp == 'P')
            {
                if (manager != null)
                {
                    uint iLogAdr;
                    if (manager.ConvertPlanIDtoLogAdr(out iLogAdr, m_IFinfo.GetHelperInstance.GetPlanId(m_IFinfo.View.IFDoc, m_oWorkingCopy.Object_Identifier)))
                    {
                        IXRIRIO.GrafPro.Socket.ResultAvisedDP result = manager.ReadAdvisedDP(m_oWorkingCopy.Object_Identifier, iLogAdr);
                        if (result != null)
                        {
                            CpsDpkt myDP = new CpsDpkt(result.PropDP);

                            IXRIRIO.MSGrid.CGridComboBoxCell cellPresentValue = MsGridUtils.FindCellByTag(cmsGrid, "GrafPro.BinVal_TextPresentValue") as IXRIRIO.MSGrid.CGridComboBoxCell;
                            IXRIRIO.MSGrid.CGridTextCell cellPresentOnline = MsGridUtils.FindCellByTag(cmsGrid, "GrafPro.BinVal_TextOnlineValue") as IXRIRIO.MSGrid.CGridTextCell;
                            IXRIRIO.MSGrid.CGridTextBoxCell cellStatus = MsGridUtils.FindCellByTag(cmsGrid, "GrafPro.BinVal_TextOnlineStatus") as IXRIRIO.MSGrid.CGridTextBoxCell;


                            long lStatus = 0;
                            string strText = null, strStatus = null;
                            // If extraction fails, strText is used as returned, without
                            // formatting.
                            if (myDP.ExtValue(ref lStatus, ref strText, ref strStatus))
                            {
                                strText = m_oBAC.FormatValue(strText);
                            }

                            if (cellPresentValue.Value != strText)
                            {
                                cellPresentValue.backColor = Color.Yellow;
                                if (!m_tabDetectDiff.ContainsKey(0u)) m_tabDetectDiff.Add(0u, null);
                            }
                            else
                            {
                                cellPresentValue.backColor = GridTextCell.ROW_COLOR_Background;
                                if (m_tabDetectDiff.ContainsKey(0u)) m_tabDetectDiff.Remove(0u);
                            }
                            // The online value and status cells exist only in grids built with
                            // online columns, hence the null checks.
                            if (cellPresentOnline != null) cellPresentOnline.Value = strText;
                            if (cellStatus != null) cellStatus.Value = strStatus;
                        }
                    }
                }

            }            
        }

        /// <summary>
        /// Clears the edit icons once the changes have been applied.
        /// </summary>
        public void DoPostApplyButtonClick()
        {
            RemoveRowIcon();
        }

        /// <summary>
        /// Does nothing for this form.
        /// </summary>
        public void DoSelect(string strSelector)
        {
        }

        /// <summary>
        /// Re-reads the working copy after its properties may have changed outside this form. The
        /// ModbusSlave flag is read from the old m_oBAC before it is replaced, then from the new
        /// one. Only the Export check box is refreshed in place. If the ModbusSlave flag changed,
        /// the whole grid is rebuilt, so the Modbus rows appear or disappear.
        /// </summary>
        public void UpdateDlgValue()
        {
            if (cmsGrid != null)
            {
                bool bHasModbusObj = GpConvert.ToBool(m_oBAC.GetBACnetProp("ModbusSlave"));

                m_oBAC = new Ixririo_BACnetXmlAtt(m_oWorkingCopy.Properties);

                foreach (CGridRow row in cmsGrid.rows)
                {
                    foreach (CGridCell cell in row.cells)
                    {
                        if (cell != null && cell.tag != null && cell.tag is string)
                        {
                            switch ((string)cell.tag)
                            {
                                case "GrafPro.TextExport":
                                    if (cell is CGridCheckBoxCell) ((CGridCheckBoxCell)cell).Value = m_oBAC.Export;
                                    break;
                            }
                        }
                    }
                }

                bool bModbusObj = GpConvert.ToBool(m_oBAC.GetBACnetProp("ModbusSlave"));
                if (bHasModbusObj != bModbusObj)
                {
                    cmsGrid.rows.Clear();
                    CreateMyGrid();
                }
            }
        }

        /// <summary>
        /// Returns a copy taken under a lock on the table, so the caller can enumerate it while
        /// this form keeps adding and removing key 0u.
        /// </summary>
        public Hashtable DetectDiffDBtoOnline()
        {
            lock (m_tabDetectDiff)
            {
               return new Hashtable(m_tabDetectDiff);
            }
        }
    }
}
