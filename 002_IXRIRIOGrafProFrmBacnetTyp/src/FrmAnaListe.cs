using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using IXRIRIO.MSGrid;
using SaPluginInterface;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.Socket;
using IXRIRIO.GrafPro.Datentypen;
using IXRIRIO.GrafPro.Datenpunkte;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.Format;

namespace IXRIRIO.GrafPro.FrmBacnetTyp
{
    /// <summary>
    /// Implements ISheetEditDP so the hosting dialog can push online values, ask for a refresh
    /// after the properties changed elsewhere, clear edit markers after apply and collect the items
    /// that differ from the controller.
    /// </summary>
    public class FrmAnaListe : System.Windows.Forms.Form, ISheetEditDP
    {
        /// <summary>
        /// Object being edited; each accepted change is written straight into it, either into its
        /// list items or into its Properties string.
        /// </summary>
        private IBACnet_Object m_oWorkingCopy = null;
        private IGoObjectInfo m_IFinfo = null;
        private IDlgEditDP m_IFDlg = null;
        /// <summary>
        /// Parsed copy of the working copy's property string; a SetBACnetProp on it reaches the
        /// working copy only after Properties is reassigned from BuildPropertyString.
        /// </summary>
        private Ixririo_BACnetXmlAtt m_oBAC = null;
        private string m_strAnaFormat;
        /// <summary>
        /// Set by myEditCtrlKeyDown when Return is pressed in the current editor and reset whenever
        /// a new editor control is created.
        /// </summary>
        private bool m_bReturnPressed = false;
        /// <summary>
        /// Keys are boxed uint item indices (1-based), values are null; every add and remove in
        /// this class uses uint keys, so lookups must also use uint to match.
        /// </summary>
        private Hashtable m_tabDetectDiff = null;
        /// <summary>
        /// Hardware lookup used to check a Modbus register range and to pick the next free holding
        /// register.
        /// </summary>
        private IXRIRIO.E33_Utils.GrafPro.IHwInfo m_IFHwInfo = null;

        /// <summary>
        /// Stores the collaborators, parses the working copy's property string into m_oBAC and
        /// creates the designer controls; the grid rows are built later, when the form's Load event
        /// runs CreateMyGrid.
        /// </summary>
        public FrmAnaListe(IXRIRIO.GrafPro.BACnet.IBACnet_Object oWorkingCopy, SaPluginInterface.IDlgEditDP IFDlg, SaPluginInterface.IGoObjectInfo IFinfo)
        {
            m_oWorkingCopy = oWorkingCopy;
            m_IFDlg = IFDlg;
            m_IFinfo = IFinfo;
            m_oBAC = new Ixririo_BACnetXmlAtt(oWorkingCopy.Properties);
            m_tabDetectDiff = new System.Collections.Hashtable();
            m_IFHwInfo = new IXRIRIO.GrafPro.HwUtils.HwInfo();
            InitializeComponent();
        }
        private System.ComponentModel.IContainer components;
        private CMSGrid cmsGrid;
        /// <summary>
        /// Context menu whose single item gets its text in cmsGrid_MouseUp.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem;

        /// <summary>
        /// Clears the edit icon of every row; the icon is set on rows edited while online, and this
        /// runs on form close and after the dialog's apply.
        /// </summary>
        protected void RemoveRowIcon()
        {
            foreach (CGridRow oRow in cmsGrid.rows)
            {
                if (oRow.icon != null)
                {
                    Icon oIcon = oRow.icon;
                    oRow.icon = null;
                }
            }
        }

        /// <summary>
        /// Writes a value into the configured-value column of an item, e.g. index 4 targets tag
        /// "$&amp;§1_004"; endCellEdit calls it with formatting off when a new limit clamps an
        /// item.
        /// </summary>
        public void UpdatePresentValue(uint uiIdx, string strValue, bool bDoFormatValue)
        {
            this.UpdateMyValue(uiIdx, strValue, bDoFormatValue, "$&§1_" + uiIdx.ToString("D3"));
        }

        /// <summary>
        /// Reads the online data point through ExtValue, which fills the value text and the status
        /// text; its return value decides whether the value is number-formatted, while the status
        /// text is written unformatted.
        /// </summary>
        private void UpdateOnlineValue(uint uiIdx, CpsDpkt dp)
        {
            long lValue = 0;
            string strValue = null;
            string pchValueEh = null;
            bool bFormat = dp.ExtValue(ref lValue, ref strValue, ref pchValueEh);
            this.UpdateMyValue(uiIdx, strValue, bFormat, "$&§2_" + uiIdx.ToString("D3"));
            this.UpdateMyValue(uiIdx, pchValueEh, false, "$&§3_" + uiIdx.ToString("D3"));
        }

        /// <summary>
        /// Finds the cell carrying strTag and sets its text; when no such cell exists nothing
        /// happens. A value starting with " *** " (the placeholder of fresh online cells) is
        /// written as it is, with no conversion.
        /// </summary>
        private void UpdateMyValue(uint uiIdx, string strValue, bool bDoFormatValue, string strTag)
        {
            CGridCell oCell = MsGridUtils.FindCellByTag(this.cmsGrid, strTag);
            if (oCell != null)
            {
                if (!strValue.StartsWith(" *** "))
                {
                    // Only online-value cells are converted, and the conversion depends on the
                    // kind of the configured cell of the same item.
                    if (strTag.StartsWith("$&§2_"))
                    {
                        CGridCell oComboCell = MsGridUtils.FindCellByTag(this.cmsGrid, "$&§1_" + uiIdx.ToString("D3"));
                        if (oComboCell != null)
                        {
                            if (oComboCell is CGridComboBoxCell)
                            {
                                // The online number is rounded to the nearest index: "1.6" gives
                                // (int)2.1 = 2, shown as items[2] when the combo has at least
                                // three entries, otherwise as "B(2)".
                                int iIndex = (int)(GpConvert.ToDouble(strValue) + 0.5);
                                strValue = "B(" + iIndex.ToString() + ")";
                                if (iIndex >= 0 && iIndex < ((CGridComboBoxCell)oComboCell).items.Count)
                                    strValue = ((CGridComboBoxCell)oComboCell).items[iIndex];
                            }
                            else
                            {
                                // For analog items the value is formatted only when the caller
                                // asked for it and the online cell carries an analog format object
                                // as its tag.
                                if (bDoFormatValue && oCell.tag != null && oCell.tag is SaAnaTextBoxFormat)
                                    strValue = ((SaTextBoxFormat)(SaAnaTextBoxFormat)oCell.tag).BuildFormattedString(strValue);
                            }
                        }
                    }
                }

                // Text boxes and plain text cells take the value; cells of any other type are left
                // as they are.
                if (oCell is CGridTextBoxCell)
                    ((CGridTextBoxCell)oCell).Value = strValue;
                else
                    if (oCell is CGridTextCell)
                    ((CGridTextCell)oCell).Value = strValue;
            }
        }

        /// <summary>
        /// In online mode rows are created read-only through AddCell_RO, otherwise editable through
        /// AddCell.
        /// </summary>
        private CGridCell AddCell(SaProperty prop)
        {
            if (m_IFinfo.View.OnlineBetrieb())
                return MsGridUtils.AddCell_RO(cmsGrid, prop);
            else
                return MsGridUtils.AddCell(cmsGrid, prop);
        }

        /// <summary>
        /// Number of decimal places derived from the point's scroll step; when the point is not an
        /// IFormatDpkt or has no step, the default scroll step is used instead.
        /// </summary>
        protected int? NKSfromDp
        {
            get
            {
                KeyValuePair<string, double> oScrollSchritt = GrafProScrollSchritte.GetDefaultScrollSchritt;
                IXRIRIO.E33_Utils.GrafPro.IFormatDpkt oFormatDp = m_oWorkingCopy as IXRIRIO.E33_Utils.GrafPro.IFormatDpkt;
                if (oFormatDp != null && oFormatDp.ScrollSchritt != null)
                    oScrollSchritt = ((KeyValuePair<string, double>)oFormatDp.ScrollSchritt);
                return GrafProScrollSchritte.GetNKSfromScrollSchritt(oScrollSchritt);
            }
        }

