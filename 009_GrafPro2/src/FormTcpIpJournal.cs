/*
 * Shows a live text dump of the socket connection manager, refreshed each second by a timer that
 * InitializeComponent creates already enabled. Each tick rebuilds the whole text from three parts:
 * the count of advised data points, the manager's statistics, and one line per registered access
 * handle. Each handle line gives the handle's kind, its ID and a caller frame taken from its
 * stored stack trace. Closing the form reports to the owning main form through TcpIpJournalClosed.
 */
using System;
using IXRIRIO.GrafPro.Socket;
using System.Text;
using System.Windows.Forms;

namespace GrafPro2 {

    public class FormTcpIpJournal : System.Windows.Forms.Form {
        private System.Windows.Forms.Timer timerRequestStatus;
        private TextBox textBoxStatus;
        /// <summary>
        /// The owner is called in FormClosed without a null check, so the constructor must receive
        /// a non-null form.
        /// </summary>
        private AppMainForm m_mainForm = null;
        /// <summary>
        /// Holds the timer, because the timer is constructed with this container; disposing the
        /// container also disposes the timer.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public FormTcpIpJournal(AppMainForm mainForm) {
            m_mainForm = mainForm;
            InitializeComponent();
        }

        /// <summary>
        /// Runs on the UI thread every 1000 ms and replaces the text rather than appending, so the
        /// box always shows only the latest snapshot.
        /// </summary>
        private void timerRequestStatus_Tick(object sender, EventArgs e) {
            StringBuilder sb = new StringBuilder();
            UInt64 counter = 0;
            int anzDpManagerHandles = IXRIRIO.GrafPro.Socket.CpuConnectionManager.ModulConnectionManager.CountAdvisedDP();
            // "D5" pads to five digits, so 42 is shown as 00042.
            sb.AppendLine("angefragte Datenpunkte im DPM: " + anzDpManagerHandles.ToString("D5"));
            sb.AppendLine(IXRIRIO.GrafPro.Socket.CpuConnectionManager.ModulConnectionManager.CreateStatistik());
            System.Collections.Generic.List<uint> handleList = IXRIRIO.GrafPro.Socket.CpuConnectionManager.ModulConnectionManager.EnumHandleAccessManager();
            if(handleList.Count > 0) {
                // Handles whose lookup returns null, or whose manager is none of the three kinds
                // below, produce no line.
                foreach(uint handleId in handleList) {
                    object accessHandle = IXRIRIO.GrafPro.Socket.CpuConnectionManager.ModulConnectionManager.GetAccessManager(handleId);
                    if(accessHandle != null) {
                        if(accessHandle is AccessHandleCmdManager) {
                            System.Collections.Hashtable tabSendeJournal = ((AccessHandleCmdManager)accessHandle).SendeJournal;
                            // For command managers, the SendeJournal entry under key 0 holds a
                            // counter as a decimal string; it is parsed and printed with six
                            // digits.
                            if(tabSendeJournal.ContainsKey((UInt32)0)) {
                                string smsg = (string)tabSendeJournal[(UInt32)0];
                                counter = UInt64.Parse(smsg);
                            }
                            // StackTrace
                            System.IO.StringReader tr = new System.IO.StringReader(((AccessHandleCmdManager)accessHandle).StackTrace);
                            System.Collections.Generic.List<string> stack = new System.Collections.Generic.List<string>();
                            while(true) {
                                string line = tr.ReadLine();
                                if(line == null)
                                    break;
                                // Each stack line is cut to the text after the first "at ", so "
                                // at Foo.Bar()" becomes "Foo.Bar()"; if "at " is missing or starts
                                // the line, the whole line is kept.
                                int atPos = line.IndexOf("at ");
                                stack.Add(line.Substring(atPos > 0 ? atPos + 3 : 0));
                            }
                            // Nachricht ausgeben
                            sb.AppendLine("ACM (" + handleId.ToString("D5") + ") - >" + counter.ToString("D6") + "< - Aufrufer: " + stack[5]);
                        }
                        else if(accessHandle is AccessHandleDpManager) {
                            // Data point managers use the same frame extraction under the label
                            // ADM, without a counter.
                            System.IO.StringReader tr = new System.IO.StringReader(((AccessHandleDpManager)accessHandle).StackTrace);
                            System.Collections.Generic.List<string> stack = new System.Collections.Generic.List<string>();
                            while(true) {
                                string line = tr.ReadLine();
                                if(line == null)
                                    break;
                                int atPos = line.IndexOf("at ");
                                stack.Add(line.Substring(atPos > 0 ? atPos + 3 : 0));
                            }
                            // Nachricht ausgeben
                            sb.AppendLine("ADM (" + handleId.ToString("D5") + ") - Aufrufer: " + stack[5]);
                        }
                        else if(accessHandle is AccessHandleStatusManager) {
                            // Status managers are handled the same way under the label ASM.
                            System.IO.StringReader tr = new System.IO.StringReader(((AccessHandleStatusManager)accessHandle).StackTrace);
                            System.Collections.Generic.List<string> stack = new System.Collections.Generic.List<string>();
                            while(true) {
                                string line = tr.ReadLine();
                                if(line == null)
                                    break;
                                int atPos = line.IndexOf("at ");
                                stack.Add(line.Substring(atPos > 0 ? atPos + 3 : 0));
                            }
                            // Nachricht ausgeben
                            sb.AppendLine("ASM (" + handleId.ToString("D5") + ") - Aufrufer: " + stack[5]);
                        }
                    }
                }
            }
            // The text box is assigned once per tick, after the whole snapshot is built.
            textBoxStatus.Text = sb.ToString();
        }

        private void FormTcpIpJournal_FormClosed(object sender, FormClosedEventArgs e) {
            // Lets the main form know this window has closed.
            m_mainForm.TcpIpJournalClosed();
        }

        /// <summary>
        /// Die verwendeten Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose(bool disposing) {
            // Disposes the container, and with it the timer, only on explicit disposal, before the
            // base form cleans up.
            if(disposing) {
                if(components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code
        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.timerRequestStatus = new System.Windows.Forms.Timer(this.components);
            this.textBoxStatus = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // timerRequestStatus
            // 
            this.timerRequestStatus.Enabled = true;
            this.timerRequestStatus.Interval = 1000;
            this.timerRequestStatus.Tick += new System.EventHandler(this.timerRequestStatus_Tick);
            // 
            // textBoxStatus
            // 
            this.textBoxStatus.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxStatus.Location = new System.Drawing.Point(0, 0);
            this.textBoxStatus.Multiline = true;
            this.textBoxStatus.Name = "textBoxStatus";
            this.textBoxStatus.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxStatus.Size = new System.Drawing.Size(745, 452);
            this.textBoxStatus.TabIndex = 2;
            this.textBoxStatus.WordWrap = false;
            // 
            // FormTcpIpJournal
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(745, 452);
            this.Controls.Add(this.textBoxStatus);
            this.DoubleBuffered = true;
            this.Name = "FormTcpIpJournal";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "TcpIp Journal";
            this.TopMost = true;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormTcpIpJournal_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }   // class FormTcpIpJournal
}   // Namespace
