/*
 * Entry point of the application. A single "-install" argument, trimmed and not case-sensitive,
 * only initialises the event log in install mode. Otherwise it enables visual styles and allows
 * one instance per process name. A second start restores and brings the existing window to the
 * front and then ends. The first instance checks a fixed release version string and runs
 * AppMainForm. Failures in Main and unhandled UI-thread exceptions are logged and shown, and both
 * paths report them through the shared static mainForm.
 */
using System;
using System.Text;
using System.Reflection;
using System.Runtime.InteropServices;

using System.Threading;
using System.Diagnostics;
using System.Windows.Forms;

using GProProgrammInfo;

using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.EventLog;
using IXRIRIO.E33_Utils.Exception;




using IXRIRIO.GrafPro.DataBase;


namespace GrafPro2
{
    class GrafProApp
    {
        #region Dll

        [DllImport("User32", EntryPoint = "SetForegroundWindow")]
        private static extern int SetForegroundWindow(int hwnd);
        // Activate an application window.
        [DllImport("User32", EntryPoint = "ShowWindow")]
        private static extern int ShowWindow(int hwnd, int nCmdShow);
        private const int SW_HIDE = 0;
        private const int SW_SHOW = 5;
        private const int SW_RESTORE = 9;

        #endregion
        #region Mainform

        /// <summary>
        /// Shared between Main and Application_ThreadException. The handler stores the fatal
        /// exception on it, and Main reads it after the message loop returns.
        /// </summary>
        private static AppMainForm mainForm = null;
        #endregion
        #region Startup

        [STAThread]
        static void Main(string[] args)
        {
            bool blnInstallation = false;
            // Only exactly one argument is checked, so a start with no argument or with several
            // arguments takes the normal path.
            if (args.Length == 1)
            {
                string strArg = args[0].Trim().ToUpper();
                
                blnInstallation = (strArg == "-INSTALL");
            }
            // Registered before either branch, so UI-thread exceptions in any later
            // Application.Run reach the handler.
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
            if (blnInstallation == false)
            {
                SaEventLog.Init(false, "Grafische Projektierung", "IXRIRIO AG");
                
                Application.EnableVisualStyles();

                Process p = Process.GetCurrentProcess();
 
                //
                // Diagnose bei zweiten Aufruf:how to bring a minimized window to front in C# .net
                //
                if (p != null)
                {
                    // The list includes this process, so a length of 1 means no other instance
                    // with the same process name is running on the machine.
                    Process[] arrP = Process.GetProcessesByName(p.ProcessName);
                    if (arrP.Length <= 1)
                    {

                        try
                        {
                            // The literal string is parsed, and if it is not valid the form is
                            // never created and only a message box appears.
                            VersionDef.ParsedVerInfo oVerInfo =
                                GProProgrammInfo.VersionDef.ParseReleaseVersionString("3.91.07 [Rev. 457]");
                            if (oVerInfo.Valid)
                            {
                                //
                                // AppMainForm - MainWindow
                                //
                                mainForm = new AppMainForm();
                                // The constructor may already set FatalException, and then the
                                // message loop is skipped. After Run returns, a stored exception,
                                // including one set by the thread-exception handler, is rethrown
                                // into the catch below.
                                if (mainForm.FatalException == null)
                                    Application.Run(mainForm);
                                if (mainForm.FatalException != null)
                                    throw mainForm.FatalException;
                            }
                            else
                            {
                                StringBuilder strb = new StringBuilder();
                                strb.AppendLine("Prog-ReleaseVersion <3.91.07 [Rev. 457]> ist ungültig !");
                                strb.AppendLine("");
                                strb.AppendLine("(siehe Aufbau des String's ReleaseVersion in GProProgrammInfo)");

                                MessageBox.Show(strb.ToString(), "IXRIRIO Grafische Projektierung TROVIS 6690");

                            }
                        }
                        catch (Exception e)
                        {
                            // Converts any exception to a GPException so that logging and display
                            // use one type.
                            GPException exception = GPException.CastException(e);

                            SaEventLog.Do.WriteToErrLog(MethodBase.GetCurrentMethod(), exception);

                            SaErrorMessageBox.DisplayError(exception);

                            // Only a form that is not yet closed gets the exception stored and an
                            // exit requested. If Application.Exit itself throws,
                            // DoOnExceptionTerminated is the fallback.
                            if (mainForm.ProgrammClosed == false)
                            {
                                mainForm.FatalException = exception;

                                try
                                {
                                    Application.Exit();
                                }
                                catch
                                {
                                    //
                                    // Hilfe gegen Exception in DisposeDataset; falls Exception in Application.Exit kommt 
                                    // wird das Programm jetzt normalerweise terminiert
                                    //
                                    if (mainForm.ProgrammClosed == false)
                                        mainForm.DoOnExceptionTerminated();
                                }
                            }

                        }
                    }
                    else
                    {
                        // Every other instance is handled. WaitForInputIdle returns true once its
                        // message loop is idle. SW_RESTORE un-minimizes the window before it is
                        // brought to the foreground, and this process then leaves Main and ends.
                        foreach (Process p1 in arrP)
                        {
                            if (p1.Id != p.Id)
                            {
                                if (p1.WaitForInputIdle())
                                {
                                    int hWnd = (int)p1.MainWindowHandle;
                                    ShowWindow(hWnd, SW_RESTORE);
                                    SetForegroundWindow(hWnd);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                SaEventLog.Init(true, "Grafische Projektierung", "IXRIRIO AG");
            }
        }
        #endregion    

        /// <summary>
        /// Folder of the executable, as reported by Application.StartupPath.
        /// </summary>
        public static string StartupDirectory
        {
            get { return Application.StartupPath ; }
        }
        #region Application_ThreadException
        /// <summary>
        /// Logs and shows the exception, stores it in mainForm.FatalException, saves state with
        /// ExceptionSaveToDB and terminates the form if it is still open. ExitThread then ends the
        /// UI message loop, so Application.Run in Main returns and Main rethrows the stored
        /// exception.
        /// </summary>
        public static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            try
            {
                if (e.Exception != null)
                {
                    GPException exception = GPException.CastException(e.Exception);

                    SaEventLog.Do.WriteToErrLog(MethodBase.GetCurrentMethod(), exception);

                    SaErrorMessageBox.DisplayError(exception);

                    if (mainForm != null)
                        mainForm.FatalException = exception;
                }
                else
                {
                    // Branch for an event without an exception object: a generic message is shown
                    // and a plain Exception is stored instead.
                    MessageBoxSa.ShowException("GrafPro-ERROR: undef. Exception " + e.ToString());
                    if (mainForm != null)
                        mainForm.FatalException = new Exception("undef. Exception");

                }
                mainForm.ExceptionSaveToDB();
                if (!mainForm.ProgrammClosed)
                    mainForm.DoOnExceptionTerminated();
                Application.ExitThread();
            }
            catch (Exception)
            {
                // If any step above throws, the form is still terminated and the message loop
                // still ends.
                if (!mainForm.ProgrammClosed)
                    mainForm.DoOnExceptionTerminated();
                Application.ExitThread();
            }
        }
        #endregion

    }
}
;
