/*
 * Edits one analog data point in a single grid. On load, the working copy's property string is
 * parsed into m_oBAC and one row is built per setting. Online-value and status columns are added
 * only for 'P' points shown online with an active CPU. Each committed cell edit is validated in
 * cmsGrid_endCellEdit, stored in m_oBAC, serialized back into m_oWorkingCopy.Properties and
 * reported through m_IFDlg. Changes also flow the other way: UpdateOnlineValue shows live values
 * and records mismatches in m_tabDetectDiff, which DetectDiffDBtoOnline hands out as a copy, and
 * UpdateDlgValue re-reads properties changed elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using IXRIRIO;
using IXRIRIO.MSGrid;

using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.E33_Utils.GrafPro.Interface;
using IXRIRIO.GrafPro.Socket;
using IXRIRIO.GrafPro.Format;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.GrafPro.SymTab;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.Datenpunkte;

using SaPluginInterface;

namespace IXRIRIO.GrafPro.FrmBacnetTyp
{
    /// <summary>
    /// Implements ISheetEditDP, so the owning dialog can call UpdateOnlineValue, UpdateDlgValue,
    /// DoPostApplyButtonClick and DetectDiffDBtoOnline. The working copy passed in is the object
    /// whose Present_Value, Properties and SecurityRole this form assigns directly.
    /// </summary>
    public class FrmAnalogValue : Form, ISheetEditDP
    {
        /// <summary>
        /// Data point being edited. Its Properties string is the persisted form of everything held
        /// in m_oBAC, so every change made through m_oBAC must be followed by assigning
        /// BuildPropertyString back here, or the change is lost.
        /// </summary>
        private IBACnet_Object m_oWorkingCopy;
        private IGoObjectInfo m_IFinfo;
        private IDlgEditDP m_IFDlg;
        /// <summary>
        /// Parsed view of m_oWorkingCopy.Properties. UpdateDlgValue replaces it with a new
        /// instance, so no other object should keep a reference to an older instance.
        /// </summary>
        private Ixririo_BACnetXmlAtt m_oBAC;
        /// <summary>
        /// Fallback format for the analog cells, used by CreateMyGrid only when NKSfromDp yields
        /// null.
        /// </summary>
        private string m_strAnaFormat;
        /// <summary>
        /// Used as a set of feature keys whose edited value differs from the online value; only the
        /// present-value key is used here, and all stored values are null.
        /// </summary>
        private Hashtable m_tabDetectDiff;
        /// <summary>
        /// Hardware lookup that validates Modbus register numbers, supplies register limits and
        /// picks free holding registers.
        /// </summary>
        private IHwInfo m_IFHwInfo;

        public FrmAnalogValue(IXRIRIO.GrafPro.BACnet.IBACnet_Object oWorkingCopy, SaPluginInterface.IDlgEditDP IFDlg, SaPluginInterface.IGoObjectInfo IFinfo)
        {
            m_oWorkingCopy = oWorkingCopy;
            m_IFDlg = IFDlg;
            m_IFinfo = IFinfo;
            // The properties are parsed before InitializeComponent. The grid stays empty until the
            // Load event calls CreateMyGrid, so value updates arriving before then find no cells
            // and do nothing.
            m_oBAC = new Ixririo_BACnetXmlAtt(oWorkingCopy.Properties);
            m_tabDetectDiff = new System.Collections.Hashtable();
            m_IFHwInfo = new IXRIRIO.GrafPro.HwUtils.HwInfo();
            InitializeComponent();
        }

        /// <summary>
        /// Clears the edit-marker icons that cmsGrid_endCellEdit puts on changed rows. Called after
        /// Apply and when the form closes, so no marker outlives the change it flagged.
        /// </summary>
        protected void RemoveRowIcon()
        {
            foreach (CGridRow row in cmsGrid.rows)
            {
                if (row.icon != null)
                {
                    System.Drawing.Icon oldIcon = row.icon;
                    row.icon = null;
                }
            }
        }

        /// <summary>
        /// Online, the cell is created through the read-only helper, so the units row can only be
        /// edited offline; offline the editable variant is used.
        /// </summary>
        private CGridCell AddCell(SaProperty prop)
        {
            if (m_IFinfo.View.OnlineBetrieb())
                return MsGridUtils.AddCell_RO(cmsGrid, prop);

            return MsGridUtils.AddCell(cmsGrid, prop);
        }

        /// <summary>
        /// Writes a present value into the cell tagged for it. With bDoFormatValue, the text first
        /// goes through that cell's format object, if the cell has one.
        /// </summary>
        public void UpdatePresentValue(string strValue, bool bDoFormatValue)
        {
            UpdateMyValue(strValue, bDoFormatValue, "GrafPro.AnaVal_TextPresentValue");
        }
        /// <summary>
        /// ExtValue fills a raw value, a display text and a status text. The display text is
        /// formatted only when extraction succeeded, and the status text is always written
        /// unformatted.
        /// </summary>
        private void UpdateOnlineValue(CpsDpkt dp)
        {
            Int64 i64Value = 0;
            string strValue = null;
            string strStatus = null;
            bool bSuccess = dp.ExtValue(ref i64Value, ref strValue, ref strStatus);

            UpdateMyValue(strValue, bSuccess, "GrafPro.AnaVal_TextOnlineValue");
            UpdateMyValue(strStatus, false, "GrafPro.AnaVal_TextOnlineStatus");
        }
        /// <summary>
        /// Finds the target cell by tag. Formatting runs only when the caller asks for it and the
        /// cell's tag is an analog format object. Text-box and plain text cells receive the text;
        /// other cell types and a missing cell are left untouched.
        /// </summary>
        private void UpdateMyValue(string strValue, bool bDoFormatValue, string strTag)
        {
            CGridCell cell = MsGridUtils.FindCellByTag(cmsGrid, strTag) as CGridCell;
            if (cell != null)
            {
                if (bDoFormatValue && cell.tag != null && cell.tag is SaAnaTextBoxFormat)
                    strValue = ((SaTextBoxFormat)(cell.tag as SaAnaTextBoxFormat)).BuildFormattedString(strValue);

                if (cell is CGridTextBoxCell)
                    ((CGridTextBoxCell)cell).Value = strValue;
                else if (cell is CGridTextCell)
                    ((CGridTextCell)cell).Value = strValue;
            }
        }

        /// <summary>
        /// Derives the decimal-place count from a scroll step: the library default step, replaced
        /// by the working copy's own step when it is a formatting data point that has one. The
        /// result is nullable, and null makes CreateMyGrid fall back to m_strAnaFormat.
        /// </summary>
        protected int? NKSfromDp
        {
            get
            {
                KeyValuePair<string, double> kvScrollSchritt = GrafProScrollSchritte.GetDefaultScrollSchritt;
                
                var px_dp = m_oWorkingCopy as IFormatDpkt;
                if (px_dp != null && px_dp.ScrollSchritt != null)
                    kvScrollSchritt = (KeyValuePair<string, double>)px_dp.ScrollSchritt;

                return GrafProScrollSchritte.GetNKSfromScrollSchritt(kvScrollSchritt);
            }
        }

        /// <summary>
        /// Rebuilds the whole grid from m_oBAC and the working copy. It runs on load, after a
        /// scroll-step change and when the ModbusSlave flag flips. Headers come first, then rows in
        /// display order, then column widths, all between SuspendLayout and ResumeLayout so the
        /// grid lays out once at the end.
        /// </summary>
        private void CreateMyGrid()
        {
            CGridRow row = null;
            CGridCell cell = null;
            Globals.SuspendLayout(cmsGrid);
            bool bOnlineBetrieb = m_IFinfo.View.OnlineBetrieb();
            // True only when the point belongs to a CPU (id above zero) and is not an 'S' type. As
            // a result, 'S' points never get online columns, online cells or AdviseDP
            // registration.
            bool bCPU_active = ((m_IFinfo.GetHelperInstance.GetIdCPU(m_IFinfo.View.IFDoc, m_oWorkingCopy.Object_Identifier) > 0) && (m_oWorkingCopy.MyTyp != 'S'));
            uint uiAssocStatus = m_IFinfo.View.AssocByAdmin(m_oWorkingCopy.Object_Identifier);
            // If either of the two lowest association bits is set, the units and 'P' min/max rows
            // are made read-only, whatever the operating mode.
            bool bDefaultReadonly = ((uiAssocStatus & 3u) != 0); // Gruppenbild


                // A decimal-place count becomes a .NET fixed-point format string, for example 2
                // gives "F2". This one format is shared by every analog text box below, which is
                // why a scroll-step change rebuilds the whole grid.
                int? nkNksFromDp = NKSfromDp;
                string strFormat = (nkNksFromDp != null)
                    ? ("F" + nkNksFromDp.Value).ToString()
                    : m_strAnaFormat;

            // 1. Defaults
            MsGridUtils.SetDefault(cmsGrid);

            // 2. Spaltenköpfe
            MsGridUtils.Clear(cmsGrid);
            // MsGridUtils.Clear runs after SetDefault and before any header is added, so
            // rebuilding never duplicates columns.
            MsGridUtils.Alternate(cmsGrid, false);
            cmsGrid.Text = LangUtils.Translate("m_ctrl_EA_Bezeichnung");
            CGridColumnHeader gridColKonfigWert = new CGridColumnHeader();
            gridColKonfigWert.text = LangUtils.Translate("GrafPro.TextKonfWert");
            // This width holds only until optimizeColumnWidths runs at the end, after which column
            // 0 is set to 180.
            gridColKonfigWert.width = 230;   // CONTROL WIDTH
            cmsGrid.columnHeaders.Add(gridColKonfigWert);
            // The online and status columns use the same condition as the width fix-up for columns
            // 1 and 2 at the end. The two must stay in step, or indexing columnHeaders[1] there
            // would be out of range.
            if (m_oWorkingCopy.MyTyp == 'P' & bOnlineBetrieb & bCPU_active)
            {
                CGridColumnHeader gridColOnlineWert = new CGridColumnHeader();
                gridColOnlineWert.text = LangUtils.Translate("GrafPro.TextOnline");
                gridColOnlineWert.width = 130;   // CONTROL WIDTH
                cmsGrid.columnHeaders.Add(gridColOnlineWert);
                CGridColumnHeader gridColOnlineStatus = new CGridColumnHeader();
                gridColOnlineStatus.text = LangUtils.Translate("GrafPro.TextStatusOnline");
                gridColOnlineStatus.width = 100;   // CONTROL WIDTH
                cmsGrid.columnHeaders.Add(gridColOnlineStatus);
            }


            // 3. Zeilen
            cmsGrid.rows.Clear();


            // 4. Controls
            //     Erstmal die Zeichen aus der Zeiehenliste erfragen, danach die Controls aufbauen
            SaDimensionListe oSaDimensionListe = Globals.DimensionList as SaDimensionListe;
            // The valid dimension list fills the units combo box. The stored Units value is passed
            // through ChkAndTranslateDim before display, and cmsGrid_endCellEdit compares against
            // the same converted form.
            List<string> lsValidDim = oSaDimensionListe.GetStringList(true);
            string strUnits = oSaDimensionListe.ChkAndTranslateDim(m_oBAC.GetBACnetProp("Units"));
            cell = AddCell(FrmEditDlg.CreateSortedCBProp(false, "GrafPro.AnaVal_TextUnits", strUnits, lsValidDim));

            // The combo box takes its maximum length and allowed characters from the ZS_DIMENSION
            // character set. If that set is not found, neither limit is applied.
            if (cell != null & cell is CGridComboBoxCell)
            {
                SaZeichensatzListe oSaZeichensatzListe = Globals.Zeichensaetze as SaZeichensatzListe;
                SaZeichensatz oCharsSet = oSaZeichensatzListe["ZS_DIMENSION"];
                if (oCharsSet != null)
                {
                    ((CGridComboBoxCell)cell).maxLength = oCharsSet.MaxLen;
                    ((CGridComboBoxCell)cell).allowedChars = oCharsSet.ToCharArr();
                }
            }

            // Adds the units row's entries for the online columns when those columns exist.
            SF.AddOnlineColumns(cell, (bOnlineBetrieb & bCPU_active));


            // The units row is locked for grouped associations (bDefaultReadonly) even offline.
            if ((cell != null) && (bDefaultReadonly))
                GridTextCell.SetReadOnly(cell, true);


            // Initialwert (Scaleable Datenpunkt)
            if (m_oWorkingCopy.MyTyp == 'S')
            {
                // 'S' points show an initial value instead of a present value. It comes from the
                // IniValue property when present, otherwise from the symbol-table default for the
                // INIA key.
                string cp_initialvalue;
                if (!m_oBAC.GetBACnetProp(out cp_initialvalue, "IniValue"))
                    cp_initialvalue = SymbTabValue.GetDefaultValue("INIA=0.0");

                cell = GridTextCell.CreateAnaTextBox(cmsGrid, null, "GrafPro.AnaVal_InitialValue", cp_initialvalue, strFormat, bOnlineBetrieb);
                SF.AddOnlineColumns(cell, (bOnlineBetrieb & bCPU_active));
            }
      

            else // PresentValue-Datenpunkt
            {
                // Online-Parameter
                cell = GridTextCell.CreateAnaTextBox(cmsGrid, null, "GrafPro.AnaVal_TextPresentValue", m_oWorkingCopy.Present_Value.ToString(), strFormat, false);

              

                // Online value and status cells are created with the present-value cell as their
                // parent. The online cell starts with placeholder text until the first
                // UpdateOnlineValue call replaces it. Only in this state is the point registered
                // through AdviseDP, which ReadAdvisedDP in UpdateOnlineValue depends on.
                if (cell != null && bOnlineBetrieb & bCPU_active)
                {
                    CGridCell cellOnlineValue  = GridTextCell.CreateTextCell(cmsGrid, cell, "GrafPro.AnaVal_TextOnlineValue", " *** ", strFormat);
                    cellOnlineValue.foreColor = Registry.Daten.ColorOnlineValue;
                    cellOnlineValue.backColor = GridTextCell.ROW_COLOR_Background;
                    cellOnlineValue.selectable = true;
     
                    CGridCell cellValueStatus = GridTextCell.CreateAlphaNumTextBox(cmsGrid, cell, "GrafPro.AnaVal_TextOnlineStatus", "", "", 62, true);
                    cellValueStatus.foreColor = Registry.Daten.ColorOnlineValue;
                }

                //Register DP for detecting online changes!
                if (bOnlineBetrieb & bCPU_active)
                    m_IFDlg.AdviseDP(m_oWorkingCopy.Object_Identifier);
            }


            

            // Zeile
            MsGridUtils.Leerzeile(cmsGrid, false);


            // Sicherheitslevel DP
            KeyValuePair<string, int> spiSecLevel = ((IRoleDP)m_oWorkingCopy).SecurityRole;
            // The role list shows translated names, so the stored role key is translated as well
            // for the current entry to match. cmsGrid_endCellEdit maps the chosen text back by
            // translating each role key.
            cell =  GridTextCell.CreateListBoxCellWithAlignment(cmsGrid, null, "GrafPro.SecurityUserRole",  LangUtils.Translate(spiSecLevel.Key), GrafProSecurityRoles.GetTextRoles, bOnlineBetrieb, HorizontalAlignment.Left);
            
            // Alle Stellen, an denen eine Zeilengruppe endet, müssen diesen folgenden Aufruf haben!
            SF.AddOnlineColumns(cell, (bOnlineBetrieb & bCPU_active));

            // Zeile
            MsGridUtils.Leerzeile(cmsGrid, false);

            // 'S' points edit Min_Pres_Value and Max_Pres_Value under display-start and
            // display-end labels and also get limit rows. 'P' points get plain min/max rows that
            // honour bDefaultReadonly.
            if (m_oWorkingCopy.MyTyp == 'S')
            {   // Scaling-Anfang / Skaling-Ende
                // Each row passes bOnlineBetrieb to its creation helper, so the same row set
                // appears online and offline.
                cell = GridTextCell.CreateAnaTextBox(cmsGrid, null, "GrafPro.AnaVal_TextAnzeigeAnfang", m_oBAC.GetBACnetProp("Min_Pres_Value"), strFormat, bOnlineBetrieb);
                SF.AddOnlineColumns(cell, (bOnlineBetrieb & bCPU_active));

                cell = GridTextCell.CreateAnaTextBox(cmsGrid, null, "GrafPro.AnaVal_TextAnzeigeEnde", m_oBAC.GetBACnetProp("Max_Pres_Value"), strFormat, bOnlineBetrieb);
                SF.AddOnlineColumns(cell, (bOnlineBetrieb & bCPU_active));


                // The scroll-step row appears only when the working copy carries its own step.
                // Editing it changes the decimal places of all analog cells.
                var px_dp = m_oWorkingCopy as IFormatDpkt;
                if (px_dp != null && px_dp.ScrollSchritt != null)
                {
                    KeyValuePair<string, double> kvScrollSchritt = (KeyValuePair<string, double>)px_dp.ScrollSchritt;

                    cell = GridTextCell.CreateListBoxCellWithAlignment(cmsGrid, null, "GrafPro.ScollSchritt",
                        kvScrollSchritt.Key, GrafProScrollSchritte.GetTextScrollSchritte, bOnlineBetrieb, HorizontalAlignment.Left);
                    SF.AddOnlineColumns(cell, (bOnlineBetrieb & bCPU_active));
                }

                // Zeile
                MsGridUtils.Leerzeile(cmsGrid, false);

                // Freigabe Schwellwert
                cell = GridTextCell.CreateCheckBox(cmsGrid, null, "GrafPro.TextLimitEnable", GpConvert.ToBool(m_oBAC.GetBACnetProp("Limit_Enable")), bOnlineBetrieb);
                SF.AddOnlineColumns(cell, (bOnlineBetrieb & bCPU_active));

                // Unteren Grenzwert
                cell = GridTextCell.CreateAnaTextBox(cmsGrid, null, "GrafPro.AnaVal_TextLowLimit", m_oBAC.GetBACnetProp("Low_Limit"), strFormat, bOnlineBetrieb);
                SF.AddOnlineColumns(cell, (bOnlineBetrieb & bCPU_active));

                // Oberen Grenzwert
                cell = GridTextCell.CreateAnaTextBox(cmsGrid, null, "GrafPro.AnaVal_TextHighLimit", m_oBAC.GetBACnetProp("High_Limit"), strFormat, bOnlineBetrieb);
                SF.AddOnlineColumns(cell, (bOnlineBetrieb & bCPU_active));
            }
            else
            {       // 2016-02-22
                    // Min_Present_Value in Edit-Dialog einbinden
                    // ------------------------------------------------------------------
                    // Min_Pres_Value
                cell = GridTextCell.CreateAnaTextBox(cmsGrid, null, "GrafPro.AnaVal_TextMinPresValue", m_oBAC.GetBACnetProp("Min_Pres_Value"), strFormat, bOnlineBetrieb);
                SF.AddOnlineColumns(cell, (bOnlineBetrieb & bCPU_active));
                // The 'P' min/max rows are locked for grouped associations, just like the units
                // row.
                if (cell != null & bDefaultReadonly)
                    GridTextCell.SetReadOnly(cell, true);

                // Max_Pres_Value
                cell = GridTextCell.CreateAnaTextBox(cmsGrid, null, "GrafPro.AnaVal_TextMaxPresValue", m_oBAC.GetBACnetProp("Max_Pres_Value"), strFormat, bOnlineBetrieb);
                SF.AddOnlineColumns(cell, (bOnlineBetrieb & bCPU_active));
                if (cell != null & bDefaultReadonly)
                    GridTextCell.SetReadOnly(cell, true);
                

                var px_dp = m_oWorkingCopy as IFormatDpkt;
                if (px_dp != null && px_dp.ScrollSchritt != null)
                {
                    // The cast is safe to take here because the null check just above confirmed a
                    // step object exists.
                    KeyValuePair<string, double> kvScrollSchritt = (KeyValuePair<string, double>)px_dp.ScrollSchritt;

                    cell = GridTextCell.CreateListBoxCellWithAlignment(cmsGrid, null, "GrafPro.ScollSchritt",
                        kvScrollSchritt.Key, GrafProScrollSchritte.GetTextScrollSchritte, bOnlineBetrieb, HorizontalAlignment.Left);
                    SF.AddOnlineColumns(cell, (bOnlineBetrieb & bCPU_active));
                }

                // Zeile
                MsGridUtils.Leerzeile(cmsGrid, false);


            }


            // Scaleable Zeug
            if (m_oWorkingCopy.MyTyp == 'S')
            {
                // Zeile
                MsGridUtils.Leerzeile(cmsGrid, false);

                // Archivierung aktiv?
                cell = GridTextCell.CreateCheckBox(cmsGrid, null, "GrafPro.Arch", GpConvert.ToBool(m_oBAC.GetBACnetProp("Arch")), bOnlineBetrieb);
                // The archiving checkbox is shown for 'S' points only. Enabling it in
                // cmsGrid_endCellEdit also fills an empty interval.
                SF.AddOnlineColumns(cell, (bOnlineBetrieb & bCPU_active));

                // Archivierung: Minimaler Zeitabstand
                var cp_ArchCycleTime = m_oBAC.GetBACnetProp("ArchTimeCycle");
                // Standardwert ermitteln
                int nkArchTimeCycle = (cp_ArchCycleTime.Length > 0)
                    ? GpConvert.ToInt(cp_ArchCycleTime)
                    : GpConvert.ToInt(SymTab.SymbTabValue.GetDefaultValue("ARCH=10"));

                // The interval is the stored ArchTimeCycle when it is non-empty, otherwise the
                // symbol-table default for the ARCH key. The spinner accepts 1 to 999.
                cell = GridTextCell.CreateNumericUpDownCell(cmsGrid, null, "GrafPro.ArchTime", nkArchTimeCycle, 1, 999, bOnlineBetrieb);
                SF.AddOnlineColumns(cell, (bOnlineBetrieb & bCPU_active));
            }


            // Zeile: GLT-Archivierung
            MsGridUtils.Leerzeile(cmsGrid, false);

            // GLT-Archivierung aktiv?
            cell = GridTextCell.CreateCheckBox(cmsGrid, null, "GrafPro.ArchGLT", GpConvert.ToBool(m_oBAC.GetBACnetProp("ArchGLT")), bOnlineBetrieb);
            SF.AddOnlineColumns(cell, (bOnlineBetrieb & bCPU_active));

            // GLT-Archivierung: Minimale Änderung
            string cp_ArchGLTdeadband = m_oBAC.Have_ArchDeadBand ? m_oBAC.GetBACnetProp("ArchDeadBand") : "1.0";
            // Without an ArchDeadBand property the cell shows 1.0. Nothing is written to the
            // properties until the user commits an edit of this cell.
            cell = GridTextCell.CreateAnaTextBox(cmsGrid, null, "GrafPro.ArchGLTdeadband", cp_ArchGLTdeadband, strFormat, bOnlineBetrieb);
            SF.AddOnlineColumns(cell, (bOnlineBetrieb & bCPU_active));


            // Zeile: Export aktiv
            MsGridUtils.Leerzeile(cmsGrid, false);

            // Export aktiv?
            cell = GridTextCell.CreateCheckBox(cmsGrid, null, "GrafPro.TextExport", GpConvert.ToBool(m_oBAC.GetBACnetProp("Export")), bOnlineBetrieb);
            // The Export checkbox is the one row UpdateDlgValue refreshes in place when the
            // properties change elsewhere.
            SF.AddOnlineColumns(cell, (bOnlineBetrieb & bCPU_active));


            // ModBus
            bool? oModbusDetection =
                m_IFinfo.GetHelperInstance.IsModbusSlaveCPU(m_IFinfo.View.IFDoc, m_oWorkingCopy.Object_Identifier);

               
            // A null answer from IsModbusSlaveCPU counts as false. Modbus rows appear only when
            // the CPU is a Modbus slave and the point's own ModbusSlave property is set.
            bool IsModbusSlaveCPU = ((oModbusDetection != null) && oModbusDetection.HasValue) ? oModbusDetection.Value : false;
            bool bModbusSlave = GpConvert.ToBool(m_oBAC.GetBACnetProp("ModbusSlave"));
            if (IsModbusSlaveCPU && bModbusSlave)
            {
                // Zeile
                MsGridUtils.Leerzeile(cmsGrid, false);


                // Tracks whether the default-filling below changed m_oBAC. Those changes must be
                // serialized before GetMinMaxReg reads m_oWorkingCopy.Properties further down.
                bool bPropsModified = false; // aktuellen WorkingCopy-Zustand

                // Skalierungsdefault bereitstellen
                if (!m_oBAC.IsBACnetPropAvailable("ModbusSkal"))
                {
                    // Missing scaling and range properties get defaults of "10" and "0" in m_oBAC;
                    // existing values are kept.
                    m_oBAC.SetBACnetProp("10", "ModbusSkal");
                    bPropsModified = true;
                }

                // Adressbereichsdefault bereitstellen
                if (!m_oBAC.IsBACnetPropAvailable("ModbusErw"))
                {
                    m_oBAC.SetBACnetProp("0", "ModbusErw");
                    bPropsModified = true;
                }

                // The extended-range flag controls which range GetNextFreeHolding searches when a
                // register has to be chosen.
                bool bAdressbereichErweitert = (GpConvert.ToBool(m_oBAC.GetBACnetProp("ModbusErw")));

                uint uiCPUId = m_IFinfo.GetHelperInstance.GetIdCPU(m_IFinfo.View.IFDoc, m_oWorkingCopy.Object_Identifier);
                uint uiObjId = m_oWorkingCopy.Object_Identifier;
                var cp_props = m_oWorkingCopy.Properties;

                // A missing ModbusReg property leaves the register at 0, which the check below
                // treats as unset.
                string strModbusRegContent = "";
                int ncModbusReg = 0;
                if (m_oBAC.GetBACnetProp(out strModbusRegContent, "ModbusReg"))
                    ncModbusReg = GpConvert.ToInt(strModbusRegContent);

                // Register neu vergeben, wenn der Registerbereich ungültig geworden ist
                bool bRegisterOk = false;
                // IsValid is consulted only for positive register numbers; zero or negative counts
                // as invalid without asking.
                if (ncModbusReg > 0)
                    bRegisterOk = m_IFHwInfo.IsValid(uiCPUId, uiObjId, ncModbusReg, cp_props);
               

                // A new register is allocated when the stored one is unset or rejected, for
                // example a stored 0 or a register IsValid refuses for this CPU and object. The
                // newly chosen holding register is written straight into m_oBAC.
                if ((ncModbusReg <= 0) || !bRegisterOk)
                {
                    ncModbusReg = m_IFHwInfo.GetNextFreeHolding(uiCPUId, uiObjId, bAdressbereichErweitert);
                    strModbusRegContent = ncModbusReg.ToString();
                    m_oBAC.SetBACnetProp(strModbusRegContent, "ModbusReg");
                    bPropsModified = true;
                }



                // Propertydaten an WorkingCopy zurückhängen
                if (bPropsModified)
                {
                    // Writes the filled-in defaults back and enables Apply. Opening the form on a
                    // point without Modbus settings therefore already counts as a change.
                    m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                    m_IFDlg.ApplyButton(true);
                }

                // Zell-Darstellung für ModbusReg erstellen
                int nUserMinValue = 0;
                int nUserMaxValue = 0;
                // The register is read back from m_oBAC after any allocation above. The spinner
                // runs from 1 to the maximum reported by GetMinMaxReg.
                m_IFHwInfo.GetMinMaxReg(uiObjId, m_oWorkingCopy.Properties, out nUserMinValue, out nUserMaxValue);

                ncModbusReg = GpConvert.ToInt(m_oBAC.GetBACnetProp("ModbusReg"));
                cell = GridTextCell.CreateNumericUpDownCell(cmsGrid, null, "GrafPro.ModbusReg", ncModbusReg, 1, nUserMaxValue, bOnlineBetrieb);
                SF.AddOnlineColumns(cell, (bOnlineBetrieb & bCPU_active));



                string strModbusSkal = m_oBAC.GetBACnetProp("ModbusSkal");
                // A ModbusSkal that exists but is blank becomes "1". A missing one was already
                // filled with "10" above.
                if (strModbusSkal == "")
                {
                    strModbusSkal = "1";
                    m_oBAC.SetBACnetProp(strModbusSkal, "ModbusSkal");
                    bPropsModified = true;
                }
                // The scaling choices are fixed decades from 0.001 to 1000, and the stored text is
                // preselected.
                List<string> aIntervalle = ListUtils.MakeGenericList("0.001, 0.01, 0.1, 1, 10, 100, 1000");
                cell = GridTextCell.CreateListBoxCell(cmsGrid, null, "GrafPro.ModbusSkal", strModbusSkal, aIntervalle, false);
                SF.AddOnlineColumns(cell, (bOnlineBetrieb & bCPU_active));

                // 1. bits für erweiterten Adressbereich
                bAdressbereichErweitert = GpConvert.ToBool(m_oBAC.GetBACnetProp("ModbusErw"));
                // The extended-range flag is re-read after the defaults were filled, so the
                // checkbox shows the stored state.
                cell = GridTextCell.CreateCheckBox(cmsGrid, null, "GrafPro.ModbusErw", bAdressbereichErweitert, bOnlineBetrieb);
                SF.AddOnlineColumns(cell, (bOnlineBetrieb & bCPU_active));




                // Slave-Kategorie als Textfeld anzeigen und editierbar machen

                SaValidCharSet oValidChr = Registry.Daten.GetValidCharset("ZS_NAME_PROJ");
                // The slave category is free text limited to the ZS_NAME_PROJ character set.
                string strModbusSlaveKat = m_oBAC.GetBACnetProp("ModbusSlaveKat");

                cell = GridTextCell.CreateAlphaNumTextBox(cmsGrid, null, "GrafPro.ModbusSlaveKat", strModbusSlaveKat, oValidChr.Value, 12, bOnlineBetrieb);
                SF.AddOnlineColumns(cell, (bOnlineBetrieb & bCPU_active));
            }

            // optimizeColumnWidths runs first so the fixed widths below override its result for
            // these columns.
            cmsGrid.optimizeColumnWidths();
            cmsGrid.columnHeaders[0].width = 180;   // CONTROL WIDTH
            if (m_oWorkingCopy.MyTyp == 'P' & bOnlineBetrieb & bCPU_active)
            {

                cmsGrid.columnHeaders[1].width = 130;   // CONTROL WIDTH
                cmsGrid.columnHeaders[2].width = 100;   // CONTROL WIDTH
            }
            // A dummy column filled with the grid's back colour is added and then stretched, so it
            // takes up the remaining width.
            cmsGrid.addDummyColumn(cmsGrid.BackColor);
            cmsGrid.extendLastColumn();

            Globals.ResumeLayout(cmsGrid);
        }
        /// <summary>
        /// The grid is built on Load rather than in the constructor, once the form's controls
        /// exist.
        /// </summary>
        private void FrmAnalogValue_Load(object sender, EventArgs e)
        {
            CreateMyGrid();
        }
        /// <summary>
        /// Removes leftover edit markers when the form closes.
        /// </summary>
        private void FrmAnalogValue_FormClosed(object sender, FormClosedEventArgs e)
        {
            RemoveRowIcon();
        }

        /// <summary>
        /// Set by myEditCtrlKeyDown and reset each time a new editor is created, so it reflects
        /// only the current edit.
        /// </summary>
        private bool m_bReturnPressed;
        /// <summary>
        /// Runs whenever the grid creates an editor for a cell. It resets the Return flag, lets
        /// format-tagged cells configure the editor control, and hooks KeyDown so Return presses
        /// during this edit are recorded.
        /// </summary>
        private void cmsGrid_editControlCreated(object sender, CMSGrid.CControlCreatedEventArgs args)
        {
            m_bReturnPressed = false;
            CGridCell cell = sender as CGridCell;
            if (cell != null && cell.tag != null && cell.tag is SaTextBoxFormat)
                ((SaTextBoxFormat)(cell.tag as SaTextBoxFormat)).InitTextBox(args.control);

            // Handler registrieren, um die <Return>-Taste erkennen zu können
            args.control.KeyDown += new System.Windows.Forms.KeyEventHandler(myEditCtrlKeyDown);
        }
        private void myEditCtrlKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
                m_bReturnPressed = true;
        }

        /// <summary>
        /// On a right-click in online operation with no row selected, the focused cell's tag sets
        /// the menu item text. The text is empty by default and gets the take-over wording only for
        /// the present-value cell.
        /// </summary>
        private void cmsGrid_MouseUp(object sender, MouseEventArgs e)
        {
            if (sender != null && e != null && sender is CMSGrid &&
                     e.Button == MouseButtons.Right)
            {
                bool bOnlineBetrieb = m_IFinfo.View.OnlineBetrieb();
                if (bOnlineBetrieb)
                {
                    if (cmsGrid.selectedRow == null)
                    {
                        CGridCell cell = MsGridUtils.FindFocusedCell(cmsGrid);
                        if (cell != null && cell.tag != null)
                        {
                            string strTag = cell.tag.ToString();

                            toolStripMenuItem.Text = "";
                            if (strTag == "GrafPro.AnaVal_TextPresentValue")
                            {
                                toolStripMenuItem.Text = "Onlinewert des Parameter übernehmen";
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Handles every committed cell edit, and the sender is the edited cell. Setting e.Cancel
        /// rejects the edit; this happens on failed validation, unknown tags, some no-change cases
        /// and any exception. Analog text cells are dispatched on their format tag's text, other
        /// cells on their tag string. An accepted change usually writes the normalized value back
        /// into the cell, stores it in m_oBAC, serializes into m_oWorkingCopy.Properties, calls
        /// UpdateBACnetEditFrm and enables Apply.
        /// </summary>
        private void cmsGrid_endCellEdit(object sender, CancelEventArgs e)
        {
            // An edit that is already cancelled when this handler runs is left unchanged.
            if (e.Cancel)
                return;

            try
            {
                CGridCell cell = sender as CGridCell;
                if (cell != null && cell.tag != null)
                {
                    if (cell.tag is SaAnaTextBoxFormat)
                    {
                        // The entered text is normalized through the cell's format first. All
                        // comparisons and stored values below use this formatted text, so input
                        // that formats to the stored text counts as unchanged.
                        string strTag = cell.tag.ToString();
                        // Gültigkeit des Eingabewertes überprüfen
                        string strCellValue = ((SaTextBoxFormat)(cell.tag as SaAnaTextBoxFormat)).BuildFormattedString(((CGridTextBoxCell)cell).Value);

                        if (strTag == "GrafPro.AnaVal_TextMinPresValue")
                        {
                            // A new minimum above the stored maximum is refused. Otherwise a
                            // present value below the new minimum is raised to it: with maximum
                            // 100 and present value 5, entering 10 sets the present value to 10
                            // and refreshes its cell.
                            double dMin = GpConvert.ToDouble(strCellValue);
                            double dMax = GpConvert.ToDouble(m_oBAC.GetBACnetProp("Max_Pres_Value"));
                            if (dMin > dMax)
                            {
                                MessageBoxSa.Show(LangUtils.Translate("GrafPro.EditVal_TextMinGreaterMax"));
                                e.Cancel = true;
                                return;
                            }

                            // da der PV-Wert außerhalbt der angegebenen Limits liegen kann!
                            if (dMin > (double)m_oWorkingCopy.Present_Value)
                            {
                                m_oWorkingCopy.Present_Value = dMin;
                                UpdatePresentValue(m_oWorkingCopy.Present_Value.ToString(), true);
                            }

                            // setzen des MIN_Properties - Wertes
                            string strProperty = m_oBAC.GetBACnetProp("Min_Pres_Value");
                            // The property, the cell and the sibling forms are updated only when
                            // the formatted text differs from what is stored.
                            if (strProperty != strCellValue)
                            {
                                ((CGridTextBoxCell)cell).Value = strCellValue;
                                m_oBAC.SetBACnetProp(strCellValue, "Min_Pres_Value");
                                m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                                m_IFDlg.UpdateBACnetEditFrm();
                                m_IFDlg.ApplyButton(true);
                            }
                        }
                        else if (strTag ==  "GrafPro.AnaVal_TextMaxPresValue")
                        {
                            // This mirrors the minimum branch. A new maximum below the stored
                            // minimum is refused, and a present value above it is lowered: with
                            // minimum 0 and present value 80, entering 50 sets the present value
                            // to 50.
                            double dMax = GpConvert.ToDouble(strCellValue);
                            double dMin = GpConvert.ToDouble(m_oBAC.GetBACnetProp("Min_Pres_Value"));
                            if (dMax < dMin)
                            {
                                MessageBoxSa.Show(LangUtils.Translate("GrafPro.EditVal_TextMaxLowerMin"));
                                e.Cancel = true;    // 2016-026 - Es darf nicht weitergewechselt werden in Focus
                                return;
                            }

                            if (dMax < (double)m_oWorkingCopy.Present_Value)
                            {
                                m_oWorkingCopy.Present_Value = dMax;
                                UpdatePresentValue(m_oWorkingCopy.Present_Value.ToString(), true);
                            }

                            string strProperty = m_oBAC.GetBACnetProp("Max_Pres_Value");
                            if (strProperty != strCellValue)
                            {
                                ((CGridTextBoxCell)cell).Value = strCellValue;
                                m_oBAC.SetBACnetProp(strCellValue, "Max_Pres_Value");
                                m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                                m_IFDlg.UpdateBACnetEditFrm();
                                m_IFDlg.ApplyButton(true);
                            }
                        }
                        else if (strTag == "GrafPro.AnaVal_TextAnzeigeAnfang")
                        {
                            // The display start for 'S' points is stored into Min_Pres_Value and
                            // checked only against the maximum. No present value is adjusted,
                            // because 'S' points have no present-value row.
                            double dVal = GpConvert.ToDouble(strCellValue);
                            double dMax = GpConvert.ToDouble(m_oBAC.GetBACnetProp("Max_Pres_Value"));
                            if (dVal > dMax)
                            {
                                MessageBoxSa.Show(LangUtils.Translate("GrafPro.EditVal_TextMinGreaterMax"));
                                e.Cancel = true;
                                return;
                            }

                            string strProperty = m_oBAC.GetBACnetProp("Min_Pres_Value");
                            if (strProperty != strCellValue)
                            {
                                ((CGridTextBoxCell)cell).Value = strCellValue;
                                m_oBAC.SetBACnetProp(strCellValue, "Min_Pres_Value");
                                m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                                m_IFDlg.UpdateBACnetEditFrm();
                                m_IFDlg.ApplyButton(true);
                            }
                        }
                        else if (strTag == "GrafPro.AnaVal_TextAnzeigeEnde")
                        {
                            // The display end for 'S' points is stored into Max_Pres_Value and
                            // refused when it lies below the stored minimum.
                            double dVal = GpConvert.ToDouble(strCellValue);
                            double dMin = GpConvert.ToDouble(m_oBAC.GetBACnetProp("Min_Pres_Value"));
                            if (dVal < dMin)
                            {
                                MessageBoxSa.Show(LangUtils.Translate("GrafPro.EditVal_TextMaxLowerMin"));
                                e.Cancel = true;
                                return;
                            }

                            string strProperty = m_oBAC.GetBACnetProp("Max_Pres_Value");
                            if (strProperty != strCellValue)
                            {
                                ((CGridTextBoxCell)cell).Value = strCellValue;
                                m_oBAC.SetBACnetProp(strCellValue, "Max_Pres_Value");
                                m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                                m_IFDlg.UpdateBACnetEditFrm();
                                m_IFDlg.ApplyButton(true);
                            }
                        }
                        else if (strTag == "GrafPro.AnaVal_TextLowLimit")
                        {
                            // A low limit above the stored high limit is refused; equal limits are
                            // accepted.
                            double dVal = GpConvert.ToDouble(strCellValue);
                            double dHigh = GpConvert.ToDouble(m_oBAC.GetBACnetProp("High_Limit"));
                            if (dHigh < dVal)
                            {
                                MessageBoxSa.Show(LangUtils.Translate("GrafPro.EditVal_TextMinGreaterMax"));
                                e.Cancel = true;
                                return;
                            }

                            string strProperty = m_oBAC.GetBACnetProp("Low_Limit");
                            if (strProperty != strCellValue)
                            {
                                ((CGridTextBoxCell)cell).Value = strCellValue;
                                m_oBAC.SetBACnetProp(strCellValue, "Low_Limit");
                                m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                                m_IFDlg.UpdateBACnetEditFrm();
                                m_IFDlg.ApplyButton(true);
                            }
                        }
                        else if (strTag == "GrafPro.AnaVal_TextHighLimit")
                        {
                            // A high limit below the stored low limit is refused; equal limits are
                            // accepted.
                            double dVal = GpConvert.ToDouble(strCellValue);
                            double dLow = GpConvert.ToDouble(m_oBAC.GetBACnetProp("Low_Limit"));
                            if (dVal < dLow)
                            {
                                MessageBoxSa.Show(LangUtils.Translate("GrafPro.EditVal_TextMaxLowerMin"));
                                e.Cancel = true;
                                return;
                            }

                            string strProperty = m_oBAC.GetBACnetProp("High_Limit");
                            if (strProperty != strCellValue)
                            {
                                ((CGridTextBoxCell)cell).Value = strCellValue;
                                m_oBAC.SetBACnetProp(strCellValue, "High_Limit");
                                m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                                m_IFDlg.UpdateBACnetEditFrm();
                                m_IFDlg.ApplyButton(true);
                            }
                        }
                        else if (strTag == "GrafPro.AnaVal_TextPresentValue")
                        {
                            // Clamps the input only against bounds that exist as properties,
                            // checking the maximum first. With Min_Pres_Value 0 and Max_Pres_Value
                            // 100, entering 150 stores 100 and entering -5 stores 0. Without a
                            // Max_Pres_Value property, 150 is kept.
                            double dMin = GpConvert.ToDouble(m_oBAC.GetBACnetProp("Min_Pres_Value"));
                            double dMax = GpConvert.ToDouble(m_oBAC.GetBACnetProp("Max_Pres_Value"));
                            double dVal = GpConvert.ToDouble(strCellValue);

                            double dNewVal = dVal;
                            if (m_oBAC.Have_Max_Pres_Value && dVal > dMax)
                                dNewVal = dMax;
                            else if (m_oBAC.Have_Min_Pres_Value && dVal < dMin)
                                dNewVal = dMin;

                            // Old and new values are compared in formatted form. A change too
                            // small to show in the configured decimals counts as no change and
                            // cancels the edit.
                            string strNewVal = ((SaAnaTextBoxFormat)(cell.tag as SaAnaTextBoxFormat)).BuildFormattedString(dNewVal);
                            string strOldVal = ((SaAnaTextBoxFormat)(cell.tag as SaAnaTextBoxFormat)).BuildFormattedString((double)m_oWorkingCopy.Present_Value);
                            if (strOldVal != strNewVal)
                            {
                                m_oWorkingCopy.Present_Value = dNewVal;
                                UpdatePresentValue(m_oWorkingCopy.Present_Value.ToString(), true);

                                // The change time is stored as a Unix timestamp string taken from
                                // the current local time.
                                m_oWorkingCopy.Present_Value_Changed = TimeUtils.GetUnixTimeStamp(DateTime.Now).ToString();

                                // Anzeige, dass geänderte Werte übernommen werden sollen
                                if (m_IFinfo.View.OnlineBetrieb())  // nur bei Onlinebetrieb als verändert markieren!
                                {
                                    // Online only, the row gets an edit icon and the present-value
                                    // key enters m_tabDetectDiff. The icon stays until
                                    // RemoveRowIcon runs; the key stays until UpdateOnlineValue
                                    // sees matching values.
                                    cell.parentRow.icon = IXRIRIO.E33_Utils.ImageLib.GProIcon("16_EditElement");
                                    if (!m_tabDetectDiff.ContainsKey((uint)SaDptFeatures.PresentValueCDpt))
                                        m_tabDetectDiff.Add((uint)SaDptFeatures.PresentValueCDpt, null);
                                }

                                m_IFDlg.ApplyButton(true);
                            }
                            else
                                e.Cancel = true;
                        }
                        else if (strTag == "GrafPro.AnaVal_InitialValue")
                        {
                            // 2016-01-28 Generischer Initvalue-Datapoint
                            string strProperty = m_oBAC.GetBACnetProp("IniValue");
                            // The initial value is stored without any range check against min or
                            // max.
                            if (strProperty != strCellValue)
                            {
                                ((CGridTextBoxCell)cell).Value = strCellValue;
                                m_oBAC.SetBACnetProp(strCellValue, "IniValue");
                                m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                                m_IFDlg.UpdateBACnetEditFrm();
                                m_IFDlg.ApplyButton(true);
                            }
                        }
                        else if (strTag == "GrafPro.ArchGLTdeadband")
                        {
                            // Values above the fixed upper bound or below zero are refused; zero
                            // itself is accepted.
                            double dVal = GpConvert.ToDouble(strCellValue);
                            double dMax = 99999.8984375;
                            if (dVal > dMax)
                            {
                                MessageBoxSa.Show(LangUtils.Translate("GrafPro.EditVal_TextValGreaterMax"));
                                e.Cancel = true;
                                return;
                            }
                            else if (dVal < 0)
                            {
                                MessageBoxSa.Show(LangUtils.Translate("GrafPro.EditVal_TextLower0NotAllowed"));
                                e.Cancel = true;
                                return;
                            }

                            string strProperty = m_oBAC.GetBACnetProp("ArchDeadBand");
                            if (strProperty != strCellValue)
                            {
                                ((CGridTextBoxCell)cell).Value = strCellValue;
                                m_oBAC.SetBACnetProp(strCellValue, "ArchDeadBand");
                                m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                                m_IFDlg.UpdateBACnetEditFrm();
                                m_IFDlg.ApplyButton(true);
                            }
                        }
                        else
                            e.Cancel = true;
                    }
                    else
                    {
                        // Non-analog cells carry a plain tag. Each branch compares the cell with
                        // the stored property and writes only when they differ.
                        string strCell = cell.tag.ToString();
                        if (strCell == "GrafPro.AnaVal_TextUnits")  // 2016-01-29 // "Einheit"
                        {
                            // Globals.DimensionList is cast without a null check, so it must be an
                            // SaDimensionListe here, just as in CreateMyGrid.
                            var dimList = Globals.DimensionList as SaDimensionListe;  // ist sichergestellt, dass es eine SaDimensionListe-Liste ist!!!

                            string strOldUnits = dimList.ChkAndTranslateDim(m_oBAC.GetBACnetProp("Units"));
                            string strNewValue = MsGridUtils.UpdateValue(cell);

                            // AddDim turns the typed text into an entry of the shared dimension
                            // list. Its ToString is compared with the converted stored units, and
                            // its Text is what gets stored. An unchanged unit cancels the edit.
                            SaDimension newUnit = dimList.AddDim(strNewValue);
                            if (newUnit.ToString() != strOldUnits)
                            {
                                m_oBAC.SetBACnetProp(newUnit.Text, "Units");
                                m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                                m_IFDlg.UpdateBACnetEditFrm();
                                m_IFDlg.ApplyButton(true);
                            }
                            else
                                e.Cancel = true;

                        }
                        else if (strCell == "GrafPro.TextLimitEnable")  // 2016-01-29 // "Limit freigeben"
                        {
                            // Checkbox flags are stored as "1" or "0" and compared after
                            // GpConvert.ToBool, so any stored text that converts to the same
                            // boolean counts as unchanged.
                            bool bLimitEnable = ((CGridCheckBoxCell)cell).Value;
                            bool limit_enable = GpConvert.ToBool(m_oBAC.GetBACnetProp("Limit_Enable"));

                            if (limit_enable != bLimitEnable)
                            {
                                ((CGridCheckBoxCell)cell).Value = bLimitEnable;
                                m_oBAC.SetBACnetProp(bLimitEnable ? "1" : "0", "Limit_Enable");
                                m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                                m_IFDlg.UpdateBACnetEditFrm();
                                m_IFDlg.ApplyButton(true);
                            }
                        }
                        else if (strCell == "GrafPro.TextExport")  // 2016-01-29 // "Export"
                        {
                            bool bExportEnable = ((CGridCheckBoxCell)cell).Value;
                            bool export = GpConvert.ToBool(m_oBAC.GetBACnetProp("Export"));

                            if (export != bExportEnable)
                            {
                                ((CGridCheckBoxCell)cell).Value = bExportEnable;
                                m_oBAC.SetBACnetProp(bExportEnable ? "1" : "0", "Export");
                                m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                                m_IFDlg.UpdateBACnetEditFrm();
                                m_IFDlg.ApplyButton(true);
                            }
                        }
                        else if (strCell == "GrafPro.Arch")  // 2016-01-29 // "Archivierung aktvieren"
                        {
                            bool bArchEnable = ((CGridCheckBoxCell)cell).Value;
                            bool bartchivierung = GpConvert.ToBool(m_oBAC.GetBACnetProp("Arch"));

                            if (bartchivierung != bArchEnable)
                            {
                                ((CGridCheckBoxCell)cell).Value = bArchEnable;
                                m_oBAC.SetBACnetProp(bArchEnable ? "1" : "0", "Arch");
                                // Enabling archiving with an empty or blank ArchTimeCycle also
                                // stores the symbol-table default, so the property matches what
                                // the interval row already shows.
                                if (bArchEnable)
                                {
                                    // falls ArchTimeCycle = "", setze minimale Zeitabstandeinstellung
                                    if (m_oBAC.GetBACnetProp("ArchTimeCycle").Trim().Length == 0)
                                    {
                                        // holt den Standardwert für die Archivierung
                                        int nArchTimeCycle = GpConvert.ToInt(
                                            SymTab.SymbTabValue.GetDefaultValue("ARCH=10"));
                                        m_oBAC.SetBACnetProp(nArchTimeCycle.ToString(), "ArchTimeCycle");
                                    }
                                }
                                m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                                m_IFDlg.UpdateBACnetEditFrm();
                                m_IFDlg.ApplyButton(true);
                            }
                        }
                        else if (strCell == "GrafPro.ArchTime")     // 2016-01-29 // Zeit in ArchTimeCycle
                        {
                            // damit keine Cast-Warnung beim Compilieren erscheint...
                            int nArchTime = Convert.ToInt32(((CGridNumericUpDownCell)cell).Value);
                            // The interval is stored as its integer text and written only when it
                            // differs from the stored integer.
                            int archTimeCycle = GpConvert.ToInt(m_oBAC.GetBACnetProp("ArchTimeCycle"));
                            if (archTimeCycle != nArchTime)
                            {
                                ((CGridNumericUpDownCell)cell).Value = nArchTime;
                                m_oBAC.SetBACnetProp(nArchTime.ToString(), "ArchTimeCycle");
                                m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                                m_IFDlg.UpdateBACnetEditFrm();
                                m_IFDlg.ApplyButton(true);
                            }
                        }
                        else if (strCell == "GrafPro.ArchGLT")  // 2016-01-29 // "GLT-Archivierung aktiv"
                        {
                            bool bArchEnable = ((CGridCheckBoxCell)cell).Value;
                            bool bartchivierung = GpConvert.ToBool(m_oBAC.GetBACnetProp("ArchGLT"));

                            if (bartchivierung != bArchEnable)
                            {
                                ((CGridCheckBoxCell)cell).Value = bArchEnable;
                                m_oBAC.SetBACnetProp(bArchEnable ? "1" : "0", "ArchGLT");
                                m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                                m_IFDlg.UpdateBACnetEditFrm();
                                m_IFDlg.ApplyButton(true);
                            }
                        }
                        else if (strCell == "GrafPro.ModbusReg")    // 2016-01-29 // Modbus-Register
                        {
                            // The register is validated against the current properties before
                            // anything is stored. An invalid number turns the cell red, disables
                            // OK and Apply, and leaves ModbusReg unchanged, so the dialog cannot
                            // be confirmed until a valid register is entered. A valid number
                            // restores the background and re-enables OK.
                            decimal nRegVal = ((CGridNumericUpDownCell)cell).Value;

                            var cp_object_id = m_oWorkingCopy.Object_Identifier;
                            var m_onlineCPUId = m_IFinfo.GetHelperInstance.GetIdCPU(m_IFinfo.View.IFDoc, m_oWorkingCopy.Object_Identifier);
                            var m_props = m_oWorkingCopy.Properties;

                            if (m_IFHwInfo.IsValid(m_onlineCPUId, cp_object_id, (int)nRegVal, m_props))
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

                            int nActualRegVal = GpConvert.ToInt(m_oBAC.GetBACnetProp("ModbusReg"));
                            if (nActualRegVal != nRegVal)
                            {
                                m_oBAC.SetBACnetProp(nRegVal.ToString(), "ModbusReg");
                                m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                                m_IFDlg.OKButton(true);
                                m_IFDlg.ApplyButton(true);
                            }
                        }
                        else if (strCell == "GrafPro.ModbusSkal")   // 2016-01-29 // Modbus-Skalierung
                        {
                            // The scaling is stored as the selected list text; it is written back
                            // without calling UpdateBACnetEditFrm.
                            string strModbusSkal = ((CGridComboBoxCell)cell).Value;
                            string strSkal = m_oBAC.GetBACnetProp("ModbusSkal");
                            if (strSkal != strModbusSkal)
                            {
                                m_oBAC.SetBACnetProp(strModbusSkal, "ModbusSkal");
                                m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                                m_IFDlg.ApplyButton(true);
                            }
                        }
                        else if (strCell == "GrafPro.ModbusErw")    // 2016-01-29 // "erweiterter Registerbereich"
                        {
                            bool bnModbusErweitert = ((CGridCheckBoxCell)cell).Value;
                            bool bErw = GpConvert.ToBool(m_oBAC.GetBACnetProp("ModbusErw"));
                            if (bErw != bnModbusErweitert)
                            {
                                // After the flag is stored, the existing register is re-checked
                                // with properties that now contain the new flag. A register that
                                // no longer passes is marked red and blocks OK and Apply, as an
                                // invalid register edit does.
                                m_oBAC.SetBACnetProp(bnModbusErweitert ? "1" : "0", "ModbusErw");
                                m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                                m_IFDlg.ApplyButton(true);

                                // Zeitpunkt für Bereichsanpassung im Register-Feld
                                var cp_object_id = m_oWorkingCopy.Object_Identifier;
                                var m_onlineCPUId = m_IFinfo.GetHelperInstance.GetIdCPU(m_IFinfo.View.IFDoc, m_oWorkingCopy.Object_Identifier);
                                var m_props = m_oWorkingCopy.Properties;

                                int nRegVal0 = GpConvert.ToInt(m_oBAC.GetBACnetProp("ModbusReg"));
                                CGridCell modBusRegister = MsGridUtils.FindCellByTag(cmsGrid, "GrafPro.ModbusReg");
                                if (m_IFHwInfo.IsValid(m_onlineCPUId, cp_object_id, nRegVal0, m_props))
                                {
                                    m_IFDlg.OKButton(true);
                                    if (modBusRegister != null)
                                        modBusRegister.backColor = GridTextCell.ROW_COLOR_Background;
                                }
                                else
                                {
                                    if (modBusRegister != null)
                                        modBusRegister.backColor = Color.Red;

                                    m_IFDlg.OKButton(false);
                                    m_IFDlg.ApplyButton(false);
                                    return;
                                }
                            }
                        }
                        else if (strCell == "GrafPro.ModbusSlaveKat")   // 2016-01-29 // Modbus-Slave-Kategorie
                        {
                            // The slave category text is stored as typed, with the character
                            // limits enforced by the text box.
                            string strCell2 = ((CGridTextBoxCell)cell).Value;
                            string strBacnetValue = m_oBAC.GetBACnetProp("ModbusSlaveKat");
                            if (strBacnetValue != strCell2)
                            {
                                m_oBAC.SetBACnetProp(strCell2, "ModbusSlaveKat");
                                m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
                                m_IFDlg.ApplyButton(true);
                            }
                        }
                        else if (strCell == "GrafPro.SecurityUserRole")    // Security-Listbox
                        {
                            // Translated texts are compared. The chosen text is mapped back by
                            // translating each role key until one matches, and that pair is
                            // assigned to the working copy directly rather than through m_oBAC. No
                            // match cancels the edit; an unchanged selection does nothing.
                            string strBacnetValue = LangUtils.Translate(((IRoleDP)m_oWorkingCopy).SecurityRole.Key);
                            string strCell2 = ((CGridComboBoxCell)cell).Value;

                            if (strBacnetValue != strCell2)
                            {
                                // Class Role_enum Inhalt in DP hinterlegen!
                                bool bChanged = false;
                                foreach (KeyValuePair<string, int> kvRole in GrafProSecurityRoles.GetRoles)
                                    if ((LangUtils.Translate(kvRole.Key) == strCell2))
                                    {
                                        ((IRoleDP)m_oWorkingCopy).SecurityRole = kvRole;
                                        m_IFDlg.ApplyButton(true);
                                        bChanged = true;
                                        break;
                                    }
                                if (!bChanged)
                                    e.Cancel = true;
                            }
                        }
                        else if (strCell == "GrafPro.ScollSchritt")	// Liste für ScrollSchritt
                        {
                            // Looks up the chosen step by its display text, and an unknown text
                            // cancels. A new step changes the decimal places of every analog cell,
                            // so the grid is rebuilt from scratch inside this handler.
                            var px_dp = m_oWorkingCopy as IFormatDpkt;
                            if (px_dp != null && px_dp.ScrollSchritt != null)
                            {   // aktuellen Werte ermitteln
                                KeyValuePair<string, double> kvScrollCurrentSchritt = (KeyValuePair<string, double>)px_dp.ScrollSchritt;

                                string strValueOld = kvScrollCurrentSchritt.Key;
                                string strValueNew = ((CGridComboBoxCell)cell).Value;
                                if (strValueOld != strValueNew)
                                {   // neuen Zustand aus Tabelle ermitteln
                                    bool bChanged = false;
                                    object poScroll = GrafProScrollSchritte.GetScrollSchritt(strValueNew);
                                    if (poScroll != null)
                                    {
                                        px_dp.ScrollSchritt = (KeyValuePair<string, double>)poScroll;

                                        // Gesamtes Grid updaten, um NKS im PV-Feld zu setzten
                                        CreateMyGrid();
                                        m_IFDlg.ApplyButton(true);
                                        bChanged = true;
                                    }
                                    else
                                        e.Cancel = true;
                                }
                            }
                        }
                        else
                            e.Cancel = true;
                    }
                }
                else
                    e.Cancel = true;
            }
            catch (Exception)
            {
                // Any exception, such as a failed cast on a cell of unexpected type, rejects the
                // edit instead of reaching the grid.
                e.Cancel = true;
            }
        }


        /// <summary>
        /// Called with the access manager and polls only 'P' points. It reads the advised value and
        /// shows it, then compares the trimmed present-value and online texts. A mismatch paints
        /// the present value yellow and adds the present-value key to m_tabDetectDiff; a match
        /// restores the background and removes the key. The comparison runs even when no new value
        /// was read, using what the online cell already shows.
        /// </summary>
        public void UpdateOnlineValue(object accessManager)
        {
            if (m_oWorkingCopy.MyTyp == 'P')
            {
                AccessHandleDpManager ahDpManager = accessManager as AccessHandleDpManager;
                if (ahDpManager != null)
                {
                    uint uiPlanId;
                    // The plan id of the point is converted to a logical address. Without a
                    // successful conversion, nothing is read or compared.
                    if (ahDpManager.ConvertPlanIDtoLogAdr(out uiPlanId, m_IFinfo.GetHelperInstance.GetPlanId(m_IFinfo.View.IFDoc, m_oWorkingCopy.Object_Identifier)))
                    {
                        ResultAvisedDP resultDp = ahDpManager.ReadAdvisedDP(m_oWorkingCopy.Object_Identifier, uiPlanId);
      
                        // An empty result leaves the online and status cells showing their
                        // previous text.
                        if (resultDp != null && resultDp.PropDP != null)
                            UpdateOnlineValue(new CpsDpkt(resultDp.PropDP));
                        // highlight detection
                        CGridTextBoxCell cellDpValue = MsGridUtils.FindCellByTag(cmsGrid, "GrafPro.AnaVal_TextPresentValue") as CGridTextBoxCell;
                        // Both cells exist only when the grid was built online with an active CPU;
                        // otherwise the comparison is skipped.
                        CGridTextCell    cellOnlineValue = MsGridUtils.FindCellByTag(cmsGrid, "GrafPro.AnaVal_TextOnlineValue") as CGridTextCell;
                        if (cellDpValue != null && cellOnlineValue != null)
                        {
                            if ((cellDpValue.Value.Trim()) != (cellOnlineValue.Value.Trim()))
                            {
                                cellDpValue.backColor = Color.Yellow;
                                if (!m_tabDetectDiff.ContainsKey((uint)SaDptFeatures.PresentValueCDpt))
                                    m_tabDetectDiff.Add((uint)SaDptFeatures.PresentValueCDpt, null);
                            }
                            else
                            {
                                cellDpValue.backColor = GridTextCell.ROW_COLOR_Background;
                                if (m_tabDetectDiff.ContainsKey((uint)SaDptFeatures.PresentValueCDpt))
                                    m_tabDetectDiff.Remove((uint)SaDptFeatures.PresentValueCDpt);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// After Apply only the edit icons are cleared. m_tabDetectDiff is left for the next online
        /// comparison to settle.
        /// </summary>
        public void DoPostApplyButtonClick()
        {
            RemoveRowIcon();
        }
        public void DoSelect(string strSelector)
        {
        }
        /// <summary>
        /// Resyncs after the working copy's properties were changed elsewhere. It re-parses them,
        /// refreshes the Export checkbox, and rebuilds the whole grid if the ModbusSlave flag
        /// changed, since that flag decides whether Modbus rows exist. Nothing happens while the
        /// grid does not exist.
        /// </summary>
        public void UpdateDlgValue()
        {
            if (cmsGrid != null)
            {
                // The old flag has to be read before m_oBAC is replaced, or the change could not
                // be detected.
                bool bModbusSlave_Old = GpConvert.ToBool(m_oBAC.GetBACnetProp("ModbusSlave"));
                m_oBAC = new Ixririo_BACnetXmlAtt(m_oWorkingCopy.Properties);

                // prüfe auf Exportänderung
                foreach (CGridRow row in cmsGrid.rows)
                {
                    foreach (CGridCell cell in row.cells)
                        if (cell != null && cell.tag != null && cell.tag is string)
                        {
                            // Only the Export row is refreshed in place; every other row keeps its
                            // displayed value until the next rebuild.
                            switch (cell.tag as string)
                            {
                                case "GrafPro.TextExport":
                                    if (cell is CGridCheckBoxCell)
                                        ((CGridCheckBoxCell)cell).Value = m_oBAC.Export;
                                    break;
                            }
                        }
                }


                bool bModbusSlave_New = GpConvert.ToBool(m_oBAC.GetBACnetProp("ModbusSlave"));
                if (bModbusSlave_Old != bModbusSlave_New)
                {
                    cmsGrid.rows.Clear();
                    CreateMyGrid();
                }
            }
        }
        /// <summary>
        /// Returns a copy of the table taken under a lock on it, so the caller can iterate the copy
        /// while this form keeps changing the original.
        /// </summary>
        public Hashtable DetectDiffDBtoOnline()
        {
            lock (m_tabDetectDiff)
            {
                return new Hashtable(m_tabDetectDiff);
            }
        }

        /// <summary>
        /// Visual Studio generated code
        /// </summary>

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container's components when called from Dispose rather than
            // from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code


        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// The grid holding every setting row; it is filled only by CreateMyGrid.
        /// </summary>
        private IXRIRIO.MSGrid.CMSGrid cmsGrid;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        /// <summary>
        /// Menu item whose text cmsGrid_MouseUp sets depending on the focused cell.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem;


        /// <summary>
        /// Besides layout, wires the grid's endCellEdit, editControlCreated and MouseUp events and
        /// the form's Load and FormClosed events, which drive the rest of this form.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridColumnHeader> cNotifyList4 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridColumnHeader>();
            IXRIRIO.MSGrid.CMSGridState cmsGridState3 = new IXRIRIO.MSGrid.CMSGridState();
            IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow> cNotifyList5 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow>();
            IXRIRIO.MSGrid.CNotifyList<int> cNotifyList6 = new IXRIRIO.MSGrid.CNotifyList<int>();
            IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow> cNotifyList7 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow>();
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
            this.cmsGrid.columnHeaders = cNotifyList4;
            this.cmsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cmsGrid.drawBorder = false;
            this.cmsGrid.focusedCellPosition = new System.Drawing.Point(-1, -1);
            this.cmsGrid.gridState = cmsGridState3;
            this.cmsGrid.highlightColor = System.Drawing.SystemColors.Highlight;
            this.cmsGrid.highlightTextColor = System.Drawing.SystemColors.HighlightText;
            this.cmsGrid.Location = new System.Drawing.Point(0, 0);
            this.cmsGrid.multiselect = false;
            this.cmsGrid.Name = "cmsGrid";
            this.cmsGrid.rowBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(255)))));
            this.cmsGrid.rowHeadersWidth = 30;
            this.cmsGrid.rowHeight = 22;
            this.cmsGrid.rows = cNotifyList5;
            this.cmsGrid.selectedRow = null;
            this.cmsGrid.selectedRowIndex = -1;
            this.cmsGrid.selectedRowIndexes = cNotifyList6;
            this.cmsGrid.selectedRows = cNotifyList7;
            this.cmsGrid.Size = new System.Drawing.Size(784, 383);
            this.cmsGrid.TabIndex = 2;
            this.cmsGrid.Text = "cmsGrid";
            this.cmsGrid.textFormatFlags = System.Windows.Forms.TextFormatFlags.Default;
            this.cmsGrid.toolTip = null;
            this.cmsGrid.toolTipText = "";
            this.cmsGrid.endCellEdit += new System.ComponentModel.CancelEventHandler(this.cmsGrid_endCellEdit);
            this.cmsGrid.editControlCreated += new IXRIRIO.MSGrid.CMSGrid.CControlCreatedEventHandler(this.cmsGrid_editControlCreated);
            this.cmsGrid.MouseUp += new System.Windows.Forms.MouseEventHandler(this.cmsGrid_MouseUp);
            // 
            // contextMenuStrip
            // 

            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip_EditPara";
            this.contextMenuStrip.Size = new System.Drawing.Size(169, 26);
            // 
            // toolStripMenuItem
            // 
            this.toolStripMenuItem.Name = "toolStripMenuItem";
            this.toolStripMenuItem.Size = new System.Drawing.Size(168, 22);
            this.toolStripMenuItem.Text = "toolStripMenuItem1";

            // 
            // FrmAnalogValue
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(784, 383);
            this.Controls.Add(this.cmsGrid);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FrmAnalogValue";
            this.ShowInTaskbar = false;
            this.Text = "FrmDpAllgm";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmAnalogValue_FormClosed);
            this.Load += new System.EventHandler(this.FrmAnalogValue_Load);
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