        /// <summary>
        /// Rebuilds the whole grid from the working copy and m_oBAC: headers, limit rows, scroll
        /// step, unit, role, item count, one row per item, export and the Modbus rows; it is also
        /// called again after the item count or the scroll step changed, since both alter the rows
        /// or their number formats.
        /// </summary>
        private void CreateMyGrid()
        {
            CGridRow oRow = null;
            CGridCell oCell = null;

            // Online columns and the AdviseDP call require both an online view and an assigned
            // CPU; a point of type 'S' counts as unassigned even when a CPU ID is found.
            bool bOnline = m_IFinfo.View.OnlineBetrieb();
            bool bAssignedCpu = (m_IFinfo.GetHelperInstance.GetIdCPU(m_IFinfo.View.IFDoc, m_oWorkingCopy.Object_Identifier) > 0) && (m_oWorkingCopy.MyTyp!='S');
            uint iRoleBit = m_IFinfo.View.AssocByAdmin(m_oWorkingCopy.Object_Identifier);
            // If either of the two low bits of the role word is set, the limit, unit and
            // item-count cells are made read-only further down.
            bool bRoleWrite = (iRoleBit & 3) != 0;

            int? iNKS = NKSfromDp;

            // With a decimal count the format is "F" plus that count, e.g. 2 places give "F2";
            // without one the stored m_strAnaFormat is used.
            string pchAnaFormatLocal = (iNKS.HasValue && iNKS.HasValue) ? "F" + iNKS.Value : this.m_strAnaFormat;

            // The working copy is cast to CSaGPItemListenParameter here and in most handlers; its
            // WerteFeld holds the list items and the MinItem, MaxItem and NumItem counts.
            TabParaField oFields = ((CSaGPItemListenParameter)m_oWorkingCopy).WerteFeld;

            // Layout is suspended during the rebuild and resumed at the end of this method.
            this.SuspendLayout();

            MsGridUtils.SetDefault(this.cmsGrid);
            MsGridUtils.Clear(this.cmsGrid);
            MsGridUtils.Alternate(this.cmsGrid, false);

            // The first column always holds the configured values; the online and status columns
            // follow only in online mode with an assigned CPU.
            cmsGrid.columnHeaders.Clear();
            this.cmsGrid.Text = LangUtils.Translate("m_ctrl_EA_Bezeichnung");
            // Ergaenzen mit Header-Titeln fuer die Spalten
            CGridColumnHeader oColumnHeader = new CGridColumnHeader();
            oColumnHeader.text = LangUtils.Translate("GrafPro.TextKonfWert");
            oColumnHeader.width = 180;
            cmsGrid.columnHeaders.Add(oColumnHeader);

            if (bOnline && bAssignedCpu)
            {
                oColumnHeader = new CGridColumnHeader();
                oColumnHeader.text = LangUtils.Translate("GrafPro.TextOnline");
                oColumnHeader.width = 130;
                cmsGrid.columnHeaders.Add(oColumnHeader);

                oColumnHeader = new CGridColumnHeader();
                oColumnHeader.text = LangUtils.Translate("GrafPro.TextStatusOnline");
                oColumnHeader.width = 100;
                cmsGrid.columnHeaders.Add(oColumnHeader);
            }

            cmsGrid.rows.Clear();

            // Minimum present value row; it is read-only when MinItem equals MaxItem or when the
            // role bits are set.
            oCell = GridTextCell.CreateAnaTextBox(cmsGrid, null, "GrafPro.AnaVal_TextMinPresValue", m_oBAC.GetBACnetProp("Min_Pres_Value"),pchAnaFormatLocal, bOnline);
            SF.AddOnlineColumns(oCell, bOnline && bAssignedCpu);
            if ((oCell != null) && oFields.MinItem == oFields.MaxItem)
            {
                GridTextCell.SetReadOnly(oCell, true);
            }
            if ((oCell != null) & bRoleWrite)
            {
                GridTextCell.SetReadOnly(oCell, true);
            }

            oCell = GridTextCell.CreateAnaTextBox(cmsGrid, null, "GrafPro.AnaVal_TextMaxPresValue", m_oBAC.GetBACnetProp("Max_Pres_Value"), pchAnaFormatLocal, bOnline);
            SF.AddOnlineColumns(oCell, bOnline && bAssignedCpu);
            if ((oCell != null) & bRoleWrite)
            {
                GridTextCell.SetReadOnly(oCell, true);
            }
            if ((oCell != null) && oFields.MinItem == oFields.MaxItem)
            {
                GridTextCell.SetReadOnly(oCell, true);
            }

            // Per-item scroll steps keyed by 1-based item index; they override the number format
            // of single items and appear in the offline info text.
            Dictionary<int, object> tabScrollSchritte = ((CSaGPItemListenParameter)m_oWorkingCopy).GenerateScrollSchrittInfo();
            // The scroll step row is shown only when the item count can vary and the point has a
            // scroll step.
            if (oFields.MinItem != oFields.MaxItem)
            {
                IXRIRIO.E33_Utils.GrafPro.IFormatDpkt oFormatDp = m_oWorkingCopy as IXRIRIO.E33_Utils.GrafPro.IFormatDpkt;
                if (oFormatDp != null && oFormatDp.ScrollSchritt != null)
                {
                    KeyValuePair<string, double> oScrollSchritt = (KeyValuePair<string, double>)oFormatDp.ScrollSchritt;
                    oCell = GridTextCell.CreateListBoxCellWithAlignment(cmsGrid, null, "GrafPro.ScollSchritt", oScrollSchritt.Key, GrafProScrollSchritte.GetTextScrollSchritte, bOnline, HorizontalAlignment.Left);
                    SF.AddOnlineColumns(oCell, bOnline && bAssignedCpu);
                }
            }


            // The stored unit is translated for display by ChkAndTranslateDim; endCellEdit
            // compares the edited unit with the same translation to detect a change.
            SaDimensionListe oDimList = IXRIRIO.E33_Utils.GrafPro.Globals.DimensionList as SaDimensionListe;

            List<string> lstDim = oDimList.GetStringList(true);
            string pchDim = oDimList.ChkAndTranslateDim(m_oBAC.GetBACnetProp("Units"));
            oCell = AddCell(FrmEditDlg.CreateSortedCBProp(false, "GrafPro.AnaVal_TextUnits", pchDim, lstDim));
            // When the charset "ZS_DIMENSION" exists, the unit combo limits input length and
            // allowed characters accordingly.
            if (oCell != null && (oCell is CGridComboBoxCell))
            {
                SaZeichensatzListe oZSList = IXRIRIO.E33_Utils.GrafPro.Globals.Zeichensaetze as SaZeichensatzListe;
                SaZeichensatz oZS = oZSList["ZS_DIMENSION"];
                if (oZS != null)
                {
                    ((CGridComboBoxCell)oCell).maxLength = oZS.MaxLen;
                    ((CGridComboBoxCell)oCell).allowedChars = oZS.ToCharArr();
                }
            }
            SF.AddOnlineColumns(oCell, bOnline && bAssignedCpu);
            if ((oCell != null) && oFields.MinItem == oFields.MaxItem)
            {
                GridTextCell.SetReadOnly(oCell, true);
            }
            if ((oCell != null) & bRoleWrite)
            {
                GridTextCell.SetReadOnly(oCell, true);
            }

            MsGridUtils.Leerzeile(this.cmsGrid, false);

            // GenerateRoleInfo returns the role per item index and fills the default and active
            // role pairs; the role row shows the default role key, translated.
            Dictionary<int, KeyValuePair<string, int>> tabRoleTranslated;
            KeyValuePair<string, int> oRoleDefValue = new KeyValuePair<string, int>();
            KeyValuePair<string, int> oRoleActiveValue = new KeyValuePair<string, int>();
            tabRoleTranslated = ((IXRIRIO.GrafPro.Datentypen.CSaGPItemListenParameter)m_oWorkingCopy).GenerateRoleInfo(ref oRoleDefValue, ref oRoleActiveValue);

            oCell = GridTextCell.CreateListBoxCellWithAlignment(cmsGrid, null, "GrafPro.SecurityUserRole", LangUtils.Translate(oRoleDefValue.Key), GrafProSecurityRoles.GetTextRoles, bOnline, HorizontalAlignment.Left);

            SF.AddOnlineColumns(oCell, bOnline && bAssignedCpu);
            if ((oCell != null) && oFields.MinItem == oFields.MaxItem)
            {
                GridTextCell.SetReadOnly(oCell, true);
            }

            MsGridUtils.Leerzeile(this.cmsGrid, false);

            // Item-count choices run from 2 up to MaxItem, e.g. MaxItem 5 gives "2", "3", "4",
            // "5"; the current NumItem is preselected.
            List<string> lstItems = new List<string>();
            for (int i = 2; i <= oFields.MaxItem; i++)
                lstItems.Add(i.ToString());
            oCell = AddCell(FrmEditDlg.CreateCBProp(true, "GrafPro.ListenPara_NumItem", oFields.NumItem.ToString(), lstItems));
            SF.AddOnlineColumns(oCell, bOnline && bAssignedCpu);
            if ((oCell != null) && oFields.MinItem == oFields.MaxItem)
            {
                GridTextCell.SetReadOnly(oCell, true);
            }
            if ((oCell != null) & bRoleWrite)
            {
                GridTextCell.SetReadOnly(oCell, true);
            }

            // A point flagged ModbusSlave keeps its item count read-only, whatever the other
            // conditions.
            if (GpConvert.ToBool(m_oBAC.GetBACnetProp("ModbusSlave")))
                GridTextCell.SetReadOnly(oCell, true);

            // Item rows appear only for a writable list parameter, one per item from 1 to NumItem.
            if (m_oWorkingCopy.RW && m_oWorkingCopy is IXRIRIO.GrafPro.Datentypen.CSaGPItemListenParameter)
            {
                MsGridUtils.Leerzeile(cmsGrid, false);
                for (uint i = 1; i <= oFields.NumItem; i++)
                {
                    TabParaFieldItem oItem = oFields[i] as TabParaFieldItem;

                    string pchAnaFormatTemp;
                    // An item with its own scroll step gets its own format, e.g. a step with one
                    // decimal gives "F1"; other items use the point's format.
                    if (tabScrollSchritte.ContainsKey((int)i))
                    {
                        double dStep = ((KeyValuePair<string, double>)tabScrollSchritte[(int)i]).Value;
                        int iNKSStep = GrafProScrollSchritte.GetNKSfromScrollSchritt(dStep);
                        pchAnaFormatTemp = "F" + iNKSStep;
                    }
                    else
                    {
                        pchAnaFormatTemp = pchAnaFormatLocal;
                    }

                    Ixririo_BACnetXmlAtt oBACitem = null;
                    // Items with non-blank Eigenschaften are parsed to choose the cell kind by
                    // BACnet type; items with no properties, or of another type, fall back to a
                    // plain analog text box below.
                    if (oItem.Eigenschaften.Trim().Length > 0)
                    {
                        oBACitem = new Ixririo_BACnetXmlAtt(oItem.Eigenschaften);
                        if (oBACitem.GetBACnetTyp() == BACnet_Object_Type.ANALOG_VALUE)
                        {
                            double dMinPresValue = GpConvert.ToDouble(m_oBAC.GetBACnetProp("Min_Pres_Value"));
                            double dMaxPresValue = GpConvert.ToDouble(m_oBAC.GetBACnetProp("Max_Pres_Value"));
                            // The unit shown in the caption is the item's own unit when it has
                            // one, otherwise the point's unit.
                            string pchUnit = m_oBAC.GetBACnetProp("Units");
                            if (oBACitem.Have_Min_Pres_Value)
                                dMinPresValue = GpConvert.ToDouble(oBACitem.GetBACnetProp("Min_Pres_Value"));
                            if (oBACitem.Have_Max_Pres_Value)
                                dMaxPresValue = GpConvert.ToDouble(oBACitem.GetBACnetProp("Max_Pres_Value"));
                            if (oBACitem.Have_Units)
                                pchUnit = oBACitem.GetBACnetProp("Units");
                            string pchKommentar = oItem.Kommentar;
                            // Caption is the translated item comment, or the default present-value
                            // text plus "_" and the index, e.g. "..._3" for item 3.
                            string pchCaption = (pchKommentar.Length > 0) ? LangUtils.TranslateCond(pchKommentar) : LangUtils.Translate("GrafPro.AnaVal_TextPresentValue") + "_" + i;
                            // The unit is appended in brackets unless it is "$dim_no-units".
                            pchCaption += (pchUnit != "$dim_no-units") ? " [" + LangUtils.TranslateCond(pchUnit) + "]" : "";
                            oCell = GridTextCell.CreateAnaTextBox(cmsGrid, null, "$&§1_" + i.ToString("D3"), pchCaption, oItem.Wert, pchAnaFormatTemp, false);
                        }
                        else
                            if (oBACitem.GetBACnetTyp() == BACnet_Object_Type.BINARY_VALUE)
                            {
                                // Two entries, the formatted texts of 0 and 1, so combo index 0
                                // and 1 match the stored numeric values.
                                List<string> lstText = new List<string>();
                                lstText.Add(oBACitem.FormatValue("0"));
                                lstText.Add(oBACitem.FormatValue("1"));
                                string pchKommentar = oItem.Kommentar;
                                string pchCaption = (pchKommentar.Length > 0) ? LangUtils.TranslateCond(pchKommentar) : LangUtils.Translate("GrafPro.BinVal_TextPresentValue") + "_" + i;
                                double fValue = GpConvert.ToDouble(oItem.Wert);
                                // The stored value is rounded to a whole number, e.g. "1.0" gives
                                // "1", and formatted to the state text that becomes the combo
                                // selection.
                                string pchValue = oBACitem.FormatValue(fValue.ToString("F0"), "BINARY_VALUE");
                                oCell = MsGridUtils.AddCell(cmsGrid, FrmEditDlg.CreateCBProp(true, "$&§1_" + i.ToString("D3"), pchCaption, pchValue, lstText));
                            }
                            else
                                if (oBACitem.GetBACnetTyp() == BACnet_Object_Type.MULTISTATE_VALUE)
                                {
                                    // State texts come from the item's multistate text list; the
                                    // stored value is mapped to its text the same way as for
                                    // binary items.
                                    List<string> lstText = oBACitem.GetBACnetPropMultiStateTxtList().TranslateListOfStates(2);
                                    string pchKommentar = oItem.Kommentar;
                                    string pchCaption = (pchKommentar.Length > 0) ? LangUtils.TranslateCond(pchKommentar) : LangUtils.Translate("GrafPro.MultiVal_TextPresentValue") + "_" + i;
                                    double fValue = GpConvert.ToDouble(oItem.Wert);
                                    string pchValue = oBACitem.FormatValue(fValue.ToString("F0"), "MULTISTATE_VALUE");
                                    oCell = MsGridUtils.AddCell(cmsGrid, FrmEditDlg.CreateCBProp(true, "$&§1_" + i.ToString("D3"), pchCaption, pchValue, lstText));
                                }
                                else
                                    oBACitem = null;
                    }

                    if (oBACitem == null)
                    {
                        string pchKommentar = oItem.Kommentar;
                        string pchCaption = (pchKommentar.Length > 0) ? LangUtils.TranslateCond(pchKommentar) : LangUtils.Translate("GrafPro.AnaVal_TextPresentValue") + "_" + i;
                        oCell = GridTextCell.CreateAnaTextBox(cmsGrid, null, "$&§1_" + i.ToString("D3"), pchCaption, oItem.Wert, pchAnaFormatTemp, false);
                    }
                    // In online mode with a CPU each item gets an online-value cell and a status
                    // cell beside it; otherwise it may get an info cell instead.
                    if (oCell != null && bOnline && bAssignedCpu)
                    {
                        // The online cell starts with the " *** " placeholder, which UpdateMyValue
                        // passes through unconverted; the status text box takes up to 62
                        // characters.
                        CGridCell oCell2 = GridTextCell.CreateTextCell(cmsGrid, oCell, "$&§2_" + i.ToString("D3"), " *** ", pchAnaFormatTemp);
                        oCell2.foreColor = Registry.Daten.ColorOnlineValue;
                        oCell2.backColor = GridTextCell.ROW_COLOR_Background;
                        oCell2.selectable = true;
                        CGridCell oCell3 = GridTextCell.CreateAlphaNumTextBox(cmsGrid, oCell, "$&§3_" + i.ToString("D3"), "", "",62, true);
                        oCell3.foreColor = Registry.Daten.ColorOnlineValue;
                    }
                    else
                    {
                        if (oCell != null)
                        {
                            // Offline, the item's role and scroll step are listed in an info cell,
                            // e.g. role text "Admin" and step "0.1" give "Admin, 0.1, ", trimmed
                            // to "Admin, 0.1," then cut to "(Admin, 0.1)".
                            System.Text.StringBuilder sbSchritte = new System.Text.StringBuilder();
                            if (tabRoleTranslated.ContainsKey((int)i))
                            {
                                sbSchritte.Append(LangUtils.Translate(((KeyValuePair<string, int>)tabRoleTranslated[(int)i]).Key) + ", ");
                            }
                            if (tabScrollSchritte.ContainsKey((int)i))
                            {
                                sbSchritte.Append(((KeyValuePair<string, double>)tabScrollSchritte[(int)i]).Key + ", ");
                            }
                            if (sbSchritte.Length > 0)
                            {
                                string pchSchritte = sbSchritte.ToString().Trim();
                                if (pchSchritte.EndsWith(","))
                                    pchSchritte = pchSchritte.Substring(0, pchSchritte.Length - 1);
                                GridTextCell.CreateInfoCell(cmsGrid, oCell, cmsGrid.BackColor, "(" + pchSchritte + ")");
                            }
                        }
                    }
                }
            }
            MsGridUtils.Leerzeile(this.cmsGrid, false);


            // Export check box from the "Export" property.
            oCell = GridTextCell.CreateCheckBox(cmsGrid, null, "GrafPro.TextExport", GpConvert.ToBool(m_oBAC.GetBACnetProp("Export")), bOnline);
            SF.AddOnlineColumns(oCell, bOnline && bAssignedCpu);

            bool? bIsSlave = m_IFinfo.GetHelperInstance.IsModbusSlaveCPU(m_IFinfo.View.IFDoc, this.m_oWorkingCopy.Object_Identifier);
            // A null answer from IsModbusSlaveCPU counts as not a slave CPU.
            bool bModbusSlaveCPU = (bIsSlave.HasValue && bIsSlave.HasValue) ? bIsSlave.Value : false;
            bool bModbusSlave = GpConvert.ToBool(m_oBAC.GetBACnetProp("ModbusSlave"));
            // Modbus rows appear only when the CPU is a Modbus slave and the point itself has
            // ModbusSlave set.
            if (bModbusSlaveCPU && bModbusSlave)
            {
                MsGridUtils.Leerzeile(this.cmsGrid, false);
                bool bChanged = false;
                string pchSkal = m_oBAC.GetBACnetProp("ModbusSkal");
                // An empty scaling is defaulted to "1" and stored; a missing ModbusErw is
                // defaulted to "0" below.
                if (pchSkal == "")
                {
                    pchSkal = "1";
                    m_oBAC.SetBACnetProp(pchSkal, "ModbusSkal");
                    bChanged = true;
                }

                // Scaling is picked from this fixed list of powers of ten.
                List<string> lstSkal = ListUtils.MakeGenericList("0.001, 0.01, 0.1, 1, 10, 100, 1000");
                oCell = GridTextCell.CreateListBoxCell(cmsGrid, null, "GrafPro.ModbusSkal", pchSkal, lstSkal, false);
                SF.AddOnlineColumns(oCell, bOnline && bAssignedCpu);

                if (!m_oBAC.IsBACnetPropAvailable("ModbusErw"))
                {
                    m_oBAC.SetBACnetProp("0", "ModbusErw");
                    bChanged = true;
                }

                // The item count is passed to the hardware checks as the register count, together
                // with the ModbusErw flag.
                int iCountReg = (int)((CSaGPItemListenParameter)m_oWorkingCopy).WerteFeld.NumItem;
                bool bFollow = GpConvert.ToBool(m_oBAC.GetBACnetProp("ModbusErw"));
                uint uiIdCPU = m_IFinfo.GetHelperInstance.GetIdCPU(m_IFinfo.View.IFDoc, m_oWorkingCopy.Object_Identifier);
                uint uiIdDP = m_oWorkingCopy.Object_Identifier;
                string pchProps = m_oWorkingCopy.Properties;

                string pchReg;
                int iReg = 0;
                if (m_oBAC.GetBACnetProp(out pchReg, "ModbusReg"))
                    iReg = GpConvert.ToInt(pchReg);

                bool bCheck = false;
                // A stored register is checked only when it is positive; a missing or non-numeric
                // value gives 0 and skips the check.
                if (iReg > 0)
                    bCheck = m_IFHwInfo.IsValid(uiIdCPU, uiIdDP, iReg, pchProps, bFollow, iCountReg);

                // With no register or an invalid one, the next free holding register is taken and
                // stored in place of the old value.
                if (iReg <= 0 || !bCheck)
                {
                    iReg = m_IFHwInfo.GetNextFreeHolding(uiIdCPU, uiIdDP, bFollow, iCountReg);
                    pchReg = iReg.ToString();
                    m_oBAC.SetBACnetProp(pchReg, "ModbusReg");
                    bChanged = true;
                }
                

                // Defaults or a new register are written back and the apply button enabled, so
                // merely opening the sheet can leave the dialog marked as changed.
                if (bChanged)
                {
                    m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                    m_IFDlg.ApplyButton(true);
                }

                int iMinReg = 0;
                int iMaxReg = 0;
                // GetMinMaxReg provides the upper bound of the register up-down cell; its lower
                // bound is fixed at 1.
                m_IFHwInfo.GetMinMaxReg(uiIdDP, m_oWorkingCopy.Properties, out iMinReg, out iMaxReg);
                iReg = GpConvert.ToInt(m_oBAC.GetBACnetProp("ModbusReg"));
                oCell = GridTextCell.CreateNumericUpDownCell(cmsGrid, null, "GrafPro.ModbusReg", iReg, 1, iMaxReg, bOnline);
                SF.AddOnlineColumns(oCell, bOnline && bAssignedCpu);

                bFollow = GpConvert.ToBool(m_oBAC.GetBACnetProp("ModbusErw"));
                oCell = GridTextCell.CreateCheckBox(cmsGrid, null, "GrafPro.ModbusErw", bFollow, bOnline);
                SF.AddOnlineColumns(oCell, bOnline && bAssignedCpu);

                // Slave category text is limited to the "ZS_NAME_PROJ" characters and 12
                // characters.
                SaValidCharSet oVCS = Registry.Daten.GetValidCharset("ZS_NAME_PROJ");
                string pchKat = m_oBAC.GetBACnetProp("ModbusSlaveKat");
                oCell = GridTextCell.CreateAlphaNumTextBox(cmsGrid, null, "GrafPro.ModbusSlaveKat", pchKat, oVCS.Value, 12, bOnline);
                SF.AddOnlineColumns(oCell, bOnline && bAssignedCpu);

            }

            // Online with a CPU, the point's ID is passed to the dialog's AdviseDP.
            if (bOnline && bAssignedCpu)
            {
                m_IFDlg.AdviseDP(((IXRIRIO.GrafPro.Datentypen.CSaGPItemParameter)(CSaGPItemListenParameter)this.m_oWorkingCopy).ID);
            }


            // Column widths are optimized first and then the first columns are set back to their
            // fixed widths, before a filler column is added and the last column stretched.
            cmsGrid.optimizeColumnWidths();
            cmsGrid.columnHeaders[0].width = 180;
            if (bOnline && bAssignedCpu)
            {
                cmsGrid.columnHeaders[1].width = 130;
                cmsGrid.columnHeaders[2].width = 100;
            }
            cmsGrid.addDummyColumn(this.cmsGrid.BackColor);
            cmsGrid.extendLastColumn();

            this.ResumeLayout(false);

        }

