/*
 * Dialog that asks for a name for a new project, showing a directory passed in by the caller as
 * read-only text. The name the user accepts, by the OK button or the Enter key, is stored in a
 * field the caller reads back through AnlagenName after the dialog closes with DialogResult.OK.
 * Both ways of accepting refuse an empty name.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace GrafPro2
{
	/// <summary>
	/// Summary description for FormNewProject.
	/// </summary>
	public class FormNeueAnlage : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox textBoxName;
		private System.Windows.Forms.Label m_ctrlDlgNeueAnlage_TxtName;
		private System.Windows.Forms.Label m_ctrlDlgNeueAnlage_TxtlVerz;
		private System.Windows.Forms.TextBox textBoxVerzeichnis;
		private System.Windows.Forms.Button m_ctrlOKButton;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private string m_strAnlagenName = "";
	
		public FormNeueAnlage(string strName)
		{
			InitializeComponent();
			InitializeComponentDPI();
			IXRIRIO.E33_Utils.GrafPro.LangUtils.Manager.initForm(this);
			// Clearing here means the name box starts empty unless the caller sets AnlagenName
			// before the form loads, because Load copies this field into the box.
			m_strAnlagenName = "";
			textBoxVerzeichnis.Text = strName;
		}

		private void InitializeComponentDPI()
		{
			int iNewDPI;
			int iOldDPI;
			if (IXRIRIO.E33_Utils.SystemSettings.GetSystemDPIScaling(out iNewDPI, out iOldDPI))
			{
				// On scaled displays the two text boxes move down, 5 and 7 pixels from their
				// designer positions.
				if (iNewDPI > 96 || iOldDPI > 96)
				{
					this.textBoxName.Location = new System.Drawing.Point(32, 45);
					this.textBoxVerzeichnis.Location = new System.Drawing.Point(32, 95);
				}
			}
		}
		private void InitializeComponent()
		{
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.m_ctrlDlgNeueAnlage_TxtName = new System.Windows.Forms.Label();
			this.m_ctrlDlgNeueAnlage_TxtlVerz = new System.Windows.Forms.Label();
			this.textBoxVerzeichnis = new System.Windows.Forms.TextBox();
			this.m_ctrlOKButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// textBoxName
			// 
			this.textBoxName.CausesValidation = false;
			this.textBoxName.Location = new System.Drawing.Point(32, 40);
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.Size = new System.Drawing.Size(120, 20);
			this.textBoxName.TabIndex = 0;
			this.textBoxName.TextChanged += new System.EventHandler(this.textBoxName_TextChanged);
			this.textBoxName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxName_KeyPress);
			// 
			// m_ctrlDlgNeueAnlage_TxtName
			// 
			this.m_ctrlDlgNeueAnlage_TxtName.Location = new System.Drawing.Point(16, 24);
			this.m_ctrlDlgNeueAnlage_TxtName.Name = "m_ctrlDlgNeueAnlage_TxtName";
			this.m_ctrlDlgNeueAnlage_TxtName.Size = new System.Drawing.Size(160, 16);
			this.m_ctrlDlgNeueAnlage_TxtName.TabIndex = 1;
			// 
			// m_ctrlDlgNeueAnlage_TxtlVerz
			// 
			this.m_ctrlDlgNeueAnlage_TxtlVerz.Location = new System.Drawing.Point(16, 72);
			this.m_ctrlDlgNeueAnlage_TxtlVerz.Name = "m_ctrlDlgNeueAnlage_TxtlVerz";
			this.m_ctrlDlgNeueAnlage_TxtlVerz.Size = new System.Drawing.Size(152, 16);
			this.m_ctrlDlgNeueAnlage_TxtlVerz.TabIndex = 2;
			// 
			// textBoxVerzeichnis
			// 
			this.textBoxVerzeichnis.Location = new System.Drawing.Point(32, 88);
			this.textBoxVerzeichnis.Name = "textBoxVerzeichnis";
			this.textBoxVerzeichnis.ReadOnly = true;
			this.textBoxVerzeichnis.Size = new System.Drawing.Size(296, 20);
			this.textBoxVerzeichnis.TabIndex = 1;
			// 
			// m_ctrlOKButton
			// 
			this.m_ctrlOKButton.Enabled = false;
			this.m_ctrlOKButton.Location = new System.Drawing.Point(136, 136);
			this.m_ctrlOKButton.Name = "m_ctrlOKButton";
			this.m_ctrlOKButton.Size = new System.Drawing.Size(80, 24);
			this.m_ctrlOKButton.TabIndex = 2;
			this.m_ctrlOKButton.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// FormNeueAnlage
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(344, 175);
			this.Controls.Add(this.m_ctrlOKButton);
			this.Controls.Add(this.textBoxVerzeichnis);
			this.Controls.Add(this.textBoxName);
			this.Controls.Add(this.m_ctrlDlgNeueAnlage_TxtlVerz);
			this.Controls.Add(this.m_ctrlDlgNeueAnlage_TxtName);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormNeueAnlage";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "?(GrafPro Anlagenprojekt erzeugen)";
			this.Load += new System.EventHandler(this.FormNeueAnlage_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void FormNeueAnlage_Load(object sender, System.EventArgs e)
		{
			this.textBoxName.Text = this.m_strAnlagenName;
		}

		private void textBoxName_TextChanged(object sender, System.EventArgs e)
		{
			string strValue = this.textBoxName.Text;

			// OK is enabled only while the name is non-empty.
			this.m_ctrlOKButton.Enabled = strValue != "";
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			this.m_strAnlagenName = this.textBoxName.Text;

			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void textBoxName_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Enter accepts like OK, but does nothing on an empty name; marking it handled stops
			// the key reaching the text box.
			if(e.KeyChar == '\r')
			{
				e.Handled = true;
				if(this.textBoxName.Text == "")
					return;
				this.m_strAnlagenName = this.textBoxName.Text;
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
			else
			{
				// Any other key goes to a helper with the allowed characters and maximum length
				// for project names; its result decides whether the key is suppressed.
				IXRIRIO.E33_Utils.GrafPro.SaValidCharSet validQNameCharSet = IXRIRIO.GrafPro.Registry.Daten.GetValidCharset("ZS_PROJEKTNAME");
				e.Handled = IXRIRIO.E33_Utils.SFU.DoAndValidateKeyPressInTextbox(e.KeyChar, this.textBoxName, validQNameCharSet.Value.ToCharArray(), validQNameCharSet.MaxLen);			
			}
		}

		public string AnlagenName
		{
			get
			{
				return this.m_strAnlagenName;
			}
			set
			{
				this.m_strAnlagenName = value;
			}
		}
	}
}
