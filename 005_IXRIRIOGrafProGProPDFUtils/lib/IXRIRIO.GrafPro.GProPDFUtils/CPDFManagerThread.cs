using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using IXRIRIO.E33_Utils.EventLog;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.E33_Utils.GrafPro.Interface;
using IXRIRIO.GrafPro.GProPDFBaseObjects;

namespace IXRIRIO.GrafPro.GProPDFUtils
{
    /// <summary>
    /// Runs a PDF manager away from the main window: the main window sets baseManager (then its
    /// pdfGroup) and calls startThread; the thread lets the manager write its document and then
    /// shows the file in the main window's PDF viewer, in the manager's viewer group; a manager
    /// that fails is reported in the status line. One document is made at a time: a start while
    /// one is being made is refused.
    /// </summary>
    public class CPDFManagerThread
    {
        private static readonly CPDFManagerThread s_manager = new CPDFManagerThread();

        private CPDFBaseManager m_baseManager = null;
        private Thread m_Thread = null;

        public static CPDFManagerThread manager
        {
            get { return s_manager; }
        }

        /// <summary>The manager the next startThread runs.</summary>
        public CPDFBaseManager baseManager
        {
            get { return m_baseManager; }
            set { m_baseManager = value; }
        }

        /// <summary>True while a document is being made.</summary>
        public bool isRunning
        {
            get { return m_Thread != null && m_Thread.IsAlive; }
        }

        /// <summary>
        /// Starts making the document of baseManager (STA thread: the managers show dialogs).
        /// </summary>
        public void startThread()
        {
            CPDFBaseManager oManager = m_baseManager;
            if (oManager == null || isRunning) return;

            m_Thread = new Thread(delegate () { run(oManager); });
            m_Thread.Name = "PDF " + oManager.GetType().Name;
            m_Thread.IsBackground = true;
            m_Thread.SetApartmentState(ApartmentState.STA);
            m_Thread.Start();
        }

        private static void run(CPDFBaseManager a_Manager)
        {
            try
            {
                a_Manager.startRenderDocument();

                string strPath = a_Manager.pdfPath;
                if (a_Manager.cancelled || string.IsNullOrEmpty(strPath) || !File.Exists(strPath)) return;

                IAppForm_Base oAppForm = Globals.AppForm as IAppForm_Base;
                if (oAppForm == null) return;
                MethodInvoker show = delegate () { oAppForm.ShowExtPdfViewer(a_Manager.pdfGroup, strPath); };
                Control oParent = a_Manager.parentControl;
                if (oParent != null && oParent.IsHandleCreated && !oParent.IsDisposed)
                    oParent.Invoke(show);
                else
                    show();
            }
            catch (Exception ex)
            {
                // The managers stop with an exception on data they cannot list (a broken CSV, a
                // file held open by a viewer: an IOException with the file's path). The thread
                // has no window of its own: the error goes to the log and the main window's
                // status line.
                string strError = LangUtils.Translate("$PDFListeRenderError") + ": " + ex.Message;
                SaEventLog.Do.WriteLog(MethodBase.GetCurrentMethod(), EventLogEntryType.Error, strError);
                SaPluginInterface.IAppFormFunc oAppForm = Globals.AppForm;
                if (oAppForm == null) return;
                MethodInvoker write = delegate () { oAppForm.WriteStatusMessage(strError); };
                Control oParent = a_Manager.parentControl;
                if (oParent != null && oParent.IsHandleCreated && !oParent.IsDisposed)
                    oParent.Invoke(write);
                else
                    write();
            }
        }
    }
}