        /// <summary>
        /// The grid is built on Load, after the constructor has parsed the properties.
        /// </summary>
        private void FrmAnaListe_Load(object sender, EventArgs e)
        {
            CreateMyGrid();
        }

        /// <summary>
        /// Row icons are cleared when the form closes.
        /// </summary>
        private void FrmAnaListe_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            RemoveRowIcon();
        }

        /// <summary>
        /// Each time the grid opens an editor, a cell with a text-box format object as its tag
        /// initializes that editor through the format, and a key handler is attached to catch
        /// Return.
        /// </summary>
        private void cmsGrid_editControlCreated(object sender, CMSGrid.CControlCreatedEventArgs args)
        {
            m_bReturnPressed = false;
            CGridCell oCell = sender as CGridCell;
            if (oCell != null && oCell.tag != null && oCell.tag is SaTextBoxFormat)
                ((SaTextBoxFormat)oCell.tag).InitTextBox(args.control);
            args.control.KeyDown += new KeyEventHandler(myEditCtrlKeyDown);
        }

        private void myEditCtrlKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
                m_bReturnPressed = true;

        }

        /// <summary>
        /// On a right click online with no row selected, the context menu item text depends on the
        /// focused cell's tag: a "$&amp;§1_" tag with index 0 gives the list-parameter text, an
        /// index of 1 or more the list-element text, and any other tag leaves the text empty.
        /// </summary>
        private void cmsGrid_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (sender != null && e != null)
            {
                if (sender is CMSGrid)
                {
                    if (e.Button == System.Windows.Forms.MouseButtons.Right)
                    {
                        bool bOnline = m_IFinfo.View.OnlineBetrieb();
                        if (bOnline)
                        {
                            if (this.cmsGrid.selectedRow == null)
                            {
                                CGridCell oCell = MsGridUtils.FindFocusedCell(this.cmsGrid);
                                if (oCell != null && oCell.tag != null)
                                {
                                    string pchTag = oCell.tag.ToString();
                                    this.toolStripMenuItem.Text = "";
                                    if (pchTag.StartsWith("$&§1_"))
                                    {
                                        // Everything after the five-character prefix is parsed as
                                        // the index, e.g. "$&§1_003" gives 3.
                                        uint uiIdxTag = GpConvert.ToUInt(pchTag.Substring(5));

                                        if (uiIdxTag == 0)
                                            this.toolStripMenuItem.Text = "Onlinewert des Listenparameter übernehmen";
                                        else
                                            if (uiIdxTag >= 1)
                                            this.toolStripMenuItem.Text = "Onlinewert des Listenparameterelementes übernehmen";
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles every finished cell edit: the cell tag (a format object or a string, compared by
        /// its ToString text) selects the property, a valid changed value is written to the working
        /// copy, and e.Cancel is set when the value is rejected, unchanged or the tag is unknown.
        /// </summary>
        private void cmsGrid_endCellEdit(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // An edit already cancelled by the grid is ignored.
            if (e.Cancel) return;

            try
            {
                CGridCell oCell = sender as CGridCell;
                if (oCell != null && oCell.tag != null)
                {
                    // Analog text boxes carry a format object as tag; their entered text is first
                    // normalized by that format.
                    if (oCell.tag is SaAnaTextBoxFormat)
                    {
                        string strTag = oCell.tag.ToString();
                        string pchValue = ((SaTextBoxFormat)(SaAnaTextBoxFormat)oCell.tag).BuildFormattedString(((CGridTextBoxCell)oCell).Value);
                        // A new minimum above the current maximum is refused with a message and
                        // the edit cancelled.
                        if (strTag == "GrafPro.AnaVal_TextMinPresValue")
                        {
                            double fValue = GpConvert.ToDouble(pchValue);
                            double fMaxValue = GpConvert.ToDouble(m_oBAC.GetBACnetProp("Max_Pres_Value"));
                            if (fValue > fMaxValue)
                            {
                                MessageBoxSa.Show(LangUtils.Translate("GrafPro.EditVal_TextMinGreaterMax"));
                                e.Cancel = true;
                                return;
                            }


                            string pchValueGrid;
                            TabParaField oFields = ((CSaGPItemListenParameter)m_oWorkingCopy).WerteFeld;
                            // Every item below the new minimum is raised to it, e.g. minimum 10
                            // turns a stored 7.5 into 10 formatted by the limit cell's format, and
                            // its grid cell is updated.
                            for (uint i = 1; i <= (decimal)oFields.Count; i++)
                            {
                                TabParaFieldItem oItem = oFields[i] as TabParaFieldItem;
                                double fCVal = GpConvert.ToDouble(oItem.Wert);
                                if (fCVal < fValue)
                                {
                                    fCVal = fValue;
                                    oItem.Wert = ((SaAnaTextBoxFormat)oCell.tag).BuildFormattedString(fCVal);
                                    UpdatePresentValue(i, oItem.Wert, false);
                                }
                            }
                            // The property and Properties are written only when the formatted text
                            // differs from the stored minimum.
                            pchValueGrid = m_oBAC.GetBACnetProp("Min_Pres_Value");
                            if (pchValueGrid != pchValue)
                            {
                                ((CGridTextBoxCell)oCell).Value = pchValue;
                                m_oBAC.SetBACnetProp(pchValue, "Min_Pres_Value");
                                m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                                m_IFDlg.ApplyButton(true);
                            }
                        }
                        else
                            if (strTag == "GrafPro.AnaVal_TextMaxPresValue")
                        {
                            double fValue = GpConvert.ToDouble(pchValue);
                            double fMinValue = GpConvert.ToDouble(m_oBAC.GetBACnetProp("Min_Pres_Value"));
                            if (fValue < fMinValue)
                            {
                                MessageBoxSa.Show(LangUtils.Translate("GrafPro.EditVal_TextMaxLowerMin"));
                                e.Cancel = true;
                                return;
                            }

                            string pchValueGrid;
                            TabParaField oFields = ((CSaGPItemListenParameter)m_oWorkingCopy).WerteFeld;
                            for (uint i = 1; i <= (decimal)oFields.Count; i++)
                            {
                                TabParaFieldItem oItem = oFields[i] as TabParaFieldItem;
                                double fCVal = GpConvert.ToDouble(oItem.Wert);
                                if (fCVal > fValue)
                                {
                                    fCVal = fValue;
                                    oItem.Wert = ((SaAnaTextBoxFormat)oCell.tag).BuildFormattedString(fCVal);
                                    UpdatePresentValue(i, oItem.Wert, false);
                                }
                            }
                            pchValueGrid = m_oBAC.GetBACnetProp("Max_Pres_Value");
                            if (pchValueGrid != pchValue)
                            {
                                ((CGridTextBoxCell)oCell).Value = pchValue;
                                m_oBAC.SetBACnetProp(pchValue, "Max_Pres_Value");
                                m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                                m_IFDlg.ApplyButton(true);
                            }
                        }
                        else
                        {
                            // Item tags are eight characters long; characters 5 to 7 hold the
                            // index, e.g. "$&§1_012" gives item 12, and a non-numeric index
                            // cancels the edit.
                            if (strTag.Length == 8 && strTag.Substring(0, 3) == "$&§")
                            {
                                uint uiIdxTag;
                                if (!uint.TryParse(strTag.Substring(5, 3), out uiIdxTag))
                                {
                                    e.Cancel = true;
                                    return;
                                }
                                TabParaField oFields = ((CSaGPItemListenParameter)m_oWorkingCopy).WerteFeld;
                                TabParaFieldItem oItem = oFields[uiIdxTag] as TabParaFieldItem;
                                if (oItem != null)
                                {

                                    // The limits start from the parent point (none where it has
                                    // none). They are replaced by the item's own Min_Pres_Value or
                                    // Max_Pres_Value only for Analog_Value items that carry them.
                                    double fMinValue = m_oBAC.Have_Min_Pres_Value ? GpConvert.ToDouble(m_oBAC.GetBACnetProp("Min_Pres_Value")) : double.MinValue;
                                    double fMaxValue = m_oBAC.Have_Max_Pres_Value ? GpConvert.ToDouble(m_oBAC.GetBACnetProp("Max_Pres_Value")) : double.MaxValue;
                                    double fValue = GpConvert.ToDouble(pchValue);
                                    if (oItem.Eigenschaften.Trim().Length > 0)
                                    {
                                        Ixririo_BACnetXmlAtt oBAC = new Ixririo_BACnetXmlAtt(oItem.Eigenschaften);
                                        if (oBAC.GetBACnetTyp() == BACnet_Object_Type.ANALOG_VALUE)
                                        {
                                            if (oBAC.Have_Min_Pres_Value)
                                                fMinValue = GpConvert.ToDouble(oBAC.GetBACnetProp("Min_Pres_Value"));
                                            if (oBAC.Have_Max_Pres_Value)
                                                fMaxValue = GpConvert.ToDouble(oBAC.GetBACnetProp("Max_Pres_Value"));
                                        }
                                    }
                                    // The entry is clamped into the limits, e.g. with limits 0 to
                                    // 100 an entry of 120 is stored as 100.
                                    double fValValue = fValue;
                                    if (fValue > fMaxValue)
                                        fValValue = fMaxValue;
                                    else
                                        if (fValue < fMinValue)
                                        fValValue = fMinValue;

                                    // Old and new values are compared after formatting both with
                                    // the cell's format, so an entry that formats to the stored
                                    // text counts as unchanged and the edit is cancelled.
                                    string pchValValue = ((SaAnaTextBoxFormat)oCell.tag).BuildFormattedString(fValValue);
                                    string pchValueWert = ((SaAnaTextBoxFormat)oCell.tag).BuildFormattedString(GpConvert.ToDouble(oItem.Wert));
                                    if (pchValueWert != pchValValue)
                                    {
                                        oItem.Wert = pchValValue;
                                        ((CGridTextBoxCell)oCell).Value = oItem.Wert;
                                        // The change time is stored as a Unix timestamp text.
                                        oItem.WertGeaendert = TimeUtils.GetUnixTimeStamp(DateTime.Now).ToString();
                                        // When edited online, the row gets the edit icon and the
                                        // item index joins m_tabDetectDiff until the next online
                                        // comparison or apply.
                                        if (m_IFinfo.View.OnlineBetrieb())
                                        {
                                            oCell.parentRow.icon = ImageLib.GProIcon("16_EditElement");
                                            if (!m_tabDetectDiff.ContainsKey(uiIdxTag))
                                                m_tabDetectDiff.Add(uiIdxTag, null);
                                        }
                                        m_IFDlg.ApplyButton(true);
                                    }
                                    else
                                        e.Cancel = true;
                                }
                                else
                                    e.Cancel = true;
                            }
                            else
                                e.Cancel = true;
                        }
                    }
                    else
                    {
                        // Cells whose tag is not an analog format object: item combo boxes, then
                        // the named property rows.
                        string strTag = oCell.tag.ToString();
                        if (strTag.Length == 8 && strTag.Substring(0, 3) == "$&§")
                        {
                            uint uiIdxTag;
                            if (!uint.TryParse(strTag.Substring(5, 3), out uiIdxTag))
                            {
                                e.Cancel = true;
                                return;
                            }
                            TabParaField oFields = ((CSaGPItemListenParameter)m_oWorkingCopy).WerteFeld;
                            TabParaFieldItem oItem = oFields[uiIdxTag] as TabParaFieldItem;
                            if (oItem != null)
                            {

                                // Only binary and multistate items are handled as combos; other
                                // typed items cancel the edit, and items with blank properties
                                // leave it as it is.
                                if (oItem.Eigenschaften.Trim().Length > 0)
                                {
                                    Ixririo_BACnetXmlAtt oBAC = new Ixririo_BACnetXmlAtt(oItem.Eigenschaften);
                                    if (oBAC.GetBACnetTyp() == BACnet_Object_Type.BINARY_VALUE || oBAC.GetBACnetTyp() == BACnet_Object_Type.MULTISTATE_VALUE)
                                    {
                                        int iNewIndex = ((CGridComboBoxCell)oCell).selectedIndex;
                                        // The stored value is parsed with the invariant culture
                                        // and rounded to an index, e.g. "1.0" gives 1.
                                        int iOldIndex = (int)(double.Parse(oItem.Wert, CultureInfo.InvariantCulture) + 0.5);
                                        if (iNewIndex != iOldIndex)
                                        {
                                            // The new index is stored with one decimal and a dot,
                                            // e.g. index 2 becomes "2.0".
                                            oItem.Wert = ((double)iNewIndex).ToString("F1", CultureInfo.InvariantCulture);
                                            oItem.WertGeaendert = TimeUtils.GetUnixTimeStamp(DateTime.Now).ToString();
                                            if (m_IFinfo.View.OnlineBetrieb())
                                            {
                                                ((CGridComboBoxCell)oCell).parentRow.icon = ImageLib.GProIcon("16_EditElement");
                                                if (!m_tabDetectDiff.ContainsKey(uiIdxTag))
                                                    m_tabDetectDiff.Add(uiIdxTag, null);
                                            }
                                            m_IFDlg.ApplyButton(true);
                                        }
                                        else
                                            e.Cancel = true;
                                    }
                                    else
                                        e.Cancel = true;
                                }
                            }
                        }
                        else
                            if (strTag.Equals("GrafPro.ListenPara_NumItem"))
                        {
                            TabParaField oFields = ((CSaGPItemListenParameter)m_oWorkingCopy).WerteFeld;
                            uint uiNeueAnzahl = uint.Parse(((CGridComboBoxCell)oCell).Value);
                            if (oFields.NumItem != uiNeueAnzahl)
                            {
                                ((CSaGPItemListenParameter)m_oWorkingCopy).ChangeNumItem(uiNeueAnzahl, "0.0", m_oBAC, DateTime.Now);
                                CreateMyGrid();
                                m_oBAC.SetBACnetProp(oFields.NumItem.ToString(), "item");
                                m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                                m_IFDlg.ApplyButton(true);
                            }
                            else
                                e.Cancel = true;
                        }
                        else
                            if (strTag.Equals("GrafPro.AnaVal_TextUnits"))
                        {
                            SaDimensionListe oDimList = IXRIRIO.E33_Utils.GrafPro.Globals.DimensionList as SaDimensionListe;
                            string pchDimOld = oDimList.ChkAndTranslateDim(m_oBAC.GetBACnetProp("Units"));
                            string pchDimNew = MsGridUtils.UpdateValue(oCell);
                            SaDimension oDim = oDimList.AddDim(pchDimNew);
                            if (oDim.ToString() != pchDimOld)
                            {
                                m_oBAC.SetBACnetProp(oDim.Text, "Units");
                                m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                                m_IFDlg.ApplyButton(true);
                            }
                            else
                                e.Cancel = true;
                        }
                        else
                                if (strTag.Equals("GrafPro.TextExport"))
                            {
                                bool bExport = ((CGridCheckBoxCell)oCell).Value;
                                bool bExportOld = GpConvert.ToBool(m_oBAC.GetBACnetProp("Export"));
                                if (bExport != bExportOld)
                                {
                                    ((CGridCheckBoxCell)oCell).Value = bExport;
                                    m_oBAC.SetBACnetProp(bExport ? "1" : "0", "Export");
                                    m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                                    m_IFDlg.UpdateBACnetEditFrm();
                                    m_IFDlg.ApplyButton(true);
                                }
                            }
                            else
                                if (strTag.Equals("GrafPro.ModbusReg"))
                            {
                                decimal ucReg = ((CGridNumericUpDownCell)oCell).Value;
                                TabParaField oFields = ((CSaGPItemListenParameter)m_oWorkingCopy).WerteFeld;
                                int iCountReg = (int)oFields.NumItem;
                                uint uiIdCPU = m_IFinfo.GetHelperInstance.GetIdCPU(m_IFinfo.View.IFDoc, m_oWorkingCopy.Object_Identifier);
                                uint uiIdDP = m_oWorkingCopy.Object_Identifier;
                                string pchProps = m_oWorkingCopy.Properties;
                                bool bFollow = GpConvert.ToBool(m_oBAC.GetBACnetProp("ModbusErw"));

                                if (m_IFHwInfo.IsValid(uiIdCPU, uiIdDP, (int)ucReg, pchProps, bFollow, iCountReg))
                                {
                                    m_IFDlg.OKButton(true);
                                    oCell.backColor = GridTextCell.ROW_COLOR_Background;
                                }
                                else
                                {
                                    oCell.backColor = Color.Red;
                                    m_IFDlg.OKButton(false);
                                    m_IFDlg.ApplyButton(false);
                                    return;
                                }
                                int iReg = GpConvert.ToInt(m_oBAC.GetBACnetProp("ModbusReg"));
                                if (iReg != ucReg)
                                {
                                    m_oBAC.SetBACnetProp(ucReg.ToString(), "ModbusReg");
                                    m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                                    m_IFDlg.ApplyButton(true);
                                }

                            }
                            else
                                    if (strTag.Equals("GrafPro.ModbusSkal"))
                            {
                                string pchSkal = ((CGridComboBoxCell)oCell).Value;
                                string pchSkalOld = m_oBAC.GetBACnetProp("ModbusSkal");
                                if (pchSkalOld != pchSkal)
                                {
                                    m_oBAC.SetBACnetProp(pchSkal, "ModbusSkal");
                                    m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                                    m_IFDlg.ApplyButton(true);
                                }
                            }
                            else
                                        if (strTag.Equals("GrafPro.ModbusErw"))
                            {
                                bool bFollow = ((CGridCheckBoxCell)oCell).Value;
                                bool bFollowOld = GpConvert.ToBool(m_oBAC.GetBACnetProp("ModbusErw"));
                                if (bFollowOld != bFollow)
                                {
                                    m_oBAC.SetBACnetProp(bFollow ? "1" : "0", "ModbusErw");
                                    m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                                    m_IFDlg.ApplyButton(true);
                                }

                                uint uiIdCPU = m_IFinfo.GetHelperInstance.GetIdCPU(m_IFinfo.View.IFDoc, m_oWorkingCopy.Object_Identifier);
                                uint uiIdDP = m_oWorkingCopy.Object_Identifier;
                                string pchProps = m_oWorkingCopy.Properties;
                                int iReg = GpConvert.ToInt(m_oBAC.GetBACnetProp("ModbusReg"));
                                TabParaField oFields = ((CSaGPItemListenParameter)m_oWorkingCopy).WerteFeld;
                                int iCountReg = (int)oFields.NumItem;
                                CGridCell oCellModReg = MsGridUtils.FindCellByTag(cmsGrid, "GrafPro.ModbusReg");

                                if (m_IFHwInfo.IsValid(uiIdCPU, uiIdDP, iReg, pchProps, bFollow, iCountReg))
                                {
                                    m_IFDlg.OKButton(true);
                                    if (oCellModReg != null)
                                        oCellModReg.backColor = GridTextCell.ROW_COLOR_Background;
                                }
                                else
                                {
                                    if (oCellModReg != null)
                                        oCellModReg.backColor = Color.Red;
                                    m_IFDlg.OKButton(false);
                                    m_IFDlg.ApplyButton(false);
                                    return;
                                }
                            }
                            else
                                        if (strTag.Equals("GrafPro.ModbusSlaveKat"))
                            {
                                string pchKat = ((CGridTextBoxCell)oCell).Value;
                                string pchKatOld = m_oBAC.GetBACnetProp("ModbusSlaveKat");
                                if (pchKatOld != pchKat)
                                {
                                    m_oBAC.SetBACnetProp(pchKat, "ModbusSlaveKat");
                                    m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                                    m_IFDlg.ApplyButton(true);
                                }
                            }
                            else
                                            if (strTag.Equals("GrafPro.SecurityUserRole"))
                            {
                                string pchRoleOld = LangUtils.Translate(((IXRIRIO.E33_Utils.GrafPro.Interface.IRoleDP)m_oWorkingCopy).SecurityRole.Key);
                                string pchRoleNew = ((CGridComboBoxCell)oCell).Value;
                                if (pchRoleOld != pchRoleNew)
                                {
                                    bool bOK = false;
                                    foreach (KeyValuePair<string, int> oItem in GrafProSecurityRoles.GetRoles)
                                    {
                                        if (LangUtils.Translate(oItem.Key) == pchRoleNew)
                                        {
                                            ((IXRIRIO.E33_Utils.GrafPro.Interface.IRoleDP)m_oWorkingCopy).SecurityRole = oItem;
                                            m_IFDlg.ApplyButton(true);
                                            bOK = true;
                                            break;
                                        }
                                    }
                                    if (!bOK)
                                        e.Cancel = true;
                                }
                            }
                            else
                                                if (strTag.Equals("GrafPro.ScollSchritt"))
                            {
                                IXRIRIO.E33_Utils.GrafPro.IFormatDpkt oFormatDp = m_oWorkingCopy as IXRIRIO.E33_Utils.GrafPro.IFormatDpkt;
                                if (oFormatDp != null && oFormatDp.ScrollSchritt != null)
                                {
                                    string pchSchrittOld = ((KeyValuePair<string, double>)oFormatDp.ScrollSchritt).Key;
                                    string pchSchrittNew = ((CGridComboBoxCell)oCell).Value;
                                    if (pchSchrittOld != pchSchrittNew)
                                    {
                                        bool bOK = false;
                                        object objSchritt = GrafProScrollSchritte.GetScrollSchritt(pchSchrittNew);
                                        if (objSchritt != null)
                                        {
                                            oFormatDp.ScrollSchritt = (KeyValuePair<string, double>)objSchritt;
                                            CreateMyGrid();
                                            m_IFDlg.ApplyButton(true);
                                            bOK = true;
                                        }
                                        if (!bOK)
                                            e.Cancel = true;
                                    }
                                }
                            }
                            else
                            {
                                e.Cancel = true;
                            }
                    }
                }
                else
                    e.Cancel = true;
            }
            catch (Exception)
            {
                e.Cancel = true;
            }
        }

        #region INTERFACE ISheetEditDP
        /// <summary>
        /// Runs only for points of type 'P': converts the point's plan ID to a logical address,
        /// reads the list items through ReadItemLP and updates the online columns; items with
        /// ItemId 0 are skipped.
        /// </summary>
        public void UpdateOnlineValue(object accessManager)
        {
            if (m_oWorkingCopy.MyTyp == 'P')
            {
                AccessHandleDpManager ahManager = accessManager as AccessHandleDpManager;
                if (ahManager != null)
                {
                    uint log;
                    if(ahManager.ConvertPlanIDtoLogAdr(out log, m_IFinfo.GetHelperInstance.GetPlanId(m_IFinfo.View.IFDoc, this.m_oWorkingCopy.Object_Identifier)))
                    {
                        Hashtable oResultList = ahManager.ReadItemLP(((IXRIRIO.GrafPro.Datentypen.CSaGPItemParameter)(CSaGPItemListenParameter)m_oWorkingCopy).ID, log);
                        if (oResultList != null)
                        {
                            TabParaField oFields = ((CSaGPItemListenParameter)m_oWorkingCopy).WerteFeld;
                            for (uint i = 1; i <= oFields.NumItem; i++)
                            {
                                TabParaFieldItem oItem = oFields[i] as TabParaFieldItem;
                                if (oItem.ItemId != 0)
                                {
                                    // The result table is keyed by ItemId; items missing from it
                                    // keep their previous online text.
                                    ResultAvisedDP result = oResultList[oItem.ItemId] as ResultAvisedDP;
                                    if (result != null && result.PropDP != null)
                                    {
                                        CpsDpkt oPresVal = new CpsDpkt(result.PropDP);
                                        UpdateOnlineValue(i, oPresVal);
                                    }
                                    // The configured text is the selected combo entry or the
                                    // trimmed text box value, and it is compared with the trimmed
                                    // online text.
                                    CGridCell oCell = MsGridUtils.FindCellByTag(this.cmsGrid, "$&§1_" + i.ToString("D3"));
                                    CGridTextCell oCellVal = MsGridUtils.FindCellByTag(this.cmsGrid, "$&§2_" + i.ToString("D3")) as CGridTextCell;
                                    string pchCellVal = "";
                                    if (oCell is CGridComboBoxCell)
                                    {
                                        int iIndex = ((CGridComboBoxCell)oCell).selectedIndex;
                                        if (iIndex >= 0 && iIndex < ((CGridComboBoxCell)oCell).items.Count)
                                            pchCellVal = ((CGridComboBoxCell)oCell).items[iIndex];
                                    }
                                    else
                                        if (oCell is CGridTextBoxCell)
                                            pchCellVal = ((CGridTextBoxCell)oCell).Value.Trim();

                                    // A mismatch marks the cell yellow and records the item index;
                                    // a match restores the background and removes the index, e.g.
                                    // configured "12.5" against online "12.5" clears the mark.
                                    if (pchCellVal != oCellVal.Value.Trim())
                                    {
                                        oCell.backColor = Color.Yellow;
                                        if (!m_tabDetectDiff.ContainsKey(i))
                                            m_tabDetectDiff.Add(i, null);
                                    }
                                    else
                                    {
                                        oCell.backColor = GridTextCell.ROW_COLOR_Background;
                                        if (m_tabDetectDiff.ContainsKey(i))
                                            m_tabDetectDiff.Remove(i);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// After the dialog's apply the edit icons are removed; m_tabDetectDiff is left as it is.
        /// </summary>
        public void DoPostApplyButtonClick()
        {
            RemoveRowIcon();
        }

        public void DoSelect(string strSelector)
        {
        }

        /// <summary>
        /// Re-parses the working copy's properties, refreshes the export check box, and rebuilds
        /// the whole grid when the ModbusSlave flag changed, since that flag decides whether the
        /// Modbus rows exist.
        /// </summary>
        public void UpdateDlgValue()
        {
            if (cmsGrid != null)
            {
                // The old ModbusSlave flag is read before m_oBAC is replaced, so the two states
                // can be compared.
                bool bModbusSlave = GpConvert.ToBool(m_oBAC.GetBACnetProp("ModbusSlave"));
                m_oBAC = new Ixririo_BACnetXmlAtt(m_oWorkingCopy.Properties);

                foreach (CGridRow oRow in cmsGrid.rows)
                {
                    foreach (CGridCell oCell in oRow.cells)
                    {
                        if (oCell != null && oCell.tag != null && oCell.tag is string)
                        {
                            switch ((string)oCell.tag)
                            {
                                case "GrafPro.TextExport":
                                    if (oCell is CGridCheckBoxCell)
                                        ((CGridCheckBoxCell)oCell).Value = m_oBAC.Export;
                                    break;
                            }
                        }
                    }
                }

                bool bModbusSlaveNew = GpConvert.ToBool(m_oBAC.GetBACnetProp("ModbusSlave"));
                if (bModbusSlave != bModbusSlaveNew)
                {
                    cmsGrid.rows.Clear();
                    CreateMyGrid();
                }
            }
        }

        /// <summary>
        /// Returns a copy taken under a lock on the table, so the caller's table does not change
        /// when later edits or online reads update m_tabDetectDiff.
        /// </summary>
        public Hashtable DetectDiffDBtoOnline()
        {
            lock (m_tabDetectDiff)
            {
                return new Hashtable(m_tabDetectDiff);
            }
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The component container owns the context menu created in InitializeComponent.
            if (disposing && (null != components))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #region Code vom Windows Form Designer

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            MSGrid.CNotifyList<MSGrid.CGridColumnHeader> cmsGrid_columnHeaders = new MSGrid.CNotifyList<MSGrid.CGridColumnHeader>();
            MSGrid.CMSGridState cmsGrid_gridState = new MSGrid.CMSGridState();
            MSGrid.CNotifyList<MSGrid.CGridRow> cmsGrid_rows = new MSGrid.CNotifyList<MSGrid.CGridRow>();
            MSGrid.CNotifyList<int> cmsGrid_selectedRowIndexes = new MSGrid.CNotifyList<int>();
            MSGrid.CNotifyList<MSGrid.CGridRow> cmsGrid_selectedRows = new MSGrid.CNotifyList<MSGrid.CGridRow>();
            this.cmsGrid = new MSGrid.CMSGrid();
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
            this.cmsGrid.columnHeaders = cmsGrid_columnHeaders;
            this.cmsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cmsGrid.drawBorder = false;
            this.cmsGrid.focusedCellPosition = new System.Drawing.Point(-1, -1);
            this.cmsGrid.gridState = cmsGrid_gridState;
            this.cmsGrid.highlightColor = System.Drawing.SystemColors.Highlight;
            this.cmsGrid.highlightTextColor = System.Drawing.SystemColors.HighlightText;
            this.cmsGrid.Location = new System.Drawing.Point(0, 0);
            this.cmsGrid.multiselect = false;
            this.cmsGrid.Name = "cmsGrid";
            this.cmsGrid.rowBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(255)))));
            this.cmsGrid.rowHeadersWidth = 30;
            this.cmsGrid.rowHeight = 22;
            this.cmsGrid.rows = cmsGrid_rows;
            this.cmsGrid.selectedRow = null;
            this.cmsGrid.selectedRowIndex = -1;
            this.cmsGrid.selectedRowIndexes = cmsGrid_selectedRowIndexes;
            this.cmsGrid.selectedRows = cmsGrid_selectedRows;
            this.cmsGrid.Size = new System.Drawing.Size(782, 383);
            this.cmsGrid.TabIndex = 2;
            this.cmsGrid.Text = "cmsGrid";
            this.cmsGrid.textFormatFlags = System.Windows.Forms.TextFormatFlags.Default;
            this.cmsGrid.toolTip = null;
            this.cmsGrid.toolTipText = "";
            this.cmsGrid.editControlCreated += new MSGrid.CMSGrid.CControlCreatedEventHandler(this.cmsGrid_editControlCreated);
            this.cmsGrid.endCellEdit += new System.ComponentModel.CancelEventHandler(this.cmsGrid_endCellEdit);
            this.cmsGrid.MouseUp += new System.Windows.Forms.MouseEventHandler(this.cmsGrid_MouseUp);
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip_EditPara";
            this.contextMenuStrip.Size = new System.Drawing.Size(181, 26);
            // 
            // toolStripMenuItem
            // 
            this.toolStripMenuItem.Name = "toolStripMenuItem";
            this.toolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.toolStripMenuItem.Text = "toolStripMenuItem1";
            // 
            // FrmAnaListe
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(782, 383);
            this.Controls.Add(this.cmsGrid);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FrmAnaListe";
            this.ShowInTaskbar = false;
            this.Text = "FrmDpAllgm";
            this.Load += new System.EventHandler(this.FrmAnaListe_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmAnaListe_FormClosed);
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
