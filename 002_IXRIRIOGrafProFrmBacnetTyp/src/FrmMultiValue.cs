/*
 * Builds and runs a grid editor for one multi-state data point. The constructor parses the working
 * copy's property string into `m_oBAC`, and the form's Load event then builds every row in
 * `CreateMyGrid`. Each finished cell edit goes through `cmsGrid_endCellEdit`. That handler writes
 * the new value into `m_oBAC`, serializes it back into `m_oWorkingCopy.Properties` and tells the
 * host dialog through `m_IFDlg`, which can trigger a full grid rebuild. In online mode,
 * `UpdateOnlineValue` compares the live value with the stored present value and marks differences
 * in `m_tabDetectDiff`, which `DetectDiffDBtoOnline` hands out as a copy. `UpdateDlgValue`
 * re-parses the properties after outside changes.
 */
namespace IXRIRIO.GrafPro.FrmBacnetTyp {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Drawing;

	using SaPluginInterface;

	using IXRIRIO;
	using IXRIRIO.E33_Utils;
	using IXRIRIO.E33_Utils.GrafPro;
	using IXRIRIO.E33_Utils.GrafPro.Interface;

	using IXRIRIO.GrafPro;
	using IXRIRIO.GrafPro.XmlFB;
	using IXRIRIO.GrafPro.Datenpunkte;
	using IXRIRIO.GrafPro.BACnet;
	using IXRIRIO.GrafPro.Bibliothek;
	using IXRIRIO.GrafPro.Socket;
	using IXRIRIO.GrafPro.Format;

	/// <summary>
	/// Editor page for one multi-state working copy. All state lives in the fields below and is
	/// shared by grid building, edit handling and online refresh.
	/// </summary>
	public class FrmMultiValue : Form, ISheetEditDP {
		private System.ComponentModel.IContainer components;
		private IXRIRIO.MSGrid.CMSGrid cmsGrid;
		private ContextMenuStrip contextMenuStrip;
		private ToolStripMenuItem toolStripMenuItem;

		/// <summary>
		/// Object being edited. Its `Properties` string is rebuilt from `m_oBAC` after every
		/// accepted change, so both must be kept in step.
		/// </summary>
		private IBACnet_Object m_oWorkingCopy = null;
		private SaPluginInterface.IGoObjectInfo  m_IFinfo  = null;
		private SaPluginInterface.IDlgEditDP     m_IFDlg   = null;
		private E33_Utils.GrafPro.IHwInfo m_IFHwInfo        = null;
		/// <summary>
		/// Parsed view of `m_oWorkingCopy.Properties`. Every read and write of a property goes
		/// through it. `UpdateDlgValue` replaces it with a fresh parse.
		/// </summary>
		private Ixririo_BACnetXmlAtt m_oBAC                  = null;
		/// <summary>
		/// State text list. `CreateMyGrid` sets it; edits resize it or replace entries, and it is
		/// written back with `SetBACnetPropMultiStateTxtList`.
		/// </summary>
		private BACnetAttList m_listOfStates                = null;
		/// <summary>
		/// Set to true when Return is pressed in an edit control, and reset to false whenever a new
		/// edit control is created.
		/// </summary>
		private bool m_bReturnPressed                       = false;
		/// <summary>
		/// Marks differences between stored and online values. Only key `0u` is used, with a null
		/// value, both for the present value and for pending online edits.
		/// </summary>
		private Hashtable m_tabDetectDiff                   = null;

		/// <summary>
		/// Only stores references and parses the properties. The grid itself is built later, in the
		/// Load handler.
		/// </summary>
		public FrmMultiValue(IXRIRIO.GrafPro.BACnet.IBACnet_Object oWorkingCopy, SaPluginInterface.IDlgEditDP IFDlg, SaPluginInterface.IGoObjectInfo IFinfo)
		{
			m_oWorkingCopy = oWorkingCopy;
			m_IFDlg = IFDlg;
			m_IFinfo = IFinfo;
			// Parsed here so `m_oBAC` already exists when `CreateMyGrid` runs on Load.
			m_oBAC = new Ixririo_BACnetXmlAtt(oWorkingCopy.Properties);
			m_tabDetectDiff = new System.Collections.Hashtable();
			m_IFHwInfo = new IXRIRIO.GrafPro.HwUtils.HwInfo();
			InitializeComponent();
		}

		/// <summary>
		/// Clears the per-row icons that mark a present value changed online. Runs after Apply and
		/// when the form closes.
		/// </summary>
		protected void RemoveRowIcon()
		{
			foreach (IXRIRIO.MSGrid.CGridRow gRow in this.cmsGrid.rows) {
				if (gRow.icon != null) {
					System.Drawing.Icon icon = gRow.icon;
					gRow.icon = null;
				}
			}
		}

		/// <summary>
		/// Online, the cell is created read-only, so rows built through this helper cannot be
		/// edited while online.
		/// </summary>
		private IXRIRIO.MSGrid.CGridCell AddCell(E33_Utils.SaProperty prop)
		{
			if (this.m_IFinfo.View.OnlineBetrieb())
				return MsGridUtils.AddCell_RO(this.cmsGrid, prop);
			else
				return MsGridUtils.AddCell(this.cmsGrid, prop);
		}

		/// <summary>
		/// Replaces item `iIdx` in the combo cell tagged `strCell` with the formatted state text.
		/// The shown value changes too, but only if that item is the selected one. For example,
		/// renaming state 2 changes the visible value only when `selectedIndex` is 2. Does nothing
		/// if no combo cell has that tag.
		/// </summary>
		private void UpdateStringListComboBox(int iIdx, string strCell)
		{
			IXRIRIO.MSGrid.CGridComboBoxCell ctrl = MsGridUtils.FindCellByTag(this.cmsGrid, strCell) as IXRIRIO.MSGrid.CGridComboBoxCell;
			if (ctrl != null) {
				String strValueToSet = this.m_oBAC.FormatValue(iIdx.ToString());
				if (iIdx == ctrl.selectedIndex)
					ctrl.Value = strValueToSet;
				// `iIdx` must be a valid item index. This relies on the combo items being ordered
				// by state index.
				ctrl.items[iIdx] = strValueToSet;
			}
		}

