using System;
using System.Diagnostics;
using GProRemoting;

using IXRIRIO.E33_Utils.Trace;

namespace GrafPro2
{
    public class GP_PdfViewer
    {
        private Process m_oProcess = null;
        private string m_strProgPath = "";
        [System.Runtime.InteropServices.DllImport("User32", EntryPoint = "SetForegroundWindow")]
        static extern int SetForegroundWindow(int hwnd);
        [System.Runtime.InteropServices.DllImport("User32", EntryPoint = "ShowWindow")]
        static extern int ShowWindow(int hwnd, int nCmdShow);
        [System.Runtime.InteropServices.DllImport("User32", EntryPoint = "IsWindowVisible")]
        static extern int IsWindowVisible(int hwnd);

        /// <summary>
        /// Main window handle of a viewer started here, used for SetForegroundWindow. It stays 0
        /// when an already running viewer is reused.
        /// </summary>
        int m_hWND;
        const int SW_RESTORE = 9;
        const int SW_SHOW = 5;
        const int SW_HIDE = 0;

        System.Runtime.Remoting.Channels.IChannel m_ipcChannel;

        /// <summary>
        /// These two names are passed to the viewer as its two command-line arguments, and they
        /// also make up the IPC URL used for the proxy.
        /// </summary>
        string m_strName = "GrafPro";
        string m_strProxyObjectName = "PDFViewer";

        RemoteProxy m_proxy;
        
        /////////////////////////////////////////////////////////////////////
        //
        //  Konstructor wird mit dem Programmverzeichnis aufgerufen,
        //  in dem GrafProPDFViewer.exe liegt
        //
        /////////////////////////////////////////////////////////////////////
        public GP_PdfViewer(string strProgPath)
        {
            m_strProgPath = strProgPath;
        }

        /// <summary>
        /// Reuses the first running GrafProPDFViewer process if one exists, otherwise starts it
        /// from m_strProgPath. In the reuse case m_hWND is not updated, but the Exited handler is
        /// attached.
        /// </summary>
        protected void StartProcess()
        {
            string urlProxyObject = "ipc://" + m_strName + "/" + m_strProxyObjectName;
            
            Process[] pArr = Process.GetProcessesByName( "GrafProPDFViewer");
            // Attaches to the first process found. EnableRaisingEvents must be true, or Exited
            // never fires and the cached fields are never reset.
            if (pArr != null && pArr.GetLength(0) > 0 && pArr[0] != null)
            {
                m_oProcess = pArr[0];
                m_oProcess.EnableRaisingEvents = true;
                m_oProcess.Exited += new EventHandler(this.ExitProcessMsg);
                return;
            }

            try
            {
                //////////////////////////////////////////////////////////////////////
                // PDF-Viewer anzeigen
                m_oProcess = new Process();
                m_oProcess.EnableRaisingEvents = true;
                m_oProcess.StartInfo.CreateNoWindow = true;
                
                m_oProcess.StartInfo.FileName = m_strProgPath + @"\GrafProPDFViewer.exe";
                m_oProcess.StartInfo.WorkingDirectory = m_strProgPath;
                m_oProcess.StartInfo.Arguments = m_strName + " " + m_strProxyObjectName;
                m_oProcess.Start();
                m_oProcess.Exited += new EventHandler(this.ExitProcessMsg);
                // WaitForInputIdle blocks until the new process's message loop is idle, so
                // MainWindowHandle can be read afterwards. The method then pauses 500 ms before
                // returning.
                m_oProcess.WaitForInputIdle();
                m_hWND = (int)m_oProcess.MainWindowHandle;
                if (m_hWND != 0) SetForegroundWindow(m_hWND);
                System.Threading.Thread.Sleep(500);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Raised when the viewer exits, on a thread-pool thread because no SynchronizingObject is
        /// set. Clearing both fields makes the next ShowPDF start the process and rebuild the
        /// proxy.
        /// </summary>
        protected void ExitProcessMsg(object sender,EventArgs e)
        {
            m_proxy = null;
            m_oProcess = null;
        }
        /// <summary>
        /// PDF-Datei anzeigen
        /// </summary>
        /// <param name="strGroupPDF"></param>
        /// <param name="strDataPDF"></param>
        public void ShowPDF(string strGroupPDF, string strDataPDF)
        {
            // Order matters: the process is ensured before the proxy is created, because the proxy
            // talks to the channel hosted by that process.
            if (m_oProcess == null)
                StartProcess();
            if (m_proxy == null)
            {
                string urlProxyObject = "ipc://" + m_strName + "/" + m_strProxyObjectName;
                // Activator.GetObject only builds a client proxy and does not contact the server,
                // so a missing or unreachable viewer shows up as an exception at the first remote
                // call below.
                m_proxy = (RemoteProxy)Activator.GetObject(typeof(RemoteProxy), urlProxyObject);
                
            }
            if (m_proxy != null)
            {
                GProTraceMsg.Debug.Send("ShowPDF(): " + strGroupPDF + " File: " + strDataPDF);
                // sending string happens here    
                DataGroup1 objDataGroup = new DataGroup1();
                objDataGroup.StrGroup = strGroupPDF;
                objDataGroup.StrData = strDataPDF;
                // Wraps the group and file strings in a DataGroup1 and delivers them through the
                // remote Enforcer object.
                m_proxy.Enforcer.OnMessageReceived(new MessageEventArgs(objDataGroup));
            }
 
        }
        /// <summary>
        /// Does nothing unless both a process and a proxy are held, for example before the first
        /// ShowPDF or after the viewer exited.
        /// </summary>
        public void AbortPDFviewer()
        {
            if ((m_oProcess != null) && (m_proxy != null))
            {
                m_proxy.Enforcer.OnMessageReceived(new MessageEventArgs("ABORT"));
            }
        }


    }
}
;
