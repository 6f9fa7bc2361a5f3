/*
 * Modal dialog that asks for a name and an optional comment for a new application in the user
 * library folder passed to the constructor. Accepting, by the OK button or by Enter in the name
 * box, succeeds only when no folder of that name exists there yet. It then stores the name and
 * comment, sets DialogResult to OK and closes, so callers read NameApp and Comment after
 * ShowDialog returns OK. Keystrokes in both boxes are filtered against character sets from the
 * registry data, and captions come from the language manager when the form loads.
 */
using System;
using System.Windows.Forms;
using System.IO;

using IXRIRIO;
using IXRIRIO.GrafPro;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.E33_Utils;


namespace GrafPro2
{
	/// <summary>
	/// Zusammenfassung für FormCreateAppFromCopydData.
	/// </summary>
	public partial class FormCreateAppFromCopyData : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button m_ctrlOKButton;
        private System.Windows.Forms.Button m_ctrlCancelButton;
        private System.Windows.Forms.Label lbTxtAnwendung;
        private System.Windows.Forms.Label lbTxtComment;
        private System.Windows.Forms.TextBox tbNameApp;
        private System.Windows.Forms.TextBox tbCommentApp;
        private string m_strNameApp = "";
        private string m_strComment = "";
        private string m_strUserBibPath = "";

        public FormCreateAppFromCopyData(string strUserBibPath)
		{
            m_strUserBibPath = strUserBibPath;

            InitializeComponent();
            // DPI adjustment has to follow InitializeComponent, because it moves and resizes
            // buttons that InitializeComponent creates and places.
            InitializeComponentDPI();

            LangUtils.Manager.initForm(this);
		}

        private void InitializeComponentDPI()
        {
            int dpiX, dpiY;

            if (SystemSettings.GetSystemDPIScaling(out dpiX, out dpiY))
            {
                // Above the 96 DPI baseline, both buttons are widened to 120 pixels and OK is
                // moved left so the two still fit side by side.
                if (dpiX > 96 || dpiY > 96)
                {
                    // Default Style for resolution 96 DPI, now scale for 120 DPI and 144 DPI
                    m_ctrlOKButton.Location = new System.Drawing.Point(135, 236);
                    m_ctrlOKButton.Size = new System.Drawing.Size(120, 24);
                    m_ctrlCancelButton.Location = new System.Drawing.Point(260, 236);
                    m_ctrlCancelButton.Size = new System.Drawing.Size(120, 24);
                }
            }
        }

        private void FormCreateAppFromCopyData_Load(object sender, System.EventArgs e)
        {
            this.Text = LangUtils.Translate("GrafPro.AnwendCaption");

            lbTxtAnwendung.Text = LangUtils.Translate("GrafPro.AnwendName");
            lbTxtComment.Text = LangUtils.Translate("GrafPro.AnwendKommentar");
        }

        private void m_ctrlOKButton_Click(object sender, System.EventArgs e)
        {
            m_strNameApp = tbNameApp.Text;
            // Path.Combine with an empty name returns the library path itself. So when that folder
            // exists, an empty name goes to the else branch below and shows the empty-name
            // message.
            string pfad = Path.Combine(m_strUserBibPath, m_strNameApp);

            //Abfrage Vorhandene anwendung..
            if (!Directory.Exists(pfad))
            {
                // Line breaks and tabs become spaces only to test whether the comment has visible
                // content; the stored comment keeps the raw text. For example, a comment of just
                // "\r\n\t" is blank after trimming, so the name is used as the comment.
                string str = tbCommentApp.Text.Replace("\r\n", " ");
                str = str.Replace("\t", " ");

                if (str.Trim().Length > 0)
                    m_strComment = tbCommentApp.Text;
                else
                    m_strComment = m_strNameApp;

                DialogResult = DialogResult.OK;
                Close();
            }
            else
            {   
                if (m_strNameApp.Length == 0)
                {
                    MessageBox.Show(LangUtils.Translate("GrafPro.AnwendMsgBox.AppNameleer"),
                                    LangUtils.Translate("GrafPro.FullTitle"),
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Asterisk);
                    
                    tbNameApp.SelectAll();
                    tbNameApp.Focus();
                }
                else
                {
                    MessageBox.Show(LangUtils.Translate("GrafPro.AnwendMsgBox.AppNameInUse"),
                                    LangUtils.Translate("GrafPro.FullTitle"),
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Asterisk);

                    tbNameApp.SelectAll();
                    tbNameApp.Focus();
                }
            }
        }

        private void m_ctrlCancelButton_Click(object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void tbNameApp_TextChanged(object sender, System.EventArgs e)
        {
            string str = tbNameApp.Text;
            // Only a completely empty name disables OK; a name of spaces alone still enables it.
            m_ctrlOKButton.Enabled = (str != "");
        }

        private void tbNameApp_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Enter)
            {
                // Marking Enter as handled keeps it from reaching the text box. This path trims
                // the name before the existence check, while the button path uses it untrimmed.
                e.Handled = true;
                m_strNameApp = tbNameApp.Text.Trim();
                string pfad = Path.Combine(m_strUserBibPath, m_strNameApp);

                //Abfrage Vorhandene anwendung..
                if (!Directory.Exists(pfad))
                {
                    string str = tbCommentApp.Text.Replace("\r\n", " ");
                    str = str.Replace("\t", " ");
                    
                    if (str.Trim().Length > 0)
                        m_strComment = tbCommentApp.Text;
                    else
                        m_strComment = m_strNameApp;

                    DialogResult = DialogResult.OK;
                    Close();
                }
                else
                {
                    MessageBox.Show(LangUtils.Translate("GrafPro.AnwendMsgBox.AppNameInUse"),
                                    LangUtils.Translate("GrafPro.FullTitle"),
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Asterisk);

                    tbNameApp.SelectAll();
                    tbNameApp.Focus();
                }
            }
            else
            {
                // Any other key is checked against the project-name character set and its maximum
                // length, and the helper's result decides whether the key is suppressed.
                SaValidCharSet charSet = Registry.Daten.GetValidCharset("ZS_PROJEKTNAME");
                e.Handled = SFU.DoAndValidateKeyPressInTextbox(e.KeyChar, tbNameApp, charSet.Value.ToCharArray(), charSet.MaxLen);
            }
        }

        private void tbCommentApp_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Comment keystrokes are filtered the same way, but against the separate comment
            // character set and length.
            SaValidCharSet charSet = Registry.Daten.GetValidCharset("ZS_KOMMENTAR");
            e.Handled = SFU.DoAndValidateKeyPressInTextbox(e.KeyChar, tbCommentApp, charSet.Value.ToCharArray(), charSet.MaxLen);
        }

        public string NameApp
        {
            get
            {
                return m_strNameApp;
            }
        }

        public string Comment
        {
            get
            {
                return m_strComment;
            }
            set
            { 
                // The setter only prefills the comment box, while the getter returns m_strComment,
                // which is set on acceptance. A value set here therefore reaches Comment only if
                // the user accepts with a non-blank comment.
                if (tbCommentApp != null)
                    tbCommentApp.Text = value;
            }
        }
	}
}
