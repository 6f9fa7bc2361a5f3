/*
 * Menu handlers on the main form for the documentation reports and a few utility dialogs, plus
 * three helpers that lay out fixed-column text lines for assembly listings. Each report handler
 * builds a report manager object, sets its options, assigns it to the shared
 * CPDFManagerThread.manager.baseManager, sets pdfGroup and only then calls startThread. Because
 * pdfGroup is written through baseManager, it must come after the baseManager assignment, or it
 * would change the previous manager instead. The Format*HelpLine helpers return a header line when
 * given no data and a data line otherwise.
 */
using System;
using System.Text;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Diagnostics;

using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.E33_Utils.GrafPro.Interface;

using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.E33_Utils.EventLog;

using SaPluginInterface;


using Northwoods.Go;
using IXRIRIO.GrafPro.GProPDFUtils;
using GProWpfCtrlLib;

namespace GrafPro2
{
    /// <summary>
    /// Main windows class of GrafPro
    /// </summary>
    public partial class AppMainForm : System.Windows.Forms.Form,
                               IXRIRIO.E33_Utils.EventLog.IEventLogNotiy,
                               IXRIRIO.E33_Utils.GrafPro.IMessengerNotify,
                               SaPluginInterface.IProjektDaten,
                               SaPluginInterface.ISaPluginHost,
                               SaPluginInterface.IAppForm,
                               IXRIRIO.E33_Utils.GrafPro.Interface.IAppForm_Base,
                               SaPluginInterface.IAppFormFunc,
                               SaPluginInterface.ISplashWindow,
                               IXRIRIO.E33_Utils.EventLog.SaErrorMessageBox.IFrmGpErrorText
    {
        private void menuShowTcpIpJournal_Click(object sender, EventArgs e)
        {
            try
            {
                // The journal dialog is created on the first click and kept in m_dlgTcpIpJournal;
                // later clicks call Show on that same instance instead of opening another.
                if (m_dlgTcpIpJournal == null)
                {
                    m_dlgTcpIpJournal = new FormTcpIpJournal(this);
                    m_dlgTcpIpJournal.Show();
                }
                else
                    m_dlgTcpIpJournal.Show();
            }
            catch (Exception eSys)
            {
                // Only the exception message is passed to the error box, so the stack trace is not
                // shown.
                MessageBoxSa.ShowException(eSys.Message);
            }
        }

        private void menuNewPropertiesSlotFb(object sender, EventArgs e)
        {
            CheckNewFeatureFromFB();
        }

        private void menuCheckAndConvertCommentToTextExtObject(object sender, EventArgs e)
        {
            string textNotEmpty;

            // Two conversions run one after the other; the second call writes textNotEmpty again,
            // so after both calls it holds the second call's out value. The counts they return are
            // stored in locals and not used further in this handler.
            KeyValuePair<int, int> FbpsCounts = CheckAndConvertToTextExtObject_OnlyTextEmpty(out textNotEmpty, true, true);
            int convertCommentToTabProzessModellCounts = ConvertCommentToTabProzessmodell(out textNotEmpty);
        }

        private void menuCreateNewProjectLanguage(object sender, EventArgs e)
        {
            CreateNewProjectLanguage frm = new CreateNewProjectLanguage();
            frm.ShowDialog();
        }

        private void menuShowQvInfo(object sender, EventArgs e)
        {
            FormQvInfo oDlg = new FormQvInfo();
            oDlg.ShowDialog();
        }

        private void FirmwareUpdaten(object sender, EventArgs e)
        {
            // Without a current project nothing happens, because the firmware dialog is built from
            // the project's name.
            Anlage oProject = Daten.CurrentProjekt;
            if (oProject != null)
            {
                Dlg.FormUpdateFirmware oDlg = new Dlg.FormUpdateFirmware(oProject.Name);
                oDlg.ShowDialog();
            }
        }

        protected virtual void menuDokumentationProjectOverview_Click(object sender, EventArgs e)
        {
            // A new CDokumentationManager is created on every click and replaces whatever manager
            // the shared thread object held before.
            CPDFManagerThread.manager.baseManager = new CDokumentationManager(this);
            CPDFManagerThread.manager.baseManager.pdfGroup = "LISTE";
            CPDFManagerThread.manager.startThread();
        }

        protected virtual void menuDokumentationBelegungslisteDoku_Click(object sender, EventArgs e)
        {
            // The operation variant further down builds the same list; the two differ only in
            // printCheckColumns, which is false here and true there.
            CAssignmentListManager dokuPDFManager = new CAssignmentListManager(TAssignmentListType.projectListVariablePath, this);
            // showSaveAs is set to false for both the documentation and operation variants of the
            // assignment list.
            dokuPDFManager.showSaveAs = false;
            dokuPDFManager.printCheckColumns = false;
            CPDFManagerThread.manager.baseManager = dokuPDFManager;
            CPDFManagerThread.manager.baseManager.pdfGroup = "HW";
            CPDFManagerThread.manager.startThread();
        }

        protected virtual void menuDokumentationBelegungslisteBetrieb_Click(object sender, EventArgs e)
        {
            CAssignmentListManager dokuPDFManager = new CAssignmentListManager(TAssignmentListType.projectListVariablePath, this);
            dokuPDFManager.showSaveAs = false;
            // Turning on printCheckColumns is the only thing that sets this operation variant
            // apart from the documentation variant above.
            dokuPDFManager.printCheckColumns = true;
            CPDFManagerThread.manager.baseManager = dokuPDFManager;
            CPDFManagerThread.manager.baseManager.pdfGroup = "HW";
            CPDFManagerThread.manager.startThread();
        }

        protected virtual void menuDokumentationModbusDPListeDoku_Click(object a_oSender, EventArgs a_Args)
        {
            // Same pattern as the assignment list: this documentation variant sets
            // printCheckColumns to false, and the operation variant below sets it to true.
            CModbusDPListManager dokuPDFManager = new CModbusDPListManager(TModbusDPListType.projectListVariablePath, this);
            dokuPDFManager.showSaveAs = false;
            dokuPDFManager.printCheckColumns = false;
            CPDFManagerThread.manager.baseManager = dokuPDFManager;
            CPDFManagerThread.manager.baseManager.pdfGroup = "HW";
            CPDFManagerThread.manager.startThread();
        }

        protected virtual void menuDokumentationModbusDPListeBetrieb_Click(object a_osender, EventArgs a_Args)
        {
            CModbusDPListManager dokuPDFManager = new CModbusDPListManager(TModbusDPListType.projectListVariablePath, this);
            dokuPDFManager.showSaveAs = false;
            dokuPDFManager.printCheckColumns = true;
            CPDFManagerThread.manager.baseManager = dokuPDFManager;
            CPDFManagerThread.manager.baseManager.pdfGroup = "HW";
            CPDFManagerThread.manager.startThread();
        }

        protected virtual void menuDokumentationSingalList_Click(object sender, EventArgs e)
        {
            // The three CListManager handlers share one manager type and pick the report with
            // listType; only the combined parameter and signal list sets showFilter to true.
            CListManager dokuPDFManager = new CListManager(this);
            dokuPDFManager.listType = TListType.signalList;
            dokuPDFManager.showFilter = false;
            CPDFManagerThread.manager.baseManager = dokuPDFManager;
            CPDFManagerThread.manager.baseManager.pdfGroup = "LISTE";
            CPDFManagerThread.manager.startThread();
        }

        protected virtual void menuDokumentationParameterList_Click(object sender, EventArgs e)
        {
            CListManager dokuPDFManager = new CListManager(this);
            dokuPDFManager.listType = TListType.parameterList;
            dokuPDFManager.showFilter = false;
            CPDFManagerThread.manager.baseManager = dokuPDFManager;
            CPDFManagerThread.manager.baseManager.pdfGroup = "LISTE";
            CPDFManagerThread.manager.startThread();
        }

        protected virtual void menuDokumentationDataPointList_Click(object sender, EventArgs e)
        {
            CListManager dokuPDFManager = new CListManager(this);
            // The combined list is the only CListManager case with showFilter enabled; the
            // signal-only and parameter-only lists turn it off.
            dokuPDFManager.listType = TListType.paramterAndSignalList;
            dokuPDFManager.showFilter = true;
            CPDFManagerThread.manager.baseManager = dokuPDFManager;
            CPDFManagerThread.manager.baseManager.pdfGroup = "LISTE";
            CPDFManagerThread.manager.startThread();
        }

        protected virtual void menuTimeprogrammAndCalendarList_Click(object sender, EventArgs e)
        {
            // This manager is started without any options set, so it runs with whatever defaults
            // its constructor gives it.
            CTimeprogrammAndCalendarManager dokuPDFManager = new CTimeprogrammAndCalendarManager(this);
            CPDFManagerThread.manager.baseManager = dokuPDFManager;
            CPDFManagerThread.manager.baseManager.pdfGroup = "LISTE";
            CPDFManagerThread.manager.startThread();
        }

        protected virtual void menuParameterAquisitionList_Click(object a_oSender, EventArgs a_Args)
        {
            CParameterAquisitionListManager oManager = new CParameterAquisitionListManager(this);
            CPDFManagerThread.manager.baseManager = oManager;
            CPDFManagerThread.manager.baseManager.pdfGroup = "LISTE";
            CPDFManagerThread.manager.startThread();
        }
        protected virtual void menuBACnetObjectListDevice_Click(object a_oSender, EventArgs a_Args)
        {
            CBACnetObjectListManager oManager = new CBACnetObjectListManager(this);
            // The two BACnet handlers differ only in sorting, by device here and by station in the
            // next handler; both use the "BACNET" group.
            oManager.sorting = TBACnetObjectListSortedBy.device;
            CPDFManagerThread.manager.baseManager = oManager;
            CPDFManagerThread.manager.baseManager.pdfGroup = "BACNET";
            CPDFManagerThread.manager.startThread();
        }
        protected virtual void menuBACnetObjectListStation_Click(object a_oSender, EventArgs a_Args)
        {
            CBACnetObjectListManager oManager = new CBACnetObjectListManager(this);
            oManager.sorting = TBACnetObjectListSortedBy.station;
            CPDFManagerThread.manager.baseManager = oManager;
            CPDFManagerThread.manager.baseManager.pdfGroup = "BACNET";
            CPDFManagerThread.manager.startThread();
        }

        protected virtual void menuDokumentationProzessviewASCII_Click(object sender, EventArgs e)
        {
            // The flag passed to doDokumentationProzessview selects the format: false for the
            // ASCII menu item, true for the CSV one.
            doDokumentationProzessview(false);
        }
        protected virtual void menuDokumentationProzessviewCSV_Click(object sender, EventArgs e)
        {
            doDokumentationProzessview(true);
        }

        private string FormatDeltaHelpLine(string strName,
                                           string strCurrRevision,
                                           string strReleaseRevison)
        {
            // The builder starts as a long run of spaces that reaches past the largest insert
            // offset, so Insert at 76 stays within the string. Insert pushes existing text to the
            // right rather than overwriting it, and each offset is counted from the start of the
            // line.
            StringBuilder strTmp = new StringBuilder("                                                                                                                                                       " +
                                                     "                                                                                                                              ");
            // An empty strName selects the header row; any non-empty name produces a data row.
            if (strName.Length > 0)
            {
                // Names are cut to 40 characters, so the release column at 43 always lands in the
                // padding. For example, "Pump" fills 0–3, spaces fill 4–42, and the revision
                // starts at 43.
                strTmp.Insert(0, strName.Substring(0, strName.Length > 40 ? 40 : strName.Length));
                // The release revision is capped at 30 characters and ends by index 72, before the
                // current-revision column at 76. In the data row the release revision comes first
                // and the current revision second.
                strTmp.Insert(43, strReleaseRevison.Substring(0, strReleaseRevison.Length > 30 ? 30 : strReleaseRevison.Length));
                strTmp.Insert(76, strCurrRevision.Substring(0, strCurrRevision.Length > 65 ? 65 : strCurrRevision.Length));
            }
            else // Überschrift
            {
                // Header labels are translated and not truncated, unlike the data values.
                strTmp.Insert(0, LangUtils.Translate("$STL_AssemblyName"));
                strTmp.Insert(43, LangUtils.Translate("$STL_AssemblyRevision"));
                strTmp.Insert(76, LangUtils.Translate("$STL_AssemblyCurrentRevision"));
            }
            // Trim drops the trailing padding, so lines have different lengths and do not keep the
            // full fixed width.
            return strTmp.ToString().Trim();
        }

        private string FormatIxririoHelpLine(IXRIRIO.E33_Utils.SaProperty prop)
        {
            StringBuilder strTmp = new StringBuilder("                                                                                                                                                       " +
                                                     "                                                                                                                              ");
            if (prop != null)
            {
                string strName = prop.Name;
                string strVersion = prop.GetItemString("Version");
                string strFileLastWrite = prop.GetItemString("FileLastWrite");
                string strIsDotNet = prop.GetItemString("IsDotNet");
                string strInfoVersion = prop.GetItemString("InformationalVersion");
                // Only the exact string "0" for IsDotNet adds the "*) " prefix. Any other value,
                // including an empty one, gives no prefix.
                string strMarker = (strIsDotNet == "0") ? "*) " : "";

                // The 3-character marker plus at most 35 name characters fills at most indexes
                // 0–37, so the version at 38 can follow with no space between them.
                strTmp.Insert(0, strMarker + strName.Substring(0, strName.Length > 35 ? 35 : strName.Length));
                // The version is capped at 20 characters and ends by index 57, leaving a 2-space
                // gap before the informational version at 60.
                strTmp.Insert(38, strVersion.Substring(0, strVersion.Length > 20 ? 20 : strVersion.Length));
                // The informational version is capped at 30 characters and ends by index 89,
                // directly before the file date column at 90.
                strTmp.Insert(60, strInfoVersion.Substring(0, strInfoVersion.Length > 30 ? 30 : strInfoVersion.Length));
                strTmp.Insert(90, strFileLastWrite.Substring(0, strFileLastWrite.Length > 30 ? 30 : strFileLastWrite.Length));
            }
            else // Überschrift
            {
                // The header fills only three columns; no label is inserted at 60 for the
                // informational-version column.
                strTmp.Insert(0, LangUtils.Translate("$STL_AssemblyName"));
                strTmp.Insert(38, LangUtils.Translate("$STL_AssemblyRevision"));
                strTmp.Insert(90, LangUtils.Translate("$STL_AssemblyCreated"));
            }
            return strTmp.ToString().Trim();
        }
        private string FormatExternHelpLine(IXRIRIO.E33_Utils.SaProperty prop)
        {
            StringBuilder strTmp = new StringBuilder("                                                                                                                                                     " +
                                                    "                                                                                                                                 ");
            if (prop != null)
            {
                string strName = prop.Name;
                string strVersion = prop.GetItemString("Version");
                string strProduct = prop.GetItemString("Product");
                string strCompany = prop.GetItemString("Company");
                string strIsDotNet = prop.GetItemString("IsDotNet");
                // As in the other helper, a marker is added only when IsDotNet is exactly "0".
                string strMarker = (strIsDotNet == "0") ? "*) " : "";

                // The marker plus up to 50 name characters fills at most 53 characters, which is
                // exactly the version column offset.
                strTmp.Insert(0, strMarker + strName.Substring(0, strName.Length > 50 ? 50 : strName.Length));
                // The version is capped at 20 characters and ends by index 72, leaving 3 spaces
                // before the product column at 76.
                strTmp.Insert(53, strVersion.Substring(0, strVersion.Length > 20 ? 20 : strVersion.Length));
                // The product is capped at 40 characters and ends by index 115, leaving 3 spaces
                // before the company column at 119.
                strTmp.Insert(76, strProduct.Substring(0, strProduct.Length > 40 ? 40 : strProduct.Length));
                strTmp.Insert(119, strCompany.Substring(0, strCompany.Length > 30 ? 30 : strCompany.Length));
            }
            else // Überschrift
            {
                // The header labels use the same four offsets as the data row, so each label sits
                // above its column as long as the translated text fits the column width.
                strTmp.Insert(0, LangUtils.Translate("$STL_AssemblyName"));
                strTmp.Insert(53, LangUtils.Translate("$STL_AssemblyRevision"));
                strTmp.Insert(76, LangUtils.Translate("$STL_AssemblyProduct"));
                strTmp.Insert(119, LangUtils.Translate("$STL_AssemblyFirma"));
            }
            return strTmp.ToString().Trim();
        }
    }
}
