using System;
using System.Windows.Forms;
using System.Drawing;
using IXRIRIO.E33_Utils.GrafPro;

namespace GProHwUtils.UploadViaFtp
{
    public partial class FormIpAdrEx
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.ipAdrCtrl = new IPAddressControlLib.IPAddressControl();
            this.tbUser = new System.Windows.Forms.TextBox();
            this.tbPassword = new System.Windows.Forms.TextBox();
            this.cbSecurity = new System.Windows.Forms.ComboBox();
            this.lbl_IpAdr = new System.Windows.Forms.Label();
            this.lbl_User = new System.Windows.Forms.Label();
            this.lbl_Password = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.btnEsc = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // ipAdrCtrl
            // 
            this.ipAdrCtrl.BackColor = System.Drawing.SystemColors.Window;
            this.ipAdrCtrl.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ipAdrCtrl.Location = new System.Drawing.Point(116, 19);
            this.ipAdrCtrl.Name = "ipAdrCtrl";
            this.ipAdrCtrl.ReadOnly = false;
            this.ipAdrCtrl.Size = new System.Drawing.Size(131, 20);
            this.ipAdrCtrl.TabIndex = 0;
            this.ipAdrCtrl.FieldChangedEvent += new IPAddressControlLib.FieldChangedEventHandler(this.ipAdrCtrl_FieldChangedEvent);
            this.ipAdrCtrl.Load += new System.EventHandler(this.ipAdrCtrl_Load);
            // 
            // tbUser
            // 
            this.tbUser.Location = new System.Drawing.Point(116, 57);
            this.tbUser.Name = "tbUser";
            this.tbUser.Size = new System.Drawing.Size(131, 20);
            this.tbUser.TabIndex = 1;
            this.tbUser.TextChanged += new System.EventHandler(this.tbUser_TextChanged);
            // 
            // tbPassword
            // 
            this.tbPassword.Location = new System.Drawing.Point(116, 83);
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.Size = new System.Drawing.Size(131, 20);
            this.tbPassword.TabIndex = 2;
            this.tbPassword.UseSystemPasswordChar = true;
            this.tbPassword.TextChanged += new System.EventHandler(this.tbPassword_TextChanged);
            // 
            // cbSecurity
            // 
            this.cbSecurity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSecurity.FormattingEnabled = true;
            this.cbSecurity.Location = new System.Drawing.Point(116, 112);
            this.cbSecurity.Name = "cbSecurity";
            this.cbSecurity.Size = new System.Drawing.Size(131, 21);
            this.cbSecurity.TabIndex = 3;
            this.cbSecurity.SelectedValueChanged += new System.EventHandler(this.cbSecurity_SelectedValueChanged);
            // 
            // lbl_IpAdr
            // 
            this.lbl_IpAdr.AutoSize = true;
            this.lbl_IpAdr.Location = new System.Drawing.Point(12, 19);
            this.lbl_IpAdr.Name = "lbl_IpAdr";
            this.lbl_IpAdr.Size = new System.Drawing.Size(79, 13);
            this.lbl_IpAdr.TabIndex = 4;
            this.lbl_IpAdr.Text = "IP/Url-Adresse:";
            // 
            // lbl_User
            // 
            this.lbl_User.AutoSize = true;
            this.lbl_User.Location = new System.Drawing.Point(12, 60);
            this.lbl_User.Name = "lbl_User";
            this.lbl_User.Size = new System.Drawing.Size(32, 13);
            this.lbl_User.TabIndex = 5;
            this.lbl_User.Text = "User:";
            // 
            // lbl_Password
            // 
            this.lbl_Password.AutoSize = true;
            this.lbl_Password.Location = new System.Drawing.Point(13, 86);
            this.lbl_Password.Name = "lbl_Password";
            this.lbl_Password.Size = new System.Drawing.Size(53, 13);
            this.lbl_Password.TabIndex = 6;
            this.lbl_Password.Text = "Passwort:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 115);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(74, 13);
            this.label1.TabIndex = 7;
            this.label1.Text = "SSL-Protokoll:";
            // 
            // btnEsc
            // 
            this.btnEsc.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnEsc.Location = new System.Drawing.Point(145, 156);
            this.btnEsc.Name = "btnEsc";
            this.btnEsc.Size = new System.Drawing.Size(75, 23);
            this.btnEsc.TabIndex = 9;
            this.btnEsc.Text = "Abbrechen";
            this.btnEsc.Click += new System.EventHandler(this.btnEsc_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(53, 156);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 8;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // FormIpAdrEx
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(263, 191);
            this.Controls.Add(this.btnEsc);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lbl_Password);
            this.Controls.Add(this.lbl_User);
            this.Controls.Add(this.lbl_IpAdr);
            this.Controls.Add(this.cbSecurity);
            this.Controls.Add(this.tbPassword);
            this.Controls.Add(this.tbUser);
            this.Controls.Add(this.ipAdrCtrl);
            this.Name = "FormIpAdrEx";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FormIpAdrEx";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormIpAdrEx_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private IPAddressControlLib.IPAddressControl ipAdrCtrl;
        private TextBox tbUser;
        private TextBox tbPassword;
        private ComboBox cbSecurity;
        private Label lbl_IpAdr;
        private Label lbl_User;
        private Label lbl_Password;
        private Label label1;
        private Button btnEsc;
        private Button btnOK;
        private string m_ipAdr = "";
        private string m_strUser = "";
        private string m_strPassword = "";
        private System.Security.Authentication.SslProtocols m_protocol = System.Security.Authentication.SslProtocols.None;
        private bool m_modified = false;
        private bool m_ask = false;
        private DialogResult m_dlgRes = DialogResult.None;
    }
}
