/*
 * Edits FTP connection settings (address, user, password and SSL protocol) in a modal dialog, and
 * the caller reads the results from the properties after the dialog closes. Each edit event sets
 * m_modified and m_ask. OK saves the control values when m_modified is set and then closes without
 * a prompt. Cancel discards the edits. Any other close while m_ask is set asks the user whether to
 * apply the changes. DlgResult ends as OK after the OK button and Abort after Cancel.
 */
using System;
using System.Security.Authentication;
using System.Windows.Forms;
using IXRIRIO.E33_Utils.GrafPro;

namespace GProHwUtils.UploadViaFtp
{
    public partial class FormIpAdrEx : Form
    {
        /// <summary>
        /// Combo box entry pairing a display name with an SslProtocols value; ToString returns the
        /// name, so the combo box shows it as the item text.
        /// </summary>
        public class SslProtocol
        {
            public string Name = "";
            public System.Security.Authentication.SslProtocols Protocol = System.Security.Authentication.SslProtocols.None;
            
            public SslProtocol(string a_strName, System.Security.Authentication.SslProtocols a_protocol)
            {
                this.Name = a_strName;
                this.Protocol = a_protocol;
            }
        
            public override string ToString()
            {
                 return Name;
            }
        }

        public FormIpAdrEx(string ipAdr = null)
        {
            InitializeComponent();
            if (ipAdr != null)
            {
                m_ipAdr = ipAdr;
                ipAdrCtrl.Enabled = false;
            }
            else
                m_ipAdr = "0.0.0.0";
            cbSecurity.Items.Add(new SslProtocol("None",    System.Security.Authentication.SslProtocols.None));
            cbSecurity.Items.Add(new SslProtocol("TLS 1.2", System.Security.Authentication.SslProtocols.Tls12));
            cbSecurity.SelectedIndex = 0;

            this.Text = LangUtils.Translate("DLG_TITLE_IP_Adresse_aendern");
            btnOK.Text = LangUtils.Translate("m_ctrlOKButton");
            btnEsc.Text = LangUtils.Translate("m_ctrlCancelButton");
        }

        /// <summary>
        /// m_ask is cleared before Close so FormIpAdrEx_FormClosing closes without asking.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (m_modified)
            {
                SaveData();
            }
            m_ask = false;
            m_dlgRes = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Clears m_modified, so a caller that checks Modified sees no change after a cancel.
        /// </summary>
        private void btnEsc_Click(object sender, EventArgs e)
        {
            m_modified = false;
            m_ask = false;
            m_dlgRes = DialogResult.Abort;
            Close();
        }
       
        /// <summary>
        /// Setting IpAdresse before ipAdrCtrl_Load runs decides what the address control shows.
        /// </summary>
        public string IpAdresse { get { return m_ipAdr; } set { m_ipAdr = value; } }
        public string User { get { return m_strUser; } }
        public string Password { get { return m_strPassword; } }
        public SslProtocols Protocol { get { return m_protocol; } }
        public bool Modified { get { return m_modified; } }
        public DialogResult DlgResult { get { return m_dlgRes; } }

        /// <summary>
        /// The protocol is taken only if the selected item is an SslProtocol; otherwise m_protocol
        /// keeps its earlier value.
        /// </summary>
        private void SaveData()
        {
            m_ipAdr = ipAdrCtrl.Text;
            m_strUser = tbUser.Text;
            m_strPassword = tbPassword.Text;
            SslProtocol protocol = cbSecurity.SelectedItem as SslProtocol;
            if (protocol != null)
                m_protocol = protocol.Protocol;

            m_modified = true;
            m_ask = false;
        }

        /// <summary>
        /// Clears m_modified after the initial fill; m_ask is left as it is.
        /// </summary>
        private void ipAdrCtrl_Load(object sender, System.EventArgs e)
        {
            ipAdrCtrl.Text = m_ipAdr;
            m_modified = false;
        }

        /// <summary>
        /// Yes saves and closes, No closes without saving, and Cancel or any other answer keeps the
        /// dialog open.
        /// </summary>
        private void FormIpAdrEx_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (m_ask == false)
                base.OnClosing(e);
            else
            {
                switch (MessageBox.Show(LangUtils.Translate("MsgBox.Frage.AenderungenUebernehmen"), LangUtils.Translate("DLG_TITLE_IP_Adresse_aendern"), MessageBoxButtons.YesNoCancel))
                {
                    case DialogResult.Yes:
                        SaveData();
                        break;
                    case DialogResult.No:
                        break;
                    case DialogResult.Cancel:
                    default:
                        e.Cancel = true;
                        break;
                }
            }
        }

        /// <summary>
        /// The other edit handlers below do the same: they mark the data changed and ask for
        /// confirmation on close.
        /// </summary>
        private void ipAdrCtrl_FieldChangedEvent(object sender, IPAddressControlLib.FieldChangedEventArgs e)
        {
            m_modified = true;
            m_ask = true;
        }

        private void tbUser_TextChanged(object sender, EventArgs e)
        {
            m_modified = true;
            m_ask = true;
        }

        private void tbPassword_TextChanged(object sender, EventArgs e)
        {
            m_modified = true;
            m_ask = true;
        }

        private void cbSecurity_SelectedValueChanged(object sender, EventArgs e)
        {
            m_modified = true;
            m_ask = true;
        }
    }
}
