/*
 * Edits a binary-value list parameter in a grid. CreateMyGrid builds the rows: two state texts, a
 * security role, the item count, one combo row per list entry tagged "$&§1_NNN", an export flag
 * and, for Modbus slave objects, register and category rows. In online mode with an own address it
 * also adds online value ("$&§2_NNN") and status ("$&§3_NNN") cells. cmsGrid_endCellEdit
 * dispatches on the cell tag, writes the change into m_oBAC, serializes it back into
 * m_oWorkingCopy.Properties and enables Apply. UpdateOnlineValue fills the online cells, colours
 * list rows whose online value differs and records their indices in m_tabDetectDiff, which
 * DetectDiffDBtoOnline hands out as a copy.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.E33_Utils.GrafPro.Interface;
using SaPluginInterface;

using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.Datenpunkte;
using IXRIRIO.GrafPro.Datentypen;
using IXRIRIO.GrafPro.Format;
using IXRIRIO.GrafPro.Socket;

using IXRIRIO.MSGrid;
using System.Xml.XPath;

namespace IXRIRIO.GrafPro.FrmBacnetTyp
{
	public partial class FrmBinListe : Form, ISheetEditDP
	{
		/// <summary>
		/// The edited object; the casts below assume it is a CSaGPItemListenParameter.
		/// </summary>
		private IBACnet_Object m_oWorkingCopy = null;
		private IGoObjectInfo m_IFinfo;
		private IDlgEditDP m_IFDlg;
		private IHwInfo m_IFHwInfo;
		/// <summary>
		/// Parsed view of m_oWorkingCopy.Properties; every edit goes through it and is written back
		/// with BuildPropertyString, and UpdateDlgValue re-parses it.
		/// </summary>
		private Ixririo_BACnetXmlAtt m_oBAC;
		/// <summary>
		/// Reset when an edit control is created and set when Return is pressed in that control.
		/// </summary>
		private bool m_bReturnPressed = false;

		// Speicherung der geänderten Sollwert-Items
		// Der Key ist die UI-Nummer (11,12,13...)
		private Hashtable m_tabDetectDiff = null;

		/// <summary>
		/// m_oBAC is parsed from the working copy before InitializeComponent; the grid itself is
		/// only built later in FrmBinListe_Load.
		/// </summary>
		public FrmBinListe(IXRIRIO.GrafPro.BACnet.IBACnet_Object oWorkingCopy, SaPluginInterface.IDlgEditDP IFDlg, SaPluginInterface.IGoObjectInfo IFinfo)
		{
			m_oWorkingCopy = oWorkingCopy;
			m_IFDlg = IFDlg;
			m_IFinfo = IFinfo;
			m_oBAC = new Ixririo_BACnetXmlAtt(oWorkingCopy.Properties);
			m_tabDetectDiff = new System.Collections.Hashtable();
			m_IFHwInfo = new IXRIRIO.GrafPro.HwUtils.HwInfo();
			InitializeComponent();
		}

		/// <summary>
		/// Erstellung der Zustände für ein Handle
		/// Die Zustände werden im Format des internen XML-Handles erzeugt (state_0,...)
		/// </summary>
		/// <returns></returns>
		private Dictionary<int, string> CreateListOfStates()
		{
			// Maps state 0 to the stored txt0 key and state 1 to txt1; CreateMyGrid turns this
			// into a state handle that supplies the substitute texts and current values.
			return new Dictionary<int, string> 
			{
				{ 0,m_oBAC.GetBACnetProp("txt0") }, 
				{ 1,m_oBAC.GetBACnetProp("txt1") } 
			};
		}


		/// <summary>
		/// Applies the "ZS_ERSATZTEXT" character set to a combo cell, limiting both the allowed
		/// characters and the length. It returns false and leaves the cell unchanged when the cell
		/// is null (e.g. AddCell produced another cell type) or the set is missing.
		/// </summary>
		private bool SetDefinitonsForCellEdit(CGridComboBoxCell cell)
		{
			if (cell == null) return false;

			SaZeichensatz    PZS = ((SaZeichensatzListe)Globals.Zeichensaetze)["ZS_ERSATZTEXT"];
			if (PZS == null) return false;

			cell.allowedChars = PZS.ToCharArr();
			cell.maxLength = PZS.MaxLen;
			return true;
		}


		/// <summary>
		/// Clears the "value changed" icons that cmsGrid_endCellEdit puts on list rows in online
		/// mode; this runs on close and after Apply.
		/// </summary>
		protected void RemoveRowIcon()
		{
			foreach (CGridRow row in cmsGrid.rows)
			{
				if (row.icon != null)
				{
					Icon icon = row.icon;
					row.icon = null;
				}
			}
		}


		/// <summary>
		/// In online mode the property becomes a read-only cell, so the state texts and the item
		/// count cannot be edited while online.
		/// </summary>
		private CGridCell AddCell(SaProperty prop)
		{
			if (m_IFinfo.View.OnlineBetrieb())
				return MsGridUtils.AddCell_RO(cmsGrid, prop);
			else
				return MsGridUtils.AddCell(cmsGrid, prop);
		}


		/// <summary>
		/// Aktualisierung der Wertefeldangaben in den anderen Comboboxen
		/// </summary>
		/// <param name="iIdx"></param>
		private void UpdateWertefeldComboBoxen(int iIdx)
		{
			// Called after state text iIdx (0 or 1) was renamed. The new display text replaces
			// entry iIdx in every list combo and also the shown value where that state is
			// selected. The loop runs to Count rather than NumItem; indices without a grid row are
			// skipped by the null check. Example: renaming state 1 updates items[1] of the cells
			// tagged "$&§1_001", "$&§1_002" and so on.
			string strWert = m_oBAC.FormatValue(iIdx.ToString());

			TabParaField ListenTabelle = ((CSaGPItemListenParameter)m_oWorkingCopy).WerteFeld;

			for (uint uiIdx1 = 1; uiIdx1 <= ListenTabelle.Count; uiIdx1++)
			{
				TabParaFieldItem item = ListenTabelle[uiIdx1] as TabParaFieldItem;
				var cell = MsGridUtils.FindCellByTag(cmsGrid, "$&§1_" + uiIdx1.ToString("D3")) as CGridComboBoxCell;
				if (cell != null)
				{
					if (iIdx == cell.selectedIndex) cell.Value = strWert;
					cell.items[iIdx] = strWert;
				}
			}
		}




		/// <summary>
		/// Grid erstellen
		/// </summary>
		private void CreateMyGrid()
		{
			List<string> Werte = null;
			CGridCell oGridCell = null;
			string text = "";

			// Online columns and online cells appear only when both flags hold: the view is online
			// and the object resolves to a CPU id above zero without being of type 'S'.
			bool bOnline = m_IFinfo.View.OnlineBetrieb();
			bool bOwnAddr = ((m_IFinfo.GetHelperInstance.GetIdCPU(m_IFinfo.View.IFDoc, m_oWorkingCopy.Object_Identifier)) > 0) && (m_oWorkingCopy.MyTyp != 'S');

			uint AssocByAdmin = m_IFinfo.View.AssocByAdmin(m_oWorkingCopy.Object_Identifier);
			// If either of the two low bits is set, the state texts and the item count are locked.
			bool bAssocByAdmin = (AssocByAdmin & 3u) != 0;

			TabParaField ListenTabelle = ((CSaGPItemListenParameter)m_oWorkingCopy).WerteFeld;

			// Layout stays suspended until the ResumeLayout at the end, so the repeated row and
			// column changes are applied in one pass.
			this.SuspendLayout();

			MsGridUtils.SetDefault(cmsGrid);
			MsGridUtils.Clear(cmsGrid);
			MsGridUtils.Alternate(cmsGrid, false);

			// The first column holds the configured values; when online with an own address, two
			// more columns for the online value and online status follow.
			cmsGrid.columnHeaders.Clear();

			cmsGrid.Text = LangUtils.Translate("m_ctrl_EA_Bezeichnung");

			CGridColumnHeader colHeader = new CGridColumnHeader();
			colHeader.text = LangUtils.Translate("GrafPro.TextKonfWert");
			colHeader.width = 180;
			cmsGrid.columnHeaders.Add(colHeader);

			if (bOnline && bOwnAddr)
			{
				colHeader = new CGridColumnHeader();
				colHeader.text = LangUtils.Translate("GrafPro.TextOnline");
				colHeader.width = 130;
				cmsGrid.columnHeaders.Add(colHeader);

				colHeader = new CGridColumnHeader();
				colHeader.text = LangUtils.Translate("GrafPro.TextStatusOnline");
				colHeader.width = 100;
				cmsGrid.columnHeaders.Add(colHeader);
			}

			// Rows are cleared because this method also runs again after the item count changes
			// and after the Modbus slave flag changes.
			cmsGrid.rows.Clear();

			// Handle erzeugen (Ob Persistent oder nicht - hier nicht so kritisch, da erstmalige Anzeige)
			var hsts = ManageEST.CreateHandleFromStates(CreateListOfStates(), null);

			// Wert 0
			//
			Werte = hsts.GetErsatztexteFromState(0);
			// Row for state 0; its tag "GrafPro.BinVal_TextInactive" routes edits to the txt0
			// branch of cmsGrid_endCellEdit. It is read-only when the list size is fixed (MinItem
			// == MaxItem) or when admin association applies.
			text = hsts.GetValueFromState(0);
			oGridCell = AddCell(FrmEditDlg.CreateSortedCBProp(false, "GrafPro.BinVal_TextInactive", text, Werte));
			if (oGridCell != null && (ListenTabelle.MinItem == ListenTabelle.MaxItem)) GridTextCell.SetReadOnly(oGridCell, true);
			SetDefinitonsForCellEdit(oGridCell as CGridComboBoxCell);
			SF.AddOnlineColumns(oGridCell, bOnline && bOwnAddr);
			if ((oGridCell != null) && bAssocByAdmin) GridTextCell.SetReadOnly(oGridCell, true);


			// Wert 1
			//
			Werte = hsts.GetErsatztexteFromState(1);
			text = hsts.GetValueFromState(1);
			// Row for state 1, tagged "GrafPro.BinVal_TextActive", handled by the txt1 branch,
			// with the same read-only rules.
			oGridCell = AddCell(FrmEditDlg.CreateSortedCBProp(false, "GrafPro.BinVal_TextActive", text, Werte));
			SetDefinitonsForCellEdit(oGridCell as CGridComboBoxCell);
			if (oGridCell != null && (ListenTabelle.MinItem == ListenTabelle.MaxItem)) GridTextCell.SetReadOnly(oGridCell, true);
			SetDefinitonsForCellEdit(oGridCell as CGridComboBoxCell);
			SF.AddOnlineColumns(oGridCell, bOnline && bOwnAddr);
			if ((oGridCell != null) && bAssocByAdmin) GridTextCell.SetReadOnly(oGridCell, true);


			// Listenparameter
			//
			MsGridUtils.Leerzeile(cmsGrid, false);
			KeyValuePair<string, int> MinRoleInfo = new KeyValuePair<string,int>();
			KeyValuePair<string, int> CurRoleInfo = new KeyValuePair<string, int>();
			// GenerateRoleInfo fills MinRoleInfo and CurRoleInfo by reference and returns roles
			// keyed by list index; the returned dictionary feeds the hint cells further down.
			Dictionary<int, KeyValuePair<string, int>> oRoleInfoDict = ((CSaGPItemListenParameter)m_oWorkingCopy).GenerateRoleInfo(ref MinRoleInfo, ref CurRoleInfo);

			// The role row shows the translated key of MinRoleInfo; cmsGrid_endCellEdit maps the
			// chosen text back to a role by comparing translated keys.
			oGridCell = GridTextCell.CreateListBoxCellWithAlignment(cmsGrid, null, "GrafPro.SecurityUserRole", LangUtils.Translate(MinRoleInfo.Key),
				GrafProSecurityRoles.GetTextRoles, bOnline, HorizontalAlignment.Left);

			SF.AddOnlineColumns(oGridCell, bOnline && bOwnAddr);
			if (oGridCell != null && (ListenTabelle.MinItem == ListenTabelle.MaxItem)) GridTextCell.SetReadOnly(oGridCell, true);

			MsGridUtils.Leerzeile(cmsGrid, false);
			Werte = new List<string>();
			// Choices for the item count run from 2 to MaxItem; for example MaxItem 5 gives "2",
			// "3", "4" and "5".
			for (ulong Idx = 2; Idx <= ListenTabelle.MaxItem; Idx++)
				Werte.Add(Idx.ToString());

			oGridCell = AddCell(FrmEditDlg.CreateCBProp(true, "GrafPro.ListenPara_NumItem", ListenTabelle.NumItem.ToString(), Werte));
			SF.AddOnlineColumns(oGridCell, bOnline && bOwnAddr);
			if (ListenTabelle.MinItem == ListenTabelle.MaxItem) GridTextCell.SetReadOnly(oGridCell, true);
			if ((oGridCell != null) && bAssocByAdmin) GridTextCell.SetReadOnly(oGridCell, true);

			// The item count is also locked while the object is used as a Modbus slave coupling
			// point.
			if (m_oBAC.GetBACnetProp("ModbusSlave").ToBool()) // nicht ändern wenn Modbus Slave Funktion benutzt wird
				GridTextCell.SetReadOnly(oGridCell, true);

            // Entry rows exist only for writable list parameters; without them the "$&§" branch of
            // cmsGrid_endCellEdit never fires.
            if (m_oWorkingCopy.RW && m_oWorkingCopy is CSaGPItemListenParameter)
            {
				MsGridUtils.Leerzeile(cmsGrid, false);

				// Alle Werte der eigenen ESTs-Schalter (Binär) im Format "state_0","state_1" incl. 
				List<string> AlleWerte = hsts.GetAllValues();

				// Alle Werte der Liste
				for (uint ulIdx = 1; ulIdx <= ListenTabelle.NumItem; ulIdx++)
				{
					TabParaFieldItem TabP = ListenTabelle[ulIdx] as TabParaFieldItem;
                    Ixririo_BACnetXmlAtt moObj = null;
                    // An entry with non-empty Eigenschaften that parse as BINARY_VALUE gets
                    // choices from its own two states. Any other type resets moObj to null, so the
                    // entry falls back to the form's own states below.
                    if (TabP.Eigenschaften.Trim().Length > 0)
                    {
						moObj = new Ixririo_BACnetXmlAtt(TabP.Eigenschaften);
                        if (moObj.GetBACnetTyp() == BACnet_Object_Type.BINARY_VALUE)
                        {
                            var AlleWerte_E = new List<string>();
                            AlleWerte_E.Add(moObj.FormatValue("0"));
                            AlleWerte_E.Add(moObj.FormatValue("1"));

                            string encomment = TabP.Kommentar;
                            // The label is the translated comment, or otherwise the translated
                            // present-value text plus "_" and the index, e.g. "..._3" for entry 3.
                            text = encomment.Length > 0 ? LangUtils.TranslateCond(encomment) : LangUtils.Translate("GrafPro.BinVal_TextPresentValue") + "_" + ulIdx.ToString();
                            Double val = TabP.Wert.ToDouble();
                            string sval = moObj.FormatValue(val.ToString("F0"), "BINARY_VALUE");
                            // The tag is "$&§1_" plus a three-digit index (entry 12 gives
                            // "$&§1_012"). cmsGrid_endCellEdit reads the index back from positions
                            // 5 to 7 and stores the combo's selectedIndex as the value, so the
                            // combo items must stay in state order 0, 1.
                            oGridCell = MsGridUtils.AddCell(cmsGrid, FrmEditDlg.CreateCBProp(true, "$&§1_" + ulIdx.ToString("D3"), text, sval, AlleWerte_E));
                        }
						else moObj = null;
                    }
                    if (moObj == null)
                    {
						string comment = TabP.Kommentar;
						text = comment.Length > 0 ? LangUtils.TranslateCond(comment) : LangUtils.Translate("GrafPro.BinVal_TextPresentValue") + "_" + ulIdx.ToString();
						string sVal = m_oBAC.FormatValue(TabP.Wert);
						oGridCell = MsGridUtils.AddCell(cmsGrid, FrmEditDlg.CreateCBProp(true, "$&§1_" + ulIdx.ToString("D3"), text, sVal, AlleWerte));
					}
					// Online with an own address, each entry gets an online value cell starting as
					// " *** " and a status box; UpdateOnlineValue locates both through their tags.
					if (oGridCell != null && (bOnline && bOwnAddr))
					{
						var oGridCell2 = GridTextCell.CreateAlphaNumTextCell(cmsGrid, oGridCell, "$&§2_" + ulIdx.ToString("D3"), " *** ", "", 64);
						oGridCell2.foreColor = Registry.Daten.ColorOnlineValue;
						oGridCell2.backColor = GridTextCell.ROW_COLOR_Background;
						oGridCell2.selectable = true;

						var oGridCell3 = GridTextCell.CreateAlphaNumTextBox(cmsGrid, oGridCell, "$&§3_" + ulIdx.ToString("D3"), "", "", 62, true);
						oGridCell3.foreColor = Registry.Daten.ColorOnlineValue;
					}
					else
					{
						// Hint zur weiteren Verwendung 
						if (oGridCell != null)
						{
							// Offline, the role assigned to this index is shown after the row as
							// "(name)"; the trailing comma appended at 393 is removed before the
							// hint cell is created.
							StringBuilder sb = new StringBuilder();
							if (oRoleInfoDict.ContainsKey((int)ulIdx))
							{
								sb.Append(LangUtils.Translate(oRoleInfoDict[(int)ulIdx].Key) + ",");
							}

							if (sb.Length > 0)
							{
								sb.Remove(sb.Length - 1, 1);
								GridTextCell.CreateInfoCell(cmsGrid, oGridCell, cmsGrid.BackColor, "(" + sb.ToString() + ")");
							}
						}
					}
				}
            }

			MsGridUtils.Leerzeile(cmsGrid, false);
			// Tagged "GrafPro.TextExport"; both cmsGrid_endCellEdit and UpdateDlgValue look for
			// this tag.
			oGridCell = GridTextCell.CreateCheckBox(cmsGrid, null, "GrafPro.TextExport", m_oBAC.GetBACnetProp("Export").ToBool(), bOnline);
			SF.AddOnlineColumns(oGridCell, bOnline && bOwnAddr);

			bool? bisMSC = m_IFinfo.GetHelperInstance.IsModbusSlaveCPU(m_IFinfo.View.IFDoc, m_oWorkingCopy.Object_Identifier);
			// A null answer from IsModbusSlaveCPU counts as false.
			bool bIsMSC = ((bisMSC.HasValue) && (bisMSC.HasValue) ? bisMSC.Value : false);
			bool bIsMSP = m_oBAC.GetBACnetProp("ModbusSlave").ToBool(); // Objekt ist ein Modbus Slave (Koppelpunkt)

			// Modbus rows appear only when the CPU is a Modbus slave and the object itself is
			// flagged as a Modbus slave.
			if (bIsMSC && bIsMSP)
			{
				MsGridUtils.Leerzeile(cmsGrid, false);

				int iMaxCnt = (int)ListenTabelle.NumItem;
				bool bAllowedMHReg = false;

				uint id = m_IFinfo.GetHelperInstance.GetIdCPU(m_IFinfo.View.IFDoc, m_oWorkingCopy.Object_Identifier);
				uint idObj = m_oWorkingCopy.Object_Identifier;
				string sProps = m_oWorkingCopy.Properties;
				string sMBReg = "";
				int iMBReg = 0;
				bool bSaveProp = true;

				// Creates a placeholder "ModbusReg" entry if none exists, so the read below
				// returns a value.
				if (!m_oBAC.IsBACnetPropAvailable("ModbusReg")) m_oBAC.SetBACnetProp("?0?", "ModbusReg");
				if (m_oBAC.GetBACnetProp(out sMBReg, "ModbusReg")) iMBReg = sMBReg.ToInt();
				bool bVlidChk = false;

				if (iMBReg > 0) bVlidChk = m_IFHwInfo.IsValid(id, idObj, iMBReg, sProps, bAllowedMHReg, iMaxCnt);
				// A register that is not positive, or that IsValid rejects for this CPU, object
				// and item count, is replaced by the next free coil.
				if ((iMBReg <= 0) || (!bVlidChk))
				{
					iMBReg = m_IFHwInfo.GetNextFreeCoil(id, idObj, bAllowedMHReg, iMaxCnt);
					sMBReg = iMBReg.ToString();
					m_oBAC.SetBACnetProp(sMBReg, "ModbusReg");
					bSaveProp = true;
				}
				// bSaveProp starts as true and is never cleared, so each time this block runs the
				// properties are rewritten and Apply is enabled.
				if (bSaveProp)
				{
					m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
					m_IFDlg.ApplyButton(true);
				}

				int lSetpoint = 0, rSetpoint = 0;
				// GetMinMaxReg supplies the upper bound rSetpoint; the up-down cell below allows
				// values from 1 to that bound.
				m_IFHwInfo.GetMinMaxReg(idObj, m_oWorkingCopy.Properties, out lSetpoint, out rSetpoint);

				iMBReg = m_oBAC.GetBACnetProp("ModbusReg").ToInt();
				oGridCell = GridTextCell.CreateNumericUpDownCell(cmsGrid, null, "GrafPro.ModbusReg", iMBReg, 1, rSetpoint, bOnline);
				SF.AddOnlineColumns(oGridCell, bOnline && bOwnAddr);

				// Read/Write SlaveID MEA Kategoriestring
				SaValidCharSet ZSInfo = Registry.Daten.GetValidCharset("ZS_NAME_PROJ");
				string text2 = m_oBAC.GetBACnetProp("ModbusSlaveKat");
				// Category text limited to the "ZS_NAME_PROJ" character set and 12 characters.
				oGridCell = GridTextCell.CreateAlphaNumTextBox(cmsGrid, null, "GrafPro.ModbusSlaveKat", text2, ZSInfo.Value, 12, bOnline);
				SF.AddOnlineColumns(oGridCell, bOnline && bOwnAddr);
			}


			// Registers the parameter ID for online change notifications; this matches the
			// condition under which the online cells were created.
			if (bOnline && bOwnAddr)
			{
				// Änderungsnachricht adviesen (Wenn Online)
				m_IFDlg.AdviseDP(((CSaGPItemParameter)(CSaGPItemListenParameter)m_oWorkingCopy).ID);
			}

			// Spaltenbreiten optimieren
			cmsGrid.optimizeColumnWidths();

			//Erste Spaltenbreite wieder einstellen und Rest ggf. verteilen
			cmsGrid.columnHeaders[0].width = 180;
			// optimizeColumnWidths would change the widths, so fixed widths are restored
			// afterwards. A dummy column then fills the remaining width in the grid's background
			// colour.
			if (bOnline && bOwnAddr)
			{
				cmsGrid.columnHeaders[1].width = (int)(150);
				cmsGrid.columnHeaders[2].width = 100;
			}
			cmsGrid.addDummyColumn(this.cmsGrid.BackColor);
			cmsGrid.extendLastColumn();
            this.ResumeLayout(false);
		}



		/// <summary>
		/// The grid is built only once the form loads; the constructor just prepares state.
		/// </summary>
		private void FrmBinListe_Load(object sender, EventArgs e)
		{
			CreateMyGrid();
		}

		/// <summary>
		/// Clears the change icons when the form closes.
		/// </summary>
		private void FrmBinListe_FormClosed(object sender, FormClosedEventArgs e)
		{
			RemoveRowIcon();
		}


		/// <summary>
		/// Zelle hat einen Eingabecontrol ausgereicht. Jeztzt diesen für Nutzung vorbereiten (Textänderung)
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		private void cmsGrid_editControlCreated(object sender, CMSGrid.CControlCreatedEventArgs args)
		{

			m_bReturnPressed = false;

			CGridCell cell = sender as CGridCell;

			// A cell whose tag is a SaTextBoxFormat prepares the new edit control itself, for
			// example its input rules.
			if (cell != null && cell.tag != null && cell.tag is SaTextBoxFormat)
				((SaTextBoxFormat)cell.tag).InitTextBox(args.control);

			// The key handler is attached to each newly created edit control so a Return press can
			// be detected.
			args.control.KeyDown += new KeyEventHandler(myEditCtrlKeyDown);
		}



		private void myEditCtrlKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return) m_bReturnPressed = true;
		}

		private void cmsGrid_MouseUp(object sender, MouseEventArgs e)
		{
			// Only a right click on the grid while online, with no whole row selected, sets the
			// menu text. The text depends on the focused cell: for a "$&§1_" tag, index 0 selects
			// the list-level text and any index of 1 or more the element-level text (e.g.
			// "$&§1_003" gives 3).
			if ((sender != null && e != null) && 
				(sender is CMSGrid && e.Button == MouseButtons.Right))
			{
				bool bOnline = m_IFinfo.View.OnlineBetrieb();
				if (bOnline)
				{
					if (cmsGrid.selectedRow == null)
					{
						CGridCell cell = MsGridUtils.FindFocusedCell(cmsGrid);
						if (cell != null && cell.tag != null)
						{
							string tag = cell.tag.ToString();
							toolStripMenuItem.Text = "";
							if (tag.StartsWith("$&§1_"))
							{
								uint idx = GpConvert.ToUInt(tag.Substring(5));
								if (idx == 0)
									toolStripMenuItem.Text = "Onlinewert des Listenparameter übernehmen";
								else if (idx >= 1)
									toolStripMenuItem.Text = "Onlinewert des Listenparameterelementes übernehmen";
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Zelle ist nicht mehr im Eingabemodus. z.B: Return, Taslude, AnklickenMaustasteEineReihetiefer
		/// </summary>
		/// <remarks>
		/// Evtl.: Datum/Zeit hat eine Combobox
		/// </remarks>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void cmsGrid_endCellEdit(object sender, CancelEventArgs e)
		{
			// Edits that were already cancelled are ignored.
			if (e.Cancel) return;

			// Setpoint in Wertefeld reinschreiben (Setpoint ohne Ersatztext) und Skalierung!
			// Wert wurde schon bei Freigabe des eingabefeldes verändert!
			try
			{
				CGridCell cell = sender as CGridCell;
				if (cell != null && cell.tag != null)
				{
					string strTyp = cell.tag.ToString();

					var stslst = new Dictionary<int, string>
					{ 
						{ 0,m_oBAC.GetBACnetProp("txt0") }, 
						{ 1,m_oBAC.GetBACnetProp("txt1") } 
					};

					var hsts = ManageEST.CreateHandleFromStates(stslst, null);

					// The stored txt0 key is translated (through the translator when Globals
					// provides one) and compared with the edited text. Only on a difference is the
					// text registered via AddTranslatedValue, whose returned key is stored in
					// txt0. When key and text differ, the combo list is updated. Writable lists
					// then refresh their entry combos through UpdateWertefeldComboBoxen(0).
					if (strTyp == "GrafPro.BinVal_TextInactive") // txt0
					{
						var ers0 = Globals.Ersatztexte_0 as Ersatztexte;

						string sWert = MsGridUtils.UpdateValue(cell);
						IErsatztexteTranslator oErstTxt = Globals.Ersatztexte(0) as IErsatztexteTranslator;

						string ansurl = m_oBAC.GetBACnetProp("txt0");
						string vorurl1 = oErstTxt != null ? oErstTxt.GetTextFrom(ansurl) : ers0.TranslateItem(ansurl);
						if (vorurl1 != sWert)
						{
							string url = ers0.AddTranslatedValue(sWert);
							sWert = oErstTxt != null ? oErstTxt.GetTextFrom(url) : ers0.TranslateItem(url);
							if (url != sWert)
								FuncErsatztexte.UpdateStringListComboBox(url, sWert, cell);

							m_oBAC.SetBACnetProp(url, "txt0");
							m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
							if (m_oWorkingCopy.RW) UpdateWertefeldComboBoxen(0);
							m_IFDlg.ApplyButton(true);
						}
					}
					else if (strTyp == "GrafPro.BinVal_TextActive") // txt1
					{
						var ers1 = Globals.Ersatztexte_1 as Ersatztexte;

						string sWert = MsGridUtils.UpdateValue(cell);
						IErsatztexteTranslator oErstTxt = Globals.Ersatztexte(1) as IErsatztexteTranslator;

						string ansurl = m_oBAC.GetBACnetProp("txt1");
						string vorurl1 = oErstTxt != null ? oErstTxt.GetTextFrom(ansurl) : ers1.TranslateItem(ansurl);
						if (vorurl1 != sWert)
						{
							string url = ers1.AddTranslatedValue(sWert);
							sWert = oErstTxt != null ? oErstTxt.GetTextFrom(url) : ers1.TranslateItem(url);
							if (url != sWert)
								FuncErsatztexte.UpdateStringListComboBox(url, sWert, cell);

							m_oBAC.SetBACnetProp(url, "txt1");
							m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
							if (m_oWorkingCopy.RW) UpdateWertefeldComboBoxen(1);
							m_IFDlg.ApplyButton(true);
						}
					}
					else if (strTyp == "GrafPro.ListenPara_NumItem")
					{
						TabParaField ListenTabelle = ((CSaGPItemListenParameter)m_oWorkingCopy).WerteFeld;

						uint alt = ListenTabelle.NumItem;
						// uint.Parse throws on non-numeric text; the catch below then cancels the
						// edit.
						uint neu = uint.Parse(((CGridComboBoxCell)cell).Value);

						if (alt != neu)
						{
							((CSaGPItemListenParameter)m_oWorkingCopy).ChangeNumItem(neu,((int)BACnetBinaryPV.INACTIVE).ToString("D"), m_oBAC,DateTime.Now);
							CreateMyGrid();

							m_oBAC.SetBACnetProp(ListenTabelle.NumItem.ToString(), "item");
							m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
							m_IFDlg.ApplyButton(true);
						}
					}
					else if (strTyp == "GrafPro.TextExport")
					{
						// Analysieren, ob Bit "Export" gesetzt werden muss
						bool bNeu = ((CGridCheckBoxCell)cell).Value;
						// Written only when the stored flag differs, after which the owning dialog
						// is asked to refresh its BACnet view.
						bool bAlt = m_oBAC.GetBACnetProp("Export").ToBool();

						if (bAlt != bNeu)
						{
							// IsExported Flag in ConfigOption verändern 
							((CGridCheckBoxCell)cell).Value = bNeu;
							m_oBAC.SetBACnetProp(bNeu ? "1" : "0", "Export");
							m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
							m_IFDlg.UpdateBACnetEditFrm();
							// Apply aktivieren...
							m_IFDlg.ApplyButton(true);
						}
					}
					//---------- ModBus Slave
					else if (strTyp == "GrafPro.ModbusReg")
					{
						decimal DefValue = ((CGridNumericUpDownCell)cell).Value;

						// Test korrekte Wahl des Modbusregister
						TabParaField ListenTabelle = ((CSaGPItemListenParameter)m_oWorkingCopy).WerteFeld;
						int iMaxCnt = (int)ListenTabelle.NumItem;
						bool bAllowedMHReg = false;

						uint id = m_IFinfo.GetHelperInstance.GetIdCPU(m_IFinfo.View.IFDoc, m_oWorkingCopy.Object_Identifier);
						uint idObj = m_oWorkingCopy.Object_Identifier;
						string sProps = m_oWorkingCopy.Properties;

						// An invalid register colours the cell red, disables both OK and Apply and
						// returns without saving. A valid one restores the background, re-enables
						// OK and saves only if it differs from the stored value.
						if (m_IFHwInfo.IsValid(id, idObj, (int)DefValue, sProps, bAllowedMHReg, iMaxCnt))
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

						int iDefValue = m_oBAC.GetBACnetProp("ModbusReg").ToInt();
						if (iDefValue != DefValue)
						{
							// Wert korrekt => speichern
							m_oBAC.SetBACnetProp(DefValue.ToString(), "ModbusReg");
							m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
							m_IFDlg.ApplyButton(true);
						}
					}
					else if (strTyp == "GrafPro.ModbusSkal")
					{
						decimal DefValue = ((CGridNumericUpDownCell)cell).Value;
						// Stored only when the stored value differs from the new value.
						uint iDefValue = m_oBAC.GetBACnetProp("ModbusSkal").ToUInt();

						if (iDefValue != DefValue)
						{
							m_oBAC.SetBACnetProp(DefValue.ToString(), "ModbusSkal");
							m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
							m_IFDlg.ApplyButton(true);
						}
					}
					else if (strTyp == "GrafPro.ModbusErw")
					{
						bool bNeu = ((CGridCheckBoxCell)cell).Value;
						// Stored as "1" or "0" only when the flag changes.
						bool bAlt = m_oBAC.GetBACnetProp("ModbusErw").ToBool();

						if (bAlt != bNeu)
						{
							m_oBAC.SetBACnetProp(bNeu ? "1" : "0", "ModbusErw");
							m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
							m_IFDlg.ApplyButton(true);
						}
					}
					else if (strTyp == "GrafPro.ModbusSlaveKat")
					{
						string sNeu = ((CGridTextBoxCell)cell).Value;
						// The category text is stored only when it changes.
						string sAlt = m_oBAC.GetBACnetProp("ModbusSlaveKat");

						if (sAlt != sNeu)
						{
							m_oBAC.SetBACnetProp(sNeu, "ModbusSlaveKat");
							m_oWorkingCopy.Properties = m_oBAC.BuildPropertyString();
							m_IFDlg.ApplyButton(true);
						}
					}
					else if (strTyp == "GrafPro.SecurityUserRole")
					{
						// Roles are compared by translated key. If no role's translated key equals
						// the chosen text, the edit is cancelled.
						String oldWert = LangUtils.Translate(((IRoleDP)m_oWorkingCopy).SecurityRole.Key);
						String newWert = ((CGridComboBoxCell)cell).Value;

						if (oldWert != newWert)
						{
							bool bFound = false;
							foreach (var item in GrafProSecurityRoles.GetRoles)
							{
								if (LangUtils.Translate(item.Key) == newWert)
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

					else
					{
						// Liste Wert
						if (strTyp.Length == "$&§1_001".Length && strTyp.Substring(0, 3) == "$&§")
						{
							CGridComboBoxCell ComboBox = cell as CGridComboBoxCell;
							if (ComboBox != null)
							{
								uint uiIdx;
								char cTyp = strTyp[3];
								if (!uint.TryParse(strTyp.Substring(5, 3), out uiIdx))
								{
									e.Cancel = true;
									return;
								}

								TabParaField ListenTabelle = ((CSaGPItemListenParameter)m_oWorkingCopy).WerteFeld;

								TabParaFieldItem item = ListenTabelle[uiIdx] as TabParaFieldItem;
								if (item != null)
								{
									int iNewIdx = ComboBox.selectedIndex;
									// The stored value must parse as an int; otherwise the
									// exception is caught and the edit is cancelled.
									int iOldIdx = int.Parse(item.Wert);

									if (iNewIdx != iOldIdx)
									{
										item.Wert = iNewIdx.ToString();
										// The change time is stored as a Unix timestamp string.
										item.WertGeaendert = TimeUtils.GetUnixTimeStamp(DateTime.Now).ToString();
										// Online, the row gets an edit icon and its index is
										// recorded as differing. RemoveRowIcon later clears the
										// icon, but not the record.
										if (m_IFinfo.View.OnlineBetrieb())
										{
											// Icon Wert geändert ist im Gegensatz zu den bisher bekannten Lösungen immer außen
											// setzen
											ComboBox.parentRow.icon = ImageLib.GProIcon("16_EditElement");

											if (!m_tabDetectDiff.ContainsKey(uiIdx))
												m_tabDetectDiff.Add(uiIdx, null);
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
						else
							e.Cancel = true;
					}
				}
				else
					e.Cancel = true;
			}
			catch (Exception)
			{
				// Any exception in the branches above, for example a failed cast or parse, cancels
				// the edit.
				e.Cancel = true;
			}
		}

		#region ISheetEditDP Member

		/// <summary>
		/// Runs only for objects of type 'P' whose accessManager is an AccessHandleDpManager. The
		/// plan ID is converted to a logical address, and ReadItemLP returns results keyed by each
		/// entry's ItemId. Entries with ItemId 0 or without a result are skipped.
		/// </summary>
		public void UpdateOnlineValue(object accessManager)
		{
			// Interface IOnlineUpdate
			// Online Variablen anzeigen
			// 1.) Lesen

			if (m_oWorkingCopy.MyTyp == 'P')
			{
				var inst = accessManager as AccessHandleDpManager;
				if (inst != null)
				{
					// Adresskonvertierung von PlanID zu logischer Adresse vornehmen MsgOne braucht die log. Adressen
					uint uiLogAdr;
					if (inst.ConvertPlanIDtoLogAdr(out uiLogAdr, m_IFinfo.GetHelperInstance.GetPlanId(m_IFinfo.View.IFDoc, m_oWorkingCopy.Object_Identifier)))
					{
						// Liste Abonieren
						Hashtable tabLP = inst.ReadItemLP(((CSaGPItemParameter)(CSaGPItemListenParameter)m_oWorkingCopy).ID, uiLogAdr);
						if (tabLP != null)
						{
							TabParaField ListenTabelle = ((CSaGPItemListenParameter)m_oWorkingCopy).WerteFeld;
							string strValue = null, strValue2 = null;

							for (uint ulIdx = 1; ulIdx <= ListenTabelle.NumItem; ulIdx++)
							{
								TabParaFieldItem item = ListenTabelle[ulIdx] as TabParaFieldItem;
								if (item.ItemId != 0)
								{
									ResultAvisedDP res = tabLP[item.ItemId] as ResultAvisedDP;
									if (res != null)
									{
										CpsDpkt ps = new CpsDpkt(res.PropDP);
										long l = 0;

										// ExtValue's return value decides whether the value cell's
										// text is formatted; the status cell text is never
										// formatted.
										bool bFormatValue = ps.ExtValue(ref l, ref strValue, ref strValue2);
										UpdateMyValue(ulIdx, strValue, bFormatValue, "$&§2_" + ulIdx.ToString("D3"));
										UpdateMyValue(ulIdx, strValue2, false, "$&§3_" + ulIdx.ToString("D3"));

										// Vergleich des NumItem definierten Standardwert mit der Online-Einstellung
										// Wenn abweichend einfärben
										CGridCell cell = MsGridUtils.FindCellByTag(cmsGrid, "$&§1_" + ulIdx.ToString("D3"));
										CGridTextCell cellOn = MsGridUtils.FindCellByTag(cmsGrid, "$&§2_" + ulIdx.ToString("D3")) as CGridTextCell;
										// Rows lacking either the configured cell or the online
										// cell are skipped.
										if (cell == null || cellOn == null) continue;

										string sItem = "";
										if (cell is CGridComboBoxCell)
										{
											int idx = ((CGridComboBoxCell)cell).selectedIndex;
											if (idx >= 0 && (idx < ((CGridComboBoxCell)cell).items.Count))
												sItem = ((CGridComboBoxCell)cell).items[idx];
										}
										else if (cell is CGridTextBoxCell)
											sItem = ((CGridTextBoxCell)cell).Value.Trim();

										// Both sides are compared as display text, because
										// UpdateMyValue has already turned the online number into
										// the matching combo item. A difference turns the row
										// yellow and records the index; a match restores the
										// background and removes the record.
										if (sItem != cellOn.Value.Trim())
										{
											// Darstellung
											cell.backColor = Color.Yellow;

											// Ansicht
											if (!m_tabDetectDiff.ContainsKey(ulIdx))
												m_tabDetectDiff.Add(ulIdx, null);
										}
										else
										{
											cell.backColor = GridTextCell.ROW_COLOR_Background;

											if (m_tabDetectDiff.ContainsKey(ulIdx))
												m_tabDetectDiff.Remove(ulIdx);
										}
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Text starting with " *** " is shown unchanged. For an online value cell whose configured
		/// cell is a combo, the number is rounded by adding 0.5 and truncating, e.g. 0.7 gives 1
		/// and shows items[1]. An index outside the items stays as "B(n)". Other cells are
		/// formatted only if requested and their tag is a SaAnaTextBoxFormat.
		/// </summary>
		private void UpdateMyValue(uint uiIdx, string strValue, bool bDoFormatValue, string strTag)
		{
			CGridCell cell = MsGridUtils.FindCellByTag(cmsGrid, strTag);
			if (cell != null)
			{
				if (!strValue.StartsWith(" *** "))
				{
					if (strTag.StartsWith("$&§2_"))
					{
						// Ermittle passen ZuWert
						CGridCell cell2 = MsGridUtils.FindCellByTag(cmsGrid, "$&§1_" + uiIdx.ToString("D3"));
						if (cell2 != null)
						{
							if (cell2 is CGridComboBoxCell)
							{
								int idx = (int)(strValue.ToDouble() + 0.5);
								strValue = "B(" + idx.ToString() + ")";
								if (idx >= 0 && (idx < ((CGridComboBoxCell)cell2).items.Count))
									strValue = ((CGridComboBoxCell)cell2).items[idx];
							}
							else
							{
								if (bDoFormatValue)
									if ((cell.tag != null) && (cell.tag is SaAnaTextBoxFormat))
										strValue = ((SaAnaTextBoxFormat)cell.tag).BuildFormattedString(strValue);
							}
						}
					}
				}

				if (cell is CGridTextBoxCell)
					((CGridTextBoxCell)cell).Value = strValue;
				else if (cell is CGridTextCell)
					((CGridTextCell)cell).Value = strValue;
			}
		}

		#endregion

		#region ISheetDP Member

		/// <summary>
		/// After Apply only the icons are cleared; m_tabDetectDiff keeps its entries.
		/// </summary>
		public void DoPostApplyButtonClick()
		{
			RemoveRowIcon();
		}

		public void DoSelect(string strSelector)
		{
		}

		public void UpdateDlgValue()
		{
			if (cmsGrid != null)
			{
				// The flag is read before m_oBAC is re-parsed, so the old and new values can be
				// compared below.
				bool bIsMSP = m_oBAC.GetBACnetProp("ModbusSlave").ToBool(); // Objekt ist ein Modbus Slave (Koppelpunkt) alt 

				// BACnet Properties
				m_oBAC = new Ixririo_BACnetXmlAtt(m_oWorkingCopy.Properties);

				// Zeilen und Spalten durchwandern und Daten auffrischen
				foreach (CGridRow row in cmsGrid.rows)
				{
					foreach (CGridCell cell in row.cells)
					{
						if ((cell != null) && (cell.tag != null) && (cell.tag is string))
						{
							switch ((string)cell.tag)
							{
								case "GrafPro.TextExport":
									if (cell is CGridCheckBoxCell)
										((CGridCheckBoxCell)cell).Value = m_oBAC.Export;
									break;

								default:
									break;
							}
						}
					}
				}

				// A changed Modbus slave flag adds or removes rows, so the grid is rebuilt instead
				// of refreshed in place.
				bool bIsMSN = m_oBAC.GetBACnetProp("ModbusSlave").ToBool(); // Objekt ist ein Modbus Slave (Koppelpunkt) neu

				if (bIsMSP != bIsMSN)
				{
					cmsGrid.rows.Clear();
					CreateMyGrid();
				}
			}
		}

		#endregion

		#region Verändertes SOll sammeln 

		/// <summary>
		/// Tabelle mit den änderten Soll-Items schicken
		/// </summary>
		public Hashtable DetectDiffDBtoOnline()
		{
			// Callers get a copy taken under the lock. Keys are boxed uint indices; code adding
			// keys must use uint too, since a boxed int would not match them.
			lock (m_tabDetectDiff)
				return new Hashtable(m_tabDetectDiff);
		}

		#endregion
	}
}