		/// <summary>
		/// Rebuilds the whole grid from `m_oBAC` and the working copy. It runs on Load, after the
		/// number of states changes, and when the ModbusSlave flag changes. In the Modbus section
		/// it can also write defaults or a newly allocated register back into `Properties`.
		/// </summary>
		private void CreateMyGrid()
		{
			List<String> csLst = null;
			IXRIRIO.MSGrid.CGridCell ctrl = null;
			bool bOnlineMode = this.m_IFinfo.View.OnlineBetrieb();
			// True only when `GetIdCPU` returns a nonzero id and the type is not `'S'`. Online
			// columns appear only when this and online mode both hold.
			bool bMakeOnline = ((this.m_IFinfo.GetHelperInstance.GetIdCPU(this.m_IFinfo.View.IFDoc, this.m_oWorkingCopy.Object_Identifier) > 0) && (this.m_oWorkingCopy.MyTyp != 'S'));

			#region define columns
			// Paired with `ResumeLayout` at the end, so the grid is filled without a relayout
			// after every row.
			this.SuspendLayout ();
			MsGridUtils.SetDefault(this.cmsGrid);
			MsGridUtils.Clear(this.cmsGrid);
			MsGridUtils.Alternate(this.cmsGrid, false);
			this.cmsGrid.Text = LangUtils.Translate("m_ctrl_EA_Bezeichnung");

			IXRIRIO.MSGrid.CGridColumnHeader gridColumnHeader0 = new IXRIRIO.MSGrid.CGridColumnHeader();
			gridColumnHeader0.text = LangUtils.Translate("GrafPro.TextKonfWert");
			gridColumnHeader0.width = 230;
			this.cmsGrid.columnHeaders.Add(gridColumnHeader0);

			// The two online columns exist only under this condition. The width settings for
			// columns 1 and 2 at the end use the same test, so they never index missing columns.
			if (bOnlineMode && bMakeOnline) {
				IXRIRIO.MSGrid.CGridColumnHeader gridColumnHeaderOnline = new IXRIRIO.MSGrid.CGridColumnHeader();
				gridColumnHeaderOnline.text = LangUtils.Translate("GrafPro.TextOnline");
				gridColumnHeaderOnline.width = 130;
				this.cmsGrid.columnHeaders.Add(gridColumnHeaderOnline);

				IXRIRIO.MSGrid.CGridColumnHeader gridColumnHeaderOnlineCPUStatus = new IXRIRIO.MSGrid.CGridColumnHeader();
				gridColumnHeaderOnlineCPUStatus.text = LangUtils.Translate("GrafPro.TextStatusOnline");
				gridColumnHeaderOnlineCPUStatus.width = 100;
				this.cmsGrid.columnHeaders.Add(gridColumnHeaderOnlineCPUStatus);
			}
			#endregion

			this.cmsGrid.rows.Clear();

			#region display b_Mult

			#region anzahl states

			// The choice range for the number of states is taken from the stored maximum, which is
			// raised below to at least the current list size.
			uint uMaxStateIndex = this.m_oBAC.GetBACnetPropMultiStateMaxItem();
			this.m_listOfStates = this.m_oBAC.GetBACnetPropMultiStateTxtList();

			// uMaxStateIndex min. states / max. states
			if (uMaxStateIndex < this.m_listOfStates.Size)
				uMaxStateIndex = this.m_listOfStates.Size;

			// Choices run from 2 up to the maximum. Because the maximum was raised to the list
			// size, the current count is always a choice. For example, a maximum of 4 with 6
			// states gives the choices "2" to "6".
			csLst = new List<string>();
			for (uint ii = 2; ii <= uMaxStateIndex; ii++) {
				csLst.Add(ii.ToString());
			}
			// The tag given here is matched in `cmsGrid_endCellEdit` to resize the state list.
			ctrl = this.AddCell(
							   FrmEditDlg.CreateCBProp(true, "GrafPro.MultiVal_TextNumberOfStates", this.m_listOfStates.Size.ToString(), csLst)
						   );
			SF.AddOnlineColumns(ctrl, (bOnlineMode && bMakeOnline));

			#endregion

			#region Texte zu den Werte
			//Handle zum umgang der Ersatztexte bekommen. Link zwischen Attribut und den ST
			ManageEST.HandleOfStates handle = ManageEST.CreateHandleFromStates(this.m_listOfStates.ToDictionary(), null);

			// One row per state. `D3` zero-pads the index, so `endCellEdit` can read it back from
			// the last three characters of the tag: state 7 gets the tag suffix "007". This round
			// trip holds for indices up to 999.
			for (int ii = 0; ii < this.m_listOfStates.Size; ii++) {
				// The handle supplies, for each state, its replacement-text choices and its
				// current value.
				csLst = handle.GetErsatztexteFromState(ii);
				string strValue = handle.GetValueFromState(ii);
				string strTag = "GrafPro.MultiVal_TextItemState" + ii.ToString("D3");
				string strTxt = LangUtils.Translate("GrafPro.MultiVal_TextItemState") + " [" + ii.ToString() + "]";
				ctrl = this.AddCell(FrmEditDlg.CreateSortedCBProp(false, strTag, strTxt, strValue, csLst));
				if (ctrl != null && ctrl is IXRIRIO.MSGrid.CGridComboBoxCell) {
					// If the character set "ZS_ERSATZTEXT" exists, the combo text is limited to
					// its characters and its maximum length.
					SaZeichensatz s = ((SaZeichensatzListe)Globals.Zeichensaetze)["ZS_ERSATZTEXT"];
					if (s != null) {
						((IXRIRIO.MSGrid.CGridComboBoxCell)ctrl).allowedChars = s.ToCharArr();
						((IXRIRIO.MSGrid.CGridComboBoxCell)ctrl).maxLength = s.MaxLen;
					}
				}
				SF.AddOnlineColumns(ctrl, (bOnlineMode && bMakeOnline));
			}
			#endregion

			MsGridUtils.Leerzeile(this.cmsGrid, false);
			#endregion

			#region Anfangswert oder Merkerwert
			// `csLst` is reused as the value choices. `endCellEdit` stores `selectedIndex` as the
			// state number, so item order must match state order.
			csLst = handle.GetAllValues();
			// Type `'S'` shows and edits the IniValue property; other types show the working
			// copy's `Present_Value`. Both go through `FormatValue` so they match the state texts.
			if (this.m_oWorkingCopy.MyTyp == 'S') {
				string strIVal;
				// A missing IniValue falls back to the default from `GetDefaultValue("INIB=0")`.
				// The same fallback is used in `endCellEdit`.
				if (!this.m_oBAC.GetBACnetProp(out strIVal, "IniValue"))
					strIVal = IXRIRIO.GrafPro.SymTab.SymbTabValue.GetDefaultValue("INIB=0");
				string strValueToSet = this.m_oBAC.FormatValue(strIVal);
				ctrl = MsGridUtils.AddCell(this.cmsGrid, FrmEditDlg.CreateCBProp(true, "GrafPro.MultiVal_InitialValue", strValueToSet, csLst));
				// This row is created with `MsGridUtils.AddCell` rather than `this.AddCell`, so
				// being read-only online comes only from this call.
				MsGridUtils.MakeCellReadOnly(ctrl, bOnlineMode);
			}
			else {
				string strValueToSet = this.m_oBAC.FormatValue(this.m_oWorkingCopy.Present_Value.ToString());
				ctrl = MsGridUtils.AddCell(this.cmsGrid, FrmEditDlg.CreateCBProp(true, "GrafPro.MultiVal_TextPresentValue", strValueToSet, csLst));
				// Adds the online value and status cells next to the present value row.
				// `UpdateOnlineValue` finds them again by these tags.
				if (ctrl != null && bOnlineMode && bMakeOnline) {
					IXRIRIO.MSGrid.CGridCell ctrl1 = GridTextCell.CreateAlphaNumTextCell(this.cmsGrid, ctrl, "GrafPro.MultiVal_TextOnlineValue", " *** ", "", 64);
					ctrl1.foreColor = Registry.Daten.ColorOnlineValue;
					ctrl1.backColor = GridTextCell.ROW_COLOR_Background;
					ctrl1.selectable = true;

					IXRIRIO.MSGrid.CGridCell ctrl2 = GridTextCell.CreateAlphaNumTextBox(this.cmsGrid, ctrl, "GrafPro.MultiVal_TextOnlineStatus", "", "", 62, true);
					ctrl2.foreColor = Registry.Daten.ColorOnlineValue;
				}
			}
			MsGridUtils.Leerzeile(this.cmsGrid, false);
			#endregion

			#region Security
			// The working copy must implement `IRoleDP`; otherwise the cast throws.
			KeyValuePair <string, int> ipai = ((IRoleDP)this.m_oWorkingCopy).SecurityRole;
			// The cell shows the translated role key. `endCellEdit` maps the chosen text back to a
			// role by translating each key again.
			ctrl = GridTextCell.CreateListBoxCellWithAlignment(this.cmsGrid, null, "GrafPro.SecurityUserRole", LangUtils.Translate(ipai.Key), GrafProSecurityRoles.GetTextRoles, bOnlineMode,
															   HorizontalAlignment.Left);
			SF.AddOnlineColumns(ctrl, (bOnlineMode && bMakeOnline));
			#endregion

			#region Werteverarbeitung
			// The archive flag and archive cycle rows exist only for type `'S'`.
			if (this.m_oWorkingCopy.MyTyp == 'S') {
				MsGridUtils.Leerzeile(this.cmsGrid, false);
				ctrl = GridTextCell.CreateCheckBox(this.cmsGrid, null, "GrafPro.Arch", GpConvert.ToBool(this.m_oBAC.GetBACnetProp("Arch")), bOnlineMode);
				SF.AddOnlineColumns(ctrl, (bOnlineMode && bMakeOnline));

				string sArchZyklus = this.m_oBAC.GetBACnetProp("ArchTimeCycle");
				// An empty ArchTimeCycle shows the default from "ARCH=10". The up-down cell allows
				// values from 1 to 999.
				int iArchZyklus1 = sArchZyklus.Length > 0 ? GpConvert.ToInt(sArchZyklus) : GpConvert.ToInt(IXRIRIO.GrafPro.SymTab.SymbTabValue.GetDefaultValue("ARCH=10"));
				ctrl = GridTextCell.CreateNumericUpDownCell(this.cmsGrid, null, "GrafPro.ArchTime", iArchZyklus1, 1, 999, bOnlineMode);
				SF.AddOnlineColumns(ctrl, (bOnlineMode && bMakeOnline));
			}
			#endregion

			#region GLT archivieren
			// The GLT archive flag is shown for every type.
			bool bArchGLT = GpConvert.ToBool(this.m_oBAC.GetBACnetProp("ArchGLT"));
			MsGridUtils.Leerzeile(this.cmsGrid, false);
			ctrl = GridTextCell.CreateCheckBox(this.cmsGrid, null, "GrafPro.ArchGLT", bArchGLT, bOnlineMode);
			SF.AddOnlineColumns(ctrl, (bOnlineMode && bMakeOnline));
			#endregion

			#region auf Extern schalten?
			MsGridUtils.Leerzeile(this.cmsGrid, false);
			ctrl = GridTextCell.CreateCheckBox(this.cmsGrid, null, "GrafPro.TextExport", GpConvert.ToBool(this.m_oBAC.GetBACnetProp("Export")), bOnlineMode);
			SF.AddOnlineColumns(ctrl, (bOnlineMode && bMakeOnline));
			#endregion

			#region Modbus-Slave
			// The result is nullable; null counts as "not a slave CPU".
			bool? bIstSlaveCPU = this.m_IFinfo.GetHelperInstance.IsModbusSlaveCPU(this.m_IFinfo.View.IFDoc, this.m_oWorkingCopy.Object_Identifier);
			bool bSlaveCPU = (bIstSlaveCPU.HasValue) ? bIstSlaveCPU.Value : false;
			bool bModbusSlaveDP = GpConvert.ToBool(this.m_oBAC.GetBACnetProp("ModbusSlave"));

			// Modbus rows appear only when the CPU is a Modbus slave and the data point has
			// ModbusSlave set.
			if (bSlaveCPU && bModbusSlaveDP) {
				MsGridUtils.Leerzeile(this.cmsGrid, false);

				// Ensures ModbusUseRegCL exists, defaulting to "0", and writes it into
				// `Properties` at once. The register check below reads that string.
				if (!this.m_oBAC.IsBACnetPropAvailable("ModbusUseRegCL")) {
					this.m_oBAC.SetBACnetProp("0", "ModbusUseRegCL");
					this.m_oWorkingCopy.Properties = this.m_oBAC.BuildPropertyString();
				}
				bool bUseRegCL = GpConvert.ToBool(this.m_oBAC.GetBACnetProp("ModbusUseRegCL"));
				ctrl = GridTextCell.CreateCheckBox(this.cmsGrid, null, "GrafPro.ModbusUseRegCL", bUseRegCL, bOnlineMode);
				ctrl.enabled = true;
				SF.AddOnlineColumns(ctrl, (bOnlineMode && bMakeOnline));

				// ModbusErw becomes "1" only when coils are used and there are 3 or more states;
				// otherwise it is "0". For example, coils with 2 states give "0", and coils with 5
				// states give "1". It is written on every build.
				string strErweitert = "0";
				if (bUseRegCL) {//Erweiterung Modbus tu Bool
					//bei 3 und 4 eingestellten States auf TRUE setzen
					if ((this.m_listOfStates.Size == 3u) || (this.m_listOfStates.Size == 4u)) {
						strErweitert = "1";
					}
					else if (this.m_listOfStates.Size > 4u) {
						strErweitert = "1";
					}
				}
				this.m_oBAC.SetBACnetProp(strErweitert, "ModbusErw");

				// ModbusSkal gets "1" only if the property is absent.
				if (!this.m_oBAC.IsBACnetPropAvailable("ModbusSkal"))
					this.m_oBAC.SetBACnetProp("1", "ModbusSkal");

				bool bErweitert = GpConvert.ToBool(this.m_oBAC.GetBACnetProp("ModbusErw"));

				uint iIDCPU = this.m_IFinfo.GetHelperInstance.GetIdCPU(this.m_IFinfo.View.IFDoc, this.m_oWorkingCopy.Object_Identifier);
				uint iDP = this.m_oWorkingCopy.Object_Identifier;
				string strProps = this.m_oWorkingCopy.Properties;

				// A missing ModbusReg leaves 0. Zero or a negative value skips `IsValid` and is
				// treated as invalid.
				int iReg = 0;
                string strReg;
                if (this.m_oBAC.GetBACnetProp(out strReg, "ModbusReg"))
					iReg = GpConvert.ToInt(strReg);

				bool bIsValidReg = (iReg > 0) ? this.m_IFHwInfo.IsValid(iIDCPU, iDP, iReg, strProps, bErweitert, 1) : false;
				// When the register is invalid, the next free coil or holding register is taken,
				// depending on the register type. It is stored, and Apply is enabled so the
				// allocation can be saved.
				if (!bIsValidReg) {
					if (bUseRegCL)
						iReg = this.m_IFHwInfo.GetNextFreeCoil(iIDCPU, iDP, bErweitert);
					else
						iReg = this.m_IFHwInfo.GetNextFreeHolding(iIDCPU, iDP, bErweitert);
					strReg = iReg.ToString();
					this.m_oBAC.SetBACnetProp(strReg, "ModbusReg");
					this.m_oWorkingCopy.Properties = this.m_oBAC.BuildPropertyString();

					this.m_IFDlg.ApplyButton(true);
				}

				int iMinReg = 0;
				int iMaxReg = 0;
				// The register range comes from the possibly updated `Properties`, so it reflects
				// the current register type.
				this.m_IFHwInfo.GetMinMaxReg(iDP, this.m_oWorkingCopy.Properties, out iMinReg, out iMaxReg);

				// Read again from `m_oBAC`, so the cell shows either the stored register or the
				// one just allocated.
				iReg = GpConvert.ToInt(this.m_oBAC.GetBACnetProp("ModbusReg"));
				ctrl = GridTextCell.CreateNumericUpDownCell(this.cmsGrid, null, "GrafPro.ModbusReg", iReg, iMinReg, iMaxReg, bOnlineMode);

				IXRIRIO.MSGrid.CGridRow gridRow = ctrl.parentRow;
				// The row turns red with a tooltip when coils are used with more than 4 states;
				// see `CheckValidRegisterUsing`.
				if (!CheckValidRegisterUsing(this.m_oBAC)) {
					gridRow.backColor = Color.Red;
					gridRow.toolTipText = LangUtils.Translate("GrafPro.ModbusUseRegIsInvalid");
				}
				// The "(CL)" or "(HR)" suffix is swapped with `Replace` when ModbusUseRegCL is
				// edited, so its exact form matters.
				gridRow.text = gridRow.text + " (" + (bUseRegCL ? "CL" : "HR") + ")";
				SF.AddOnlineColumns(ctrl, (bOnlineMode && bMakeOnline));

				bErweitert = GpConvert.ToBool(this.m_oBAC.GetBACnetProp("ModbusErw"));
				ctrl = GridTextCell.CreateCheckBox(this.cmsGrid, null, "GrafPro.ModbusErw", bErweitert, bOnlineMode);
				// Disabled because the value is derived from the register type and the state
				// count, not edited directly.
				ctrl.enabled = false;
				SF.AddOnlineColumns(ctrl, (bOnlineMode && bMakeOnline));

				SaValidCharSet vSet = Registry.Daten.GetValidCharset("ZS_NAME_PROJ");
				string strBeamtenPunkt = this.m_oBAC.GetBACnetProp("ModbusSlaveKat");
				// Text is limited to the "ZS_NAME_PROJ" character set and 12 characters.
				ctrl = GridTextCell.CreateAlphaNumTextBox(this.cmsGrid, null, "GrafPro.ModbusSlaveKat", strBeamtenPunkt, vSet.Value, 12, bOnlineMode);
				SF.AddOnlineColumns(ctrl, (bOnlineMode && bMakeOnline));
			}
			#endregion

			// Registers the data point for online updates only when online columns were built.
			if ((bOnlineMode && bMakeOnline)) {
				this.m_IFDlg.AdviseDP(this.m_oWorkingCopy.Object_Identifier);
			}

			// Widths are optimized first and then partly overridden. The online column indices
			// match the headers added above under the same condition.
			this.cmsGrid.optimizeColumnWidths();
			this.cmsGrid.columnHeaders[0].width = 180;
			if ((bOnlineMode && bMakeOnline)) {
				this.cmsGrid.columnHeaders[1].width = 150;
				this.cmsGrid.columnHeaders[2].width = 100;
			}

			this.cmsGrid.addDummyColumn(this.cmsGrid.BackColor);
			this.cmsGrid.extendLastColumn();
			this.ResumeLayout (false);
		}

