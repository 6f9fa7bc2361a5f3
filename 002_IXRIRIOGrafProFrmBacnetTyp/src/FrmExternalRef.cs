/*
 * Shows the external-reference settings of a BACnet working copy in a grid and writes edits back
 * into that object's properties. On Load, CreateMyGrid reads the settings from the working copy,
 * clamps them and builds the grid. The request-cycle row is always built, and a deadband row is
 * added only for analog value and analog list objects. Extra online columns appear only when the
 * view is online, the object resolves to a CPU and its type is 'P'. When a cell edit ends,
 * cmsGrid_endCellEdit re-reads the settings and compares them with the edited value. A changed
 * value is stored and the owning dialog is told to refresh and enable Apply; any other outcome
 * cancels the edit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using E2 = IXRIRIO.E33_Utils;
using SA = IXRIRIO.GrafPro.BACnet;
using IXRIRIO.MSGrid;
using IXRIRIO.GrafPro.BACnet;


namespace IXRIRIO.GrafPro.FrmBacnetTyp
{
    using MS = IXRIRIO.MSGrid;
    public partial class FrmExternalRef : Form, SaPluginInterface.ISheetEditDP
    {
        /// <summary>
        /// The object being edited. Its Properties are read each time the grid is built or an edit
        /// ends, and they are replaced after every accepted change.
        /// </summary>
        private IBACnet_Object m_oWorkingCopy = null;
        private SaPluginInterface.IGoObjectInfo m_IFinfo = null;
        private SaPluginInterface.IDlgEditDP m_IFDlg = null;
        /// <summary>
        /// Reset to false whenever an edit control is created, and set to true by myEditCtrlKeyDown
        /// when Return is pressed in that control.
        /// </summary>
        private bool m_bReturnPressed = false;
        /// <summary>
        /// Serves both as the lock object and as the source of the copy returned by
        /// DetectDiffDBtoOnline.
        /// </summary>
        private Hashtable m_tabDetectDiff = null;
        private E2.GrafPro.IHwInfo m_IFHwInfo = null;

        /// <summary>
        /// Only stores the collaborators here. The grid is built later in the Load handler, which
        /// dereferences m_IFinfo, so IFinfo must not be null.
        /// </summary>
        public FrmExternalRef(IXRIRIO.GrafPro.BACnet.IBACnet_Object oWorkingCopy, SaPluginInterface.IDlgEditDP IFDlg, SaPluginInterface.IGoObjectInfo IFinfo)
        {
            m_oWorkingCopy = oWorkingCopy;
            m_IFDlg = IFDlg;
            m_IFinfo = IFinfo;
            m_tabDetectDiff = new System.Collections.Hashtable();
            m_IFHwInfo = new IXRIRIO.GrafPro.HwUtils.HwInfo();
            InitializeComponent();
        }
        /// <summary>
        /// The allowed request-cycle choices, in ascending order. CreateMyGrid treats the first
        /// entry as the minimum and the last as the maximum, and uses the entry containing "1000"
        /// as the default.
        /// </summary>
        public const string const_ExtRefIntervalTimes = "50, 100, 250, 500, 1000, 2500, 5000, 10000, 30000, 60000";

        /// <summary>
        /// Detaches the icon from every grid row. It runs when the form closes and after Apply.
        /// </summary>
        protected void RemoveRowIcon()
        {
            foreach (MS.CGridRow r in this.cmsGrid.rows)
            {
                if (r.icon != null)
                {
                    Icon iconOld = r.icon;
                    r.icon = null;
                }
            }
        }

        /// <summary>
        /// Rebuilds the grid from scratch from the working copy's current external-reference data.
        /// It only reads the object and never changes it.
        /// </summary>
        private void CreateMyGrid()
        {
            MS.CGridRow row = null;
            MS.CGridCell cell = null;
            bool bOnlineAvailible = this.m_IFinfo.View.OnlineBetrieb();
            // True only when the helper finds a CPU id greater than zero for this object and the
            // object's type is not 'S'.
            bool bIsCpu = (this.m_IFinfo.GetHelperInstance.GetIdCPU(this.m_IFinfo.View.IFDoc, this.m_oWorkingCopy.Object_Identifier) > 0) && (this.m_oWorkingCopy.MyTyp != 'S');
            uint iAssocByAdmin = this.m_IFinfo.View.AssocByAdmin(this.m_oWorkingCopy.Object_Identifier);
            string strDecPlaces = "F1";

            this.SuspendLayout();
            E2.GrafPro.MsGridUtils.SetDefault(this.cmsGrid);
            E2.GrafPro.MsGridUtils.Clear(this.cmsGrid);
            E2.GrafPro.MsGridUtils.Alternate(this.cmsGrid, false);
            this.cmsGrid.Text = E2.GrafPro.LangUtils.Translate("m_ctrl_EA_Bezeichnung");


            MS.CGridColumnHeader myColKonfigWert = new MS.CGridColumnHeader();
            myColKonfigWert.text = E2.GrafPro.LangUtils.Translate("GrafPro.TextKonfWert");
            myColKonfigWert.width = 230;
            this.cmsGrid.columnHeaders.Add(myColKonfigWert);
            // The two online columns are added only under this condition. The width fixes further
            // down use the same test, so header indexes 1 and 2 exist whenever they are touched.
            if ((this.m_oWorkingCopy.MyTyp == 'P') && bOnlineAvailible && bIsCpu)
            {
                MS.CGridColumnHeader myColOnlineWert = new MS.CGridColumnHeader();
                myColOnlineWert.text = E2.GrafPro.LangUtils.Translate("GrafPro.TextOnline");
                myColOnlineWert.width = 130;
                this.cmsGrid.columnHeaders.Add(myColOnlineWert);
                MS.CGridColumnHeader myColOnlineStatus = new MS.CGridColumnHeader();
                myColOnlineStatus.text = E2.GrafPro.LangUtils.Translate("GrafPro.TextStatusOnline");
                myColOnlineStatus.width = 100;
                this.cmsGrid.columnHeaders.Add(myColOnlineStatus);
            }

            this.cmsGrid.rows.Clear();

            E2.SaProperty oExtRefSetting = null;
            oExtRefSetting = SA.ExternReferenceFunc.GetExternalReferenceData(this.m_oWorkingCopy.Properties);
            // When the object has no external-reference data, the grid keeps only its headers and
            // no rows.
            if (null != oExtRefSetting)
            {
                List<string> oTimes = E2.ListUtils.MakeGenericList(const_ExtRefIntervalTimes);
                int iIntervalTime = oExtRefSetting.GetItemInt("RequestCycle");
                int iMinCycleTime = Convert.ToInt32(oTimes[0]);
                // Example clamps: 0 or a negative value becomes 1000; 20 becomes 50; 90000 becomes
                // 60000; 45000 is kept as is, because values inside the range are not snapped to a
                // list entry. Find returns "1000" and not "10000", because it returns the first
                // match in list order.
                if (iIntervalTime <= 0)
                    iIntervalTime = Convert.ToInt32(oTimes.Find(delegate(string x) { return x.Contains("1000"); }));
                else if ((iIntervalTime > 0) && (iIntervalTime < iMinCycleTime))
                    iIntervalTime = iMinCycleTime;
                else if (iIntervalTime > Convert.ToInt32(oTimes[oTimes.Count - 1]))
                    iIntervalTime = Convert.ToInt32(oTimes[oTimes.Count - 1]);

                cell = IXRIRIO.GrafPro.Format.GridTextCell.CreateListBoxCell(this.cmsGrid, null, "GrafPro.External_RequestCycle", iIntervalTime.ToString(), oTimes, bOnlineAvailible);
                SF.AddOnlineColumns(cell, bOnlineAvailible && bIsCpu);

                string strAttName = SA.Ixririo_BACnetXmlAtt.GetAttName(m_oWorkingCopy.Properties);
                // The deadband applies only to analog objects. A negative stored value is shown as
                // 0.0, and the value is always shown with one decimal.
                if ((strAttName == "ANALOG_VALUE") || (strAttName == "ANALOG_LIST"))
                {
                    E2.GrafPro.MsGridUtils.Leerzeile(this.cmsGrid, false);
                    double dblDeadband = E2.GpConvert.ToDouble(oExtRefSetting.GetItemString("Deadband"));
                    if (dblDeadband < 0.0)
                        dblDeadband = 0.0;
                    cell = IXRIRIO.GrafPro.Format.GridTextCell.CreateAnaTextBox(this.cmsGrid, null, "GrafPro.External_DeadbandValue", dblDeadband.ToString("F1"), strDecPlaces, bOnlineAvailible);
                    SF.AddOnlineColumns(cell, bOnlineAvailible && bIsCpu);
                }
                // The automatic width fit is overridden right afterwards by fixed widths for the
                // known columns.
                this.cmsGrid.optimizeColumnWidths();
                this.cmsGrid.columnHeaders[0].width = 180;
                if ((this.m_oWorkingCopy.MyTyp == 'P') && bOnlineAvailible && bIsCpu)
                {
                    this.cmsGrid.columnHeaders[1].width = 130;
                    this.cmsGrid.columnHeaders[2].width = 100;
                }
                // A filler column in the grid's background colour, stretched to take up the
                // leftover width.
                this.cmsGrid.addDummyColumn(this.cmsGrid.BackColor);
                this.cmsGrid.extendLastColumn();
            }
            this.ResumeLayout(false);
        }


        #region Form Ereignishandler

        private void FrmExternalRef_Load(object sender, EventArgs e)
        {
            CreateMyGrid();
        }

        private void FrmExternalRef_FormClosed(object sender, FormClosedEventArgs e)
        {
            RemoveRowIcon();
        }

        #endregion

        #region MSGrid Ereignishandler

        /// <summary>
        /// Runs for each new editor control. Cells whose tag is an SaTextBoxFormat get their text
        /// box set up by that format object. A fresh KeyDown hook is attached so that Return
        /// presses can be tracked for this edit.
        /// </summary>
        private void cmsGrid_editControlCreated(object sender, MS.CMSGrid.CControlCreatedEventArgs args)
        {
            this.m_bReturnPressed = false;
            MS.CGridCell c = sender as MS.CGridCell;
            if ((c != null) && (c.tag != null) && (c.tag is IXRIRIO.GrafPro.Format.SaTextBoxFormat))
                ((IXRIRIO.GrafPro.Format.SaTextBoxFormat)c.tag).InitTextBox(args.control);
            args.control.KeyDown += new KeyEventHandler(this.myEditCtrlKeyDown);
        }

        private void myEditCtrlKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
                this.m_bReturnPressed = true;
        }

        private void cmsGrid_MouseUp(object sender, MouseEventArgs e)
        {
            if ((sender != null) && (e != null)
                 && (sender is MS.CMSGrid) && (e.Button == MouseButtons.Right))
            {
                bool bOnlineAvailible = m_IFinfo.View.OnlineBetrieb();
                if (bOnlineAvailible)
                {
                }
            }
        }

        /// <summary>
        /// Commits a finished cell edit into the working copy. Every path that does not store a
        /// changed value ends with e.Cancel set to true, including unchanged values, unknown cells
        /// and exceptions.
        /// </summary>
        private void cmsGrid_endCellEdit(object sender, CancelEventArgs e)
        {
            if (e.Cancel)
                return;
            
            try
            {
                MS.CGridCell c = sender as MS.CGridCell;
                if ((c != null) && (c.tag != null))
                {
                    MS.CGridTextBoxCell tc = (c as MS.CGridTextBoxCell);
                    if (c.tag is IXRIRIO.GrafPro.Format.SaAnaTextBoxFormat)
                    {
                        // The cell tag's ToString() gives the key that identifies the row, and
                        // that key is compared below.
                        string strRet = c.tag.ToString();
                        string strVal = ((IXRIRIO.GrafPro.Format.SaAnaTextBoxFormat)(c.tag)).BuildFormattedString(tc.Value);

                        // Deadband ?
                        if (strRet == "GrafPro.External_DeadbandValue")
                        {
                            E2.SaProperty oExtRefSetting = null;
                            oExtRefSetting = SA.ExternReferenceFunc.GetExternalReferenceData(this.m_oWorkingCopy.Properties);
                            if (null != oExtRefSetting)
                            {
                                decimal myWert = E2.GpConvert.ToDecimal(strVal);
                                decimal myAlt = E2.GpConvert.ToDecimal(oExtRefSetting.GetItemValue("Deadband"));
                                // Deadband limits are 0 to 99999.9. Example: entering 123456
                                // clamps to 99999.9, the cell text is updated to match, and
                                // "99999.9" is stored.
                                decimal myMax = Convert.ToDecimal(99999.9f);
                                decimal myMin = Convert.ToDecimal(0.0f);

                                if (myWert > myMax)
                                {
                                    myWert = myMax;
                                    tc.Value = Convert.ToString(myWert);
                                }
                                if (myWert < myMin)
                                {
                                    myWert = myMin;
                                    tc.Value = Convert.ToString(myWert);
                                }
                                // If the value equals the stored one, even after clamping, control
                                // falls through to the cancel at the end.
                                if (myWert != myAlt)
                                {
                                    oExtRefSetting.SetItemValue("Deadband", myWert.ToString("F1"));
                                    // SetExternalReferenceData returns a new property set, which
                                    // replaces the working copy's properties. Only after this is
                                    // the dialog refreshed and Apply enabled.
                                    this.m_oWorkingCopy.Properties = IXRIRIO.GrafPro.BACnet.ExternReferenceFunc.SetExternalReferenceData(oExtRefSetting, this.m_oWorkingCopy.Properties);
                                    this.m_IFDlg.UpdateBACnetEditFrm();
                                    this.m_IFDlg.ApplyButton(true);
                                    return; // alles gut gegangen
                                }
                            }
                        }
                    }

                    else if (c is MS.CGridComboBoxCell)
                    {
                        string strRet = c.tag.ToString();
                        string strVal = ((MS.CGridComboBoxCell)c).Value.ToString();

                        if (strRet == "GrafPro.External_RequestCycle")
                        {
                            E2.SaProperty oExtRefSetting = null;
                            oExtRefSetting = SA.ExternReferenceFunc.GetExternalReferenceData(this.m_oWorkingCopy.Properties);
                            if (null != oExtRefSetting)
                            {
                                // The chosen combo text is parsed as an integer and compared with
                                // the stored integer. Only a real change is written back.
                                int iNewCycle = E2.GpConvert.ToInt(strVal);
                                int iOldCycle = oExtRefSetting.GetItemInt("RequestCycle");
                                if (iOldCycle != iNewCycle)
                                {
                                    oExtRefSetting.SetItemValue("RequestCycle", iNewCycle.ToString());
                                    this.m_oWorkingCopy.Properties = IXRIRIO.GrafPro.BACnet.ExternReferenceFunc.SetExternalReferenceData(oExtRefSetting, this.m_oWorkingCopy.Properties);
                                    this.m_IFDlg.UpdateBACnetEditFrm();
                                    this.m_IFDlg.ApplyButton(true);
                                    return; // alles gut gegangen
                                }
                            }
                        }
                    }
                }
                e.Cancel = true;
            }
            catch
            {
                e.Cancel = true;
            }
        }

        #endregion


        #region ISheetEditDP Members

        public void UpdateOnlineValue(object accessManager)
        {

        }

        /// <summary>
        /// After Apply, row icons are cleared.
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
        }

        /// <summary>
        /// Returns a new Hashtable holding the same entries, taken under the table's lock, so the
        /// caller can enumerate it without holding that lock.
        /// </summary>
        public System.Collections.Hashtable DetectDiffDBtoOnline()
        {
            lock (m_tabDetectDiff)
            {
                return new Hashtable(this.m_tabDetectDiff);
            }
        }

        #endregion
    }




}