		/// <summary>
		/// Returns false for null, and false when coils are used with more than 4 states; otherwise
		/// true. For example, coils with 5 states give false, and holding registers with 6 states
		/// give true.
		/// </summary>
		public static bool CheckValidRegisterUsing(Ixririo_BACnetXmlAtt oBAC)
		{
			if (oBAC == null)
				return false;

			bool bUseRegCL = GpConvert.ToBool(oBAC.GetBACnetProp("ModbusUseRegCL"));
			int iModbusSlaveStates = GpConvert.ToInt(oBAC.M_States);

			// bei CL kann darf bei 5 und 6 Bool kein Wert gearbeitet werden, nur bei bis zu 4 States möglich
			if (bUseRegCL && (iModbusSlaveStates > 4)) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Expects ModbusUseRegCL to already hold the new type. It saves the cell's current
		/// register as the last register of the old type and removes the old registration. It then
		/// restores the last register of the new type if it is valid, or takes the next free one,
		/// and updates the cell range, cell value, ModbusReg, ModbusErw and the Erw checkbox. It
		/// returns "CL" or "HR". It returns empty when `uIDDpkt` is 0, an argument is null, or no
		/// ModbusReg cell exists. It changes only `oBAC`, so the caller must rebuild `Properties`.
		/// </summary>
		public static string SwitchRegisterTo(uint uIDCpu, uint uIDDpkt, int iLaenge
										   , Ixririo_BACnetXmlAtt oBAC, IXRIRIO.MSGrid.CMSGrid oCmsGrid, E33_Utils.GrafPro.IHwInfo iFHwInfo)
		{
		    String regTypConvert = string.Empty;
			if (uIDDpkt > 0 && oBAC != null && oCmsGrid != null) {
				IXRIRIO.MSGrid.CGridNumericUpDownCell cell = MsGridUtils.FindCellByTag(oCmsGrid, "GrafPro.ModbusReg") as IXRIRIO.MSGrid.CGridNumericUpDownCell;
				if (cell != null) {
					decimal dRegHR = cell.Value;
					bool bUseRegCL = GpConvert.ToBool(oBAC.GetBACnetProp("ModbusUseRegCL"));
					// Switching to coils: the cell still holds the old holding register, which is
					// remembered as ModbusLastHRReg.
					if (bUseRegCL) {
						// switch HR-CL
						oBAC.SetBACnetProp(dRegHR.ToString(), "ModbusLastHRReg");
					    string strProps = oBAC.BuildPropertyString();
						// The holding registration is removed using a property string that already
						// contains the saved last register.
						iFHwInfo.DeleteModDpkt(uIDCpu, "HR", uIDDpkt, strProps, System.Convert.ToInt32(dRegHR));

						decimal dRegCL = GpConvert.ToDecimal(oBAC.GetBACnetProp("ModbusLastCLReg"));
						// Coils always set ModbusErw to "1"; the holding branch sets "0".
						oBAC.SetBACnetProp("1", "ModbusErw");

					    strProps = oBAC.BuildPropertyString();

					    // A last coil register of 0 or less skips `IsValid` and leads to
					    // allocating the next free coil.
					    bool bIsValid = (dRegCL > 0) ? iFHwInfo.IsValid(uIDCpu , uIDDpkt , System.Convert.ToInt32(dRegCL), strProps, true, iLaenge) : false;
						if (!bIsValid) {
							int i1MdbReg = iFHwInfo.GetNextFreeCoil(uIDCpu, uIDDpkt, true , iLaenge);
							dRegCL = System.Convert.ToDecimal(i1MdbReg);
						}
						// The range is set before the value, so the new register falls inside the
						// new bounds.
						int iMin = 0, iMax = 0;
						iFHwInfo.GetMinMaxReg(uIDDpkt, strProps, out iMin, out iMax);
						cell.minimumValue = iMin;
						cell.maximumValue = iMax;

						cell.Value = dRegCL;
						oBAC.SetBACnetProp(dRegCL.ToString(), "ModbusReg");

						IXRIRIO.MSGrid.CGridCheckBoxCell cbErw = MsGridUtils.FindCellByTag(oCmsGrid, "GrafPro.ModbusErw") as IXRIRIO.MSGrid.CGridCheckBoxCell;
						if (cbErw != null)
							cbErw.Value = GpConvert.ToBool(oBAC.GetBACnetProp("ModbusErw"));
						regTypConvert = "CL";
					}
					else if (!bUseRegCL) {
						// switch CL-HR
						oBAC.SetBACnetProp(dRegHR.ToString(), "ModbusLastCLReg");
					    // Mirror of the coil branch: the cell held a coil register, which was just
					    // saved as ModbusLastCLReg, and the property string now includes it.
					    string strProps = oBAC.BuildPropertyString();

					    // The coil registration is removed before a holding register is restored
					    // or allocated.
					    iFHwInfo.DeleteModDpkt(uIDCpu, "CL", uIDDpkt, strProps, System.Convert.ToInt32(dRegHR));

						decimal dRegLetztHR = GpConvert.ToDecimal(oBAC.GetBACnetProp("ModbusLastHRReg"));
						oBAC.SetBACnetProp("0", "ModbusErw");

					    strProps = oBAC.BuildPropertyString();

					    bool bIsValid = (dRegLetztHR > 0) ? iFHwInfo.IsValid(uIDCpu, uIDDpkt, System.Convert.ToInt32(dRegLetztHR), strProps, false, iLaenge) : false;
						if (!bIsValid) {
							int iMdbReg = iFHwInfo.GetNextFreeHolding(uIDCpu, uIDDpkt, false, iLaenge);
							dRegLetztHR = System.Convert.ToDecimal(iMdbReg);
						}
						int iMin = 0, iMax = 0;
						iFHwInfo.GetMinMaxReg(uIDDpkt, strProps, out iMin, out iMax);
						cell.maximumValue = iMax;
						cell.minimumValue = iMin;

						cell.Value = dRegLetztHR;
						oBAC.SetBACnetProp(dRegLetztHR.ToString(), "ModbusReg");

						IXRIRIO.MSGrid.CGridCheckBoxCell cbErw = MsGridUtils.FindCellByTag(oCmsGrid, "GrafPro.ModbusErw") as IXRIRIO.MSGrid.CGridCheckBoxCell;
						if (cbErw != null)
							cbErw.Value = GpConvert.ToBool(oBAC.GetBACnetProp("ModbusErw"));
						regTypConvert = "HR";
					}					
				}
			}
		    // Stays empty when nothing was switched.
		    return regTypConvert;
		}

		/// <summary>
		/// The grid is built here rather than in the constructor, after the form and its grid
		/// exist.
		/// </summary>
		private void FrmMultiValue_Load(object sender , EventArgs e)
		{
			this.CreateMyGrid();
		}

		private void FrmMultiValue_FormClosed(object sender , FormClosedEventArgs e)
		{
            RemoveRowIcon();
        }

		/// <summary>
		/// Each new edit control gets the key handler and starts with the Return flag cleared.
		/// </summary>
		private void cmsGrid_editControlCreated(object sender, IXRIRIO.MSGrid.CMSGrid.CControlCreatedEventArgs args)
		{
			this.m_bReturnPressed = false;
			args.control.KeyDown += new KeyEventHandler(this.myEditCtrlKeyDown);
		}

		private void myEditCtrlKeyDown(object sender , KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
				this.m_bReturnPressed = true;
		}

	  /// <summary>
	  /// Handles a right click in online mode with no selected row. Over the present value cell it
	  /// sets the menu item text; over any other tagged cell it empties the text.
	  /// </summary>
	  private void cmsGrid_MouseUp(object sender, MouseEventArgs e) {
	    if ((sender != null) && (e != null) &&
	         (sender is IXRIRIO.MSGrid.CMSGrid) && (e.Button == MouseButtons.Right)) {
	      bool bOnlineMode = this.m_IFinfo.View.OnlineBetrieb();
	      if (bOnlineMode) {
	        if (this.cmsGrid.selectedRow == null ) {
	          IXRIRIO.MSGrid.CGridCell cell = MsGridUtils.FindFocusedCell(this.cmsGrid);
	          if ((cell != null) && (cell.tag != null)) {
	            string strTag = cell.tag.ToString();
	            this.toolStripMenuItem.Text = "";
	            if (strTag == "GrafPro.MultiVal_TextPresentValue") {
	              this.toolStripMenuItem.Text = "Onlinewert des Parameter übernehmen";
	            }
	          }
	        }
	      }
	    }
	  }
		/// <summary>
		/// Dispatches on the edited cell's tag. Most branches cancel the edit when the value did
		/// not change. A changed value is written to `m_oBAC`, `Properties` is rebuilt, and the
		/// dialog is notified. The checkbox, archive and category branches just do nothing when
		/// unchanged. An unknown tag, a cell without a tag, or any exception cancels the edit.
		/// </summary>
		private void cmsGrid_endCellEdit(object sender , CancelEventArgs e)
		{
			if (e.Cancel) {
				return;
			}
			try {
				IXRIRIO.MSGrid.CGridCell cell = sender as IXRIRIO.MSGrid.CGridCell;
				if (cell != null && cell.tag != null) {
				    string strTag = cell.tag.ToString();
				    //Anzahl der States
				    if (strTag == "GrafPro.MultiVal_TextNumberOfStates") {
				        IXRIRIO.MSGrid.CGridComboBoxCell cbCell = cell as IXRIRIO.MSGrid.CGridComboBoxCell;
				        if (cbCell != null) {
				            // A non-numeric value makes `uint.Parse` throw. The outer catch then
				            // cancels the edit.
				            uint u1Sel = uint.Parse(cbCell.Value);
				            if (this.m_listOfStates.Size != u1Sel) {

				                Ixririo_BACnetXmlAtt oBACNeu = null;
				                // Standard-Temaplte auch in neue Liste übernehmen
				                object oInstanzParam = Daten.FBCfgObjekte[300003];
				                if (oInstanzParam != null && oInstanzParam is XML_Parameter) {
				                    BacNetObjProperty oBacObj = (((XML_Parameter) oInstanzParam).SignalTyp).GetBacNetObjProperties(0);
				                    oBACNeu = new Ixririo_BACnetXmlAtt(oBacObj.Eigenschaften);
				                }
				                // Liste neu erzeugen
				                this.m_listOfStates.ConvertListToNewSize(u1Sel, oBACNeu);

				                //Presentvalue überprüfen, ob gleich gross oder druntier, falls nicht auf letztes zeigen
				                if (this.m_oWorkingCopy.MyTyp == 'S') {
				                    //IWert in State angeben
				                    string strIVal;
				                    // After resizing, IniValue is clamped to the last valid state.
				                    // For example, IniValue 5 with the list shrunk to 3 states
				                    // becomes 2.
				                    if (!this.m_oBAC.GetBACnetProp(out strIVal, "IniValue"))
				                        strIVal = IXRIRIO.GrafPro.SymTab.SymbTabValue.GetDefaultValue("INIB=0");
				                    int ipresV = GpConvert.ToInt(strIVal);
				                    if (ipresV >= this.m_listOfStates.Size) {
				                        ipresV = ((int)this.m_listOfStates.Size) - 1;
				                        this.m_oBAC.SetBACnetProp(ipresV.ToString(), "IniValue");
				                        this.m_oWorkingCopy.Properties = this.m_oBAC.BuildPropertyString();
				                    }
				                }
				                else {
				                    //IWert in State angeben
				                    int ipresV = (int) this.m_oWorkingCopy.Present_Value;
				                    // `Present_Value` is clamped to the last state in the same
				                    // way.
				                    if (ipresV >= this.m_listOfStates.Size)
				                        this.m_oWorkingCopy.Present_Value = ((int) this.m_listOfStates.Size) - 1;
				                }

				                // The list must go into `m_oBAC` before `Properties` is rebuilt,
				                // or the new size would be lost.
				                this.m_oBAC.SetBACnetPropMultiStateTxtList(this.m_listOfStates);
				                this.m_oWorkingCopy.Properties = this.m_oBAC.BuildPropertyString();

				                this.m_IFDlg.UpdateBACnetEditFrm();
				                this.m_IFDlg.ApplyButton(true);
				                // The grid is rebuilt because the number of state rows changes.
				                this.CreateMyGrid();
				            }
				            else
				                e.Cancel = true;
				        }
				        else
				            e.Cancel = true;
				    }
				    else if (strTag == "GrafPro.MultiVal_TextPresentValue") {
				            IXRIRIO.MSGrid.CGridComboBoxCell cbCell = cell as IXRIRIO.MSGrid.CGridComboBoxCell;
				            if (cbCell != null) {
				                // The selected index is stored as the state number.
				                int sel = cbCell.selectedIndex;
				                int prsV = (int) this.m_oWorkingCopy.Present_Value;
				                if (sel != prsV) {
				                    this.m_oWorkingCopy.Present_Value = sel;
				                    // Records the time of the change as a Unix timestamp string.
				                    this.m_oWorkingCopy.Present_Value_Changed = TimeUtils.GetUnixTimeStamp(DateTime.Now).ToString();

				                    // Online, the row icon marks the pending change, and key `0u`
				                    // records a difference. `UpdateOnlineValue` uses the same key.
				                    if (this.m_IFinfo.View.OnlineBetrieb()) {
				                        cell.parentRow.icon = ImageLib.GProIcon("16_EditElement");
				                        if (!this.m_tabDetectDiff.ContainsKey(0u))
				                            this.m_tabDetectDiff.Add(0u, null);
				                    }
				                    this.m_IFDlg.ApplyButton(true);
				                }
				                else {
				                    e.Cancel = true;
				                }
				            }
				            else {
				                e.Cancel = true;
				            }
				        }
				    else if (strTag.StartsWith("GrafPro.MultiVal_TextItemState")) {
				            //Indexwert des States auslesen
				            string strIndex = strTag.Substring(strTag.Length - 3);
				            // The state index comes from the three-digit tag suffix built in
				            // `CreateMyGrid`.
				            int iIndex;
				            if (int.TryParse(strIndex, out iIndex)) {
				                //Ersatztexte holen
				                Ersatztexte et = Globals.Ersatztexte(iIndex) as Ersatztexte;
				                //Valure überprenen
				                string strVal = MsGridUtils.UpdateValue(cell);

				                // If a translator is available, it maps the stored id to display
				                // text; otherwise `TranslateItem` does. The result is compared
				                // with what the user entered.
				                IErsatztexteTranslator iEst = Globals.Ersatztexte(iIndex) as SaPluginInterface.IErsatztexteTranslator;
				                //OriginaltestHierholen
				                string strOrgVal = (iEst != null) ? iEst.GetTextFrom(this.m_listOfStates[(uint) iIndex], null) : et.TranslateItem(this.m_listOfStates[(uint) iIndex]);

				                //hat sich der angezeigten Wert auf der Ebene verändert
				                if (strOrgVal != strVal) {
				                    // Registers the new text and gets its id. If the id's display
				                    // text differs from the id, the combo item is updated to show
				                    // the translated text.
				                    string strIDNew = et.AddTranslatedValue(strVal);
				                    strVal = (iEst != null) ? iEst.GetTextFrom(strIDNew, null) : et.TranslateItem(strIDNew);
				                    if (strIDNew != strVal)
				                        FuncErsatztexte.UpdateStringListComboBox(strIDNew, strVal, cell);

				                    // The state list stores the id, not the display text.
				                    this.m_listOfStates.SetAt((uint) iIndex, strIDNew);
				                    this.m_oBAC.SetBACnetPropMultiStateTxtList(this.m_listOfStates);
				                    this.m_oWorkingCopy.Properties = this.m_oBAC.BuildPropertyString();

				                    // The same state index is refreshed in the initial value or
				                    // present value combo, so its choices show the new text.
				                    if (this.m_oWorkingCopy.MyTyp == 'S') {
				                        this.UpdateStringListComboBox(iIndex, "GrafPro.MultiVal_InitialValue");
				                    }
				                    else {
				                        this.UpdateStringListComboBox(iIndex, "GrafPro.MultiVal_TextPresentValue");
				                    }

				                    this.m_IFDlg.UpdateBACnetEditFrm();
				                    this.m_IFDlg.ApplyButton(true);
				                }
				                else {
				                    e.Cancel = true;
				                }
				            }
				            else {
				                e.Cancel = true;
				            }
				        }
				    else if (strTag == "GrafPro.MultiVal_InitialValue") {
				            IXRIRIO.MSGrid.CGridComboBoxCell cbCell = cell as IXRIRIO.MSGrid.CGridComboBoxCell;
				            if (cbCell != null) {
				                string strIVal;
				                // Uses the same fallback default as `CreateMyGrid` for a missing
				                // IniValue.
				                if (!this.m_oBAC.GetBACnetProp(out strIVal, "IniValue"))
				                    strIVal = IXRIRIO.GrafPro.SymTab.SymbTabValue.GetDefaultValue("INIB=0");

				                int sel = cbCell.selectedIndex;
				                int ival = GpConvert.ToInt(strIVal);
				                // The selected index is stored as the new IniValue.
				                if (sel != ival) {
				                    this.m_oBAC.SetBACnetProp(sel.ToString(), "IniValue");
				                    this.m_oWorkingCopy.Properties = this.m_oBAC.BuildPropertyString();

				                    this.m_IFDlg.UpdateBACnetEditFrm();
				                    this.m_IFDlg.ApplyButton(true);
				                }
				                else {
				                    e.Cancel = true;
				                }
				            }
				            else {
				                e.Cancel = true;
				            }
				        }

				    //Wert/Zustand auf Extern schalten?
				    else if (strTag == "GrafPro.TextExport") {
				            // A cell of another type makes the cast throw, and the catch cancels
				            // the edit. An unchanged value leaves the edit uncancelled.
				            bool bChecked = ((IXRIRIO.MSGrid.CGridCheckBoxCell) cell).Value;
				            bool bAlt = GpConvert.ToBool(this.m_oBAC.GetBACnetProp("Export"));
				            if (bAlt != bChecked) {
				                ((IXRIRIO.MSGrid.CGridCheckBoxCell) cell).Value = bChecked;

				                this.m_oBAC.SetBACnetProp(bChecked ? "1" : "0", "Export");
				                this.m_oWorkingCopy.Properties = this.m_oBAC.BuildPropertyString();

				                this.m_IFDlg.UpdateBACnetEditFrm();
				                this.m_IFDlg.ApplyButton(true);
				            }
				        }
				    else if (strTag == "GrafPro.Arch") {
				            bool bArchiv = ((IXRIRIO.MSGrid.CGridCheckBoxCell) cell).Value;
				            bool bArchivAlt = GpConvert.ToBool(this.m_oBAC.GetBACnetProp("Arch"));
				            if (bArchivAlt != bArchiv) {
				                ((IXRIRIO.MSGrid.CGridCheckBoxCell) cell).Value = bArchiv;
				                this.m_oBAC.SetBACnetProp(bArchiv ? "1" : "0", "Arch");
				                // Turning archiving on fills an empty ArchTimeCycle with the
				                // default from "ARCH=10".
				                if (bArchiv) {
				                    string sArchZyklus = this.m_oBAC.GetBACnetProp("ArchTimeCycle");
				                    if (sArchZyklus.Trim().Length == 0) {
				                        int iArchZyklus1 = GpConvert.ToInt(IXRIRIO.GrafPro.SymTab.SymbTabValue.GetDefaultValue("ARCH=10"));
				                        this.m_oBAC.SetBACnetProp(iArchZyklus1.ToString(), "ArchTimeCycle");
				                    }
				                }

				                this.m_oWorkingCopy.Properties = this.m_oBAC.BuildPropertyString();

				                this.m_IFDlg.UpdateBACnetEditFrm();
				                this.m_IFDlg.ApplyButton(true);
				            }
				        }
				    else if (strTag == "GrafPro.ArchTime") {
				            // The up-down value is converted to int and compared with the stored
				            // cycle.
				            int iArchZyklus = Convert.ToInt32(((IXRIRIO.MSGrid.CGridNumericUpDownCell) cell).Value);
				            int iArchZyklusAlt = GpConvert.ToInt(this.m_oBAC.GetBACnetProp("ArchTimeCycle"));
				            if (iArchZyklusAlt != iArchZyklus) {
				                ((IXRIRIO.MSGrid.CGridNumericUpDownCell) cell).Value = iArchZyklus;
				                this.m_oBAC.SetBACnetProp(iArchZyklus.ToString(), "ArchTimeCycle");
				                this.m_oWorkingCopy.Properties = this.m_oBAC.BuildPropertyString();

				                this.m_IFDlg.UpdateBACnetEditFrm();
				                this.m_IFDlg.ApplyButton(true);
				            }
				        }
					#region GLT-Archiv-Merker
				    else if (strTag == "GrafPro.ArchGLT") {
				            bool bArchGL = ((IXRIRIO.MSGrid.CGridCheckBoxCell) cell).Value;
				            bool bArchGLAlt = GpConvert.ToBool(this.m_oBAC.GetBACnetProp("ArchGLT"));
				            if (bArchGLAlt != bArchGL) {
				                ((IXRIRIO.MSGrid.CGridCheckBoxCell) cell).Value = bArchGL;
				                this.m_oBAC.SetBACnetProp(bArchGL ? "1" : "0", "ArchGLT");

				                this.m_oWorkingCopy.Properties = this.m_oBAC.BuildPropertyString();

				                this.m_IFDlg.UpdateBACnetEditFrm();
				                this.m_IFDlg.ApplyButton(true);
				            }
				        }
					#endregion

                    #region Modbus-Slave
				    else if (strTag == "GrafPro.ModbusReg") {
				            // Checks the register before storing it. An invalid register turns the
				            // cell red, disables OK and Apply, and returns without saving.
				            decimal dReg = ((IXRIRIO.MSGrid.CGridNumericUpDownCell) cell).Value;
				            uint iIDCPU = this.m_IFinfo.GetHelperInstance.GetIdCPU(this.m_IFinfo.View.IFDoc, this.m_oWorkingCopy.Object_Identifier);
				            uint iDP = this.m_oWorkingCopy.Object_Identifier;
				            string strProps = this.m_oWorkingCopy.Properties;
				            bool bErweitert = GpConvert.ToBool(this.m_oBAC.GetBACnetProp("ModbusErw"));

				            if (this.m_IFHwInfo.IsValid(iIDCPU , iDP , (int) dReg, strProps, bErweitert, 1)) {
				                cell.backColor = GridTextCell.ROW_COLOR_Background;
				                this.m_IFDlg.OKButton(true);
				            }
				            else {
				                // raus
				                cell.backColor = Color.Red;
				                this.m_IFDlg.OKButton(false);
				                this.m_IFDlg.ApplyButton(false);
				                return;
				            }

				            int iSaveReg = GpConvert.ToInt(this.m_oBAC.GetBACnetProp("ModbusReg"));
				            // An int is compared with a decimal, so any change of the numeric
				            // value is stored.
				            if (iSaveReg != dReg) {
				                this.m_oBAC.SetBACnetProp(dReg.ToString(), "ModbusReg");
				                this.m_oWorkingCopy.Properties = this.m_oBAC.BuildPropertyString();

				                this.m_IFDlg.OKButton(true);
				                this.m_IFDlg.ApplyButton(true);
				            }
				        }
				    else if (strTag == "GrafPro.ModbusSlaveKat") {
				            string sKat = ((IXRIRIO.MSGrid.CGridTextBoxCell) cell).Value;
				            string sKatAlt = this.m_oBAC.GetBACnetProp("ModbusSlaveKat");
				            if (sKatAlt != sKat) {
				                this.m_oBAC.SetBACnetProp(sKat, "ModbusSlaveKat");
				                this.m_oWorkingCopy.Properties = this.m_oBAC.BuildPropertyString();
				                this.m_IFDlg.ApplyButton(true);
				            }
				        }
                    #endregion

				    #region Security
				    else if (strTag == "GrafPro.SecurityUserRole") {
				            // Both sides are compared as translated text, because the cell shows
				            // translated role names.
				            string strOld = LangUtils.Translate(((IRoleDP)this.m_oWorkingCopy).SecurityRole.Key);
				            string strNew = ((IXRIRIO.MSGrid.CGridComboBoxCell) cell).Value;

				            // als Vergleich den übersetzten Wert nehmen
				            if (strOld != strNew) {
				                // nach Eintrag im Roles-Set suchen
				                bool bFound = false;
				                // Finds the role whose translated key equals the chosen text. If
				                // none matches, the edit is cancelled.
				                foreach (KeyValuePair <string, int> ipai in GrafProSecurityRoles.GetRoles) {
				                    if (LangUtils.Translate(ipai.Key) == strNew) {
				                        ((IRoleDP)this.m_oWorkingCopy).SecurityRole = ipai;
				                        this.m_IFDlg.ApplyButton(true);
				                        bFound = true;
				                        break;
				                    }
				                }
				                if (!bFound) {
				                    // Fehler
				                    e.Cancel = true;
				                }
				            }
				        }
				    #endregion
					#region Modbus-Slave
				    else if (strTag == "GrafPro.ModbusUseRegCL") {
				            // The new flag is written first, because `SwitchRegisterTo` reads it
				            // to pick the direction of the switch.
				            bool bUseRegCL = ((IXRIRIO.MSGrid.CGridCheckBoxCell) cell).Value;
				            bool bUseRegCLAlt = GpConvert.ToBool(this.m_oBAC.GetBACnetProp("ModbusUseRegCL"));
				            if (bUseRegCLAlt != bUseRegCL) {
				                this.m_oBAC.SetBACnetProp(bUseRegCL ? "1" : "0", "ModbusUseRegCL");
				                this.m_oWorkingCopy.Properties = this.m_oBAC.BuildPropertyString();

				                IXRIRIO.MSGrid.CGridNumericUpDownCell cbReg = MsGridUtils.FindCellByTag(this.cmsGrid, "GrafPro.ModbusReg") as IXRIRIO.MSGrid.CGridNumericUpDownCell;
				                IXRIRIO.MSGrid.CGridRow gridRow = ((cbReg != null) && (cbReg.parentRow != null)) ? cbReg.parentRow : null;

				                if (gridRow != null) {
				                    uint iIDCPU = this.m_IFinfo.GetHelperInstance.GetIdCPU(this.m_IFinfo.View.IFDoc, this.m_oWorkingCopy.Object_Identifier);
				                    uint iDP    = this.m_oWorkingCopy.Object_Identifier;
				                    // neue Merker von Holding auf Coil oder umgekehrt
				                    if (bUseRegCL) {
				                        // switch HR / CL
				                        SwitchRegisterTo(iIDCPU, iDP, 1, this.m_oBAC, this.cmsGrid, this.m_IFHwInfo);
				                        // `Properties` is rebuilt because `SwitchRegisterTo`
				                        // changes only `m_oBAC`.
				                        this.m_oWorkingCopy.Properties = this.m_oBAC.BuildPropertyString();
				                        if (!CheckValidRegisterUsing(this.m_oBAC)) {
				                            gridRow.backColor = Color.Red;
				                            gridRow.toolTipText = LangUtils.Translate("GrafPro.ModbusUseRegIsInvalid");
				                        }
				                        // The suffix added in `CreateMyGrid` is swapped to show
				                        // the new register type.
				                        gridRow.text = gridRow.text.Replace("(HR)", "(CL)");
				                    }
				                    else {
				                        // switch CL / HR
				                        SwitchRegisterTo(iIDCPU, iDP, 1, this.m_oBAC, this.cmsGrid, this.m_IFHwInfo);
				                        this.m_oWorkingCopy.Properties = this.m_oBAC.BuildPropertyString();
				                        // Switching to holding registers clears the red mark and
				                        // the tooltip.
				                        gridRow.backColor = GridTextCell.CELL_COLOR_ReadOnly;
				                        gridRow.toolTipText = null;
				                        gridRow.text = gridRow.text.Replace("(CL)", "(HR)");
                                    }
				                }
				                this.m_IFDlg.UpdateBACnetEditFrm();
				                this.m_IFDlg.ApplyButton(true);
				            }
				        }
				    #endregion
				    else e.Cancel = true;
				}
				else {
					e.Cancel = true;
				}
			}
			catch (Exception) {
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Acts only for type `'P'`. It converts the plan id to a logical address and reads the
		/// advised data point. It extracts the value and status and compares the formatted value
		/// with the present value combo. A mismatch turns the combo yellow and sets key `0u`; a
		/// match restores the background and removes the key.
		/// </summary>
		public void UpdateOnlineValue(object accessManager)
		{
			if (this.m_oWorkingCopy.MyTyp == 'P') {
                IXRIRIO.GrafPro.Socket.AccessHandleDpManager aHandle = accessManager as IXRIRIO.GrafPro.Socket.AccessHandleDpManager;
				if (aHandle != null) {
					uint iPal;
					if (aHandle.ConvertPlanIDtoLogAdr(out iPal, this.m_IFinfo.GetHelperInstance.GetPlanId(this.m_IFinfo.View.IFDoc, this.m_oWorkingCopy.Object_Identifier))) {
						//DP laden
						ResultAvisedDP resDpList = aHandle.ReadAdvisedDP(this.m_oWorkingCopy.Object_Identifier, iPal);
						if (resDpList != null) {
						    var cpsDpKt = new CpsDpkt(resDpList.PropDP);

						    IXRIRIO.MSGrid.CGridComboBoxCell cbBox = MsGridUtils.FindCellByTag(this.cmsGrid, "GrafPro.MultiVal_TextPresentValue") as IXRIRIO.MSGrid.CGridComboBoxCell;

							IXRIRIO.MSGrid.CGridTextCell cell = MsGridUtils.FindCellByTag(this.cmsGrid, "GrafPro.MultiVal_TextOnlineValue") as IXRIRIO.MSGrid.CGridTextCell;
							IXRIRIO.MSGrid.CGridTextBoxCell cell2 = MsGridUtils.FindCellByTag(this.cmsGrid, "GrafPro.MultiVal_TextOnlineStatus") as IXRIRIO.MSGrid.CGridTextBoxCell;

							long lTimeStamp = 0;
							string strWert1 = "";
							string strStatus1 = "";
							// If `ExtValue` fails, `strWert1` keeps its unformatted content and is
							// still compared and shown.
							if (cpsDpKt.ExtValue(ref lTimeStamp, ref strWert1, ref strStatus1))
								strWert1 = this.m_oBAC.FormatValue(strWert1);

							if (cbBox.Value != strWert1) {
								cbBox.backColor = Color.Yellow;
								if (!this.m_tabDetectDiff.ContainsKey(0u))
									this.m_tabDetectDiff.Add(0u , null);
							}
							else {
								cbBox.backColor = GridTextCell.ROW_COLOR_Background;
								if (this.m_tabDetectDiff.ContainsKey(0u))
									this.m_tabDetectDiff.Remove(0u);
							}

						    if (cell != null)
                                cell.Value = strWert1;
							if (cell2 != null)
								cell2.Value = strStatus1;
						}
					}
				}
			}
		}

		/// <summary>
		/// Icons marking pending online edits are cleared once Apply has been handled.
		/// </summary>
		public void DoPostApplyButtonClick()
		{
			this.RemoveRowIcon();
		}

		/// <summary>
		/// Does nothing.
		/// </summary>
		public void DoSelect(string strSelector)
		{
		}

		/// <summary>
		/// Re-parses the properties and refreshes only the Export checkbox in place. The whole grid
		/// is rebuilt only when the ModbusSlave flag changed, because that decides whether the
		/// Modbus rows exist.
		/// </summary>
		public void UpdateDlgValue()
		{
			if (this.cmsGrid != null) {
                // Read before `m_oBAC` is replaced, so the old and new flag can be compared.
                bool bOld = GpConvert.ToBool(this.m_oBAC.GetBACnetProp("ModbusSlave"));

				this.m_oBAC = new Ixririo_BACnetXmlAtt(this.m_oWorkingCopy.Properties);

				foreach (IXRIRIO.MSGrid.CGridRow gridRow in this.cmsGrid.rows) {
					foreach (IXRIRIO.MSGrid.CGridCell cell in gridRow.cells) {
					    if (cell == null || cell.tag == null || !(cell.tag is string)) continue;
					    switch ((string) cell.tag) {
					        case "GrafPro.TextExport":
					            if (cell is IXRIRIO.MSGrid.CGridCheckBoxCell)
					                ((IXRIRIO.MSGrid.CGridCheckBoxCell) cell).Value = this.m_oBAC.Export;
					            break;
					    }
					}
				}

				bool bNew = GpConvert.ToBool(this.m_oBAC.GetBACnetProp("ModbusSlave"));
				if (bOld != bNew) {
					this.cmsGrid.rows.Clear();
					this.CreateMyGrid();
				}
			}
		}

		/// <summary>
		/// Returns a copy made under a lock on the table, so callers never hold the live table.
		/// </summary>
		public Hashtable DetectDiffDBtoOnline()
		{
			lock (this.m_tabDetectDiff)
				return new Hashtable(this.m_tabDetectDiff);
		}

		/// <summary>
		/// Disposes designer components only on explicit disposal, then the base form.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridColumnHeader> cNotifyList11 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridColumnHeader>();
            IXRIRIO.MSGrid.CMSGridState cmsGridState1 = new IXRIRIO.MSGrid.CMSGridState();
            IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow> cNotifyList12 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow>();
            IXRIRIO.MSGrid.CNotifyList<int> cNotifyList13 = new IXRIRIO.MSGrid.CNotifyList<int>();
            IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow> cNotifyList14 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow>();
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
            this.cmsGrid.columnHeaders = cNotifyList11;
            this.cmsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cmsGrid.drawBorder = false;
            this.cmsGrid.focusedCellPosition = new System.Drawing.Point(-1, -1);
            this.cmsGrid.gridState = cmsGridState1;
            this.cmsGrid.highlightColor = System.Drawing.SystemColors.Highlight;
            this.cmsGrid.highlightTextColor = System.Drawing.SystemColors.HighlightText;
            this.cmsGrid.Location = new System.Drawing.Point(0, 0);
            this.cmsGrid.multiselect = false;
            this.cmsGrid.Name = "cmsGrid";
            this.cmsGrid.rowBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(255)))));
            this.cmsGrid.rowHeadersWidth = 30;
            this.cmsGrid.rowHeight = 22;
            this.cmsGrid.rows = cNotifyList12;
            this.cmsGrid.selectedRow = null;
            this.cmsGrid.selectedRowIndex = -1;
            this.cmsGrid.selectedRowIndexes = cNotifyList13;
            this.cmsGrid.selectedRows = cNotifyList14;
            this.cmsGrid.Size = new System.Drawing.Size(784, 383);
            this.cmsGrid.TabIndex = 2;
            this.cmsGrid.Text = "cmsGrid";
            this.cmsGrid.textFormatFlags = System.Windows.Forms.TextFormatFlags.Default;
            this.cmsGrid.toolTip = null;
            this.cmsGrid.toolTipText = "";
            this.cmsGrid.editControlCreated += new IXRIRIO.MSGrid.CMSGrid.CControlCreatedEventHandler(this.cmsGrid_editControlCreated);
            this.cmsGrid.endCellEdit += new System.ComponentModel.CancelEventHandler(this.cmsGrid_endCellEdit);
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
            // FrmMultiValue
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(784, 383);
            this.Controls.Add(this.cmsGrid);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FrmMultiValue";
            this.ShowInTaskbar = false;
            this.Text = "FrmDpAllgm";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmMultiValue_FormClosed);
            this.Load += new System.EventHandler(this.FrmMultiValue_Load);
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
	} // End of Class
} // End of Namespace
