/*
 * Lets the user choose where the "$AppLib" library folder lives. It is either the local default
 * from DriveUtil.AppLibPfad, stored as an empty path, or a custom parent folder whose "$AppLib"
 * subfolder is used. The constructor takes the current parent path, and SelectedPath returns the
 * result. Two strings hold the state. m_strCurrentPath follows the radio buttons and the folder
 * browser, while m_strBibPath keeps the custom parent and receives m_strCurrentPath when OK is
 * pressed. The path label shows the resolved $AppLib folder, not the stored parent.
 */
using System;
using System.Windows.Forms;
using System.IO;


namespace GrafPro2
{
    /// <summary>
    /// Class to change the library-path
    /// </summary>
    public class FormChangeBibPath 
         :System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button m_ctrlCancelButton;
        private System.Windows.Forms.Button m_ctrlOKButton;
        /// <summary>
        /// Read-only display of the resolved $AppLib folder; the user changes it only through the
        /// radio buttons or the folder browser.
        /// </summary>
        private System.Windows.Forms.Label lbTxtAnlagenPath;
        private System.Windows.Forms.Label lbTxtSuchenIn;
        private System.Windows.Forms.RadioButton rbLocal;
        private System.Windows.Forms.RadioButton rbCustom;
        private System.Windows.Forms.Button btnSearchPath;

        /// <summary>
        /// new library-path
        /// </summary>
        private string m_strBibPath = "";    
        /// <summary>
        /// current library-path
        /// </summary>
        private string m_strCurrentPath = "";                              

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        
        
        /// <summary>
        /// constructor that first initializes the current library-path
        /// </summary>
        /// <param name="strBibPath">pass current library-path</param>
        public FormChangeBibPath(string strBibPath)
        {            
            // Both strings start equal, so an empty argument means the local default and a
            // non-empty one means a custom parent.
            m_strCurrentPath = m_strBibPath = strBibPath;
            InitializeComponent();            
            // Runs after InitializeComponent because it resizes controls that only exist once the
            // designer code has created them.
            InitializeComponentDPI();
            IXRIRIO.E33_Utils.GrafPro.LangUtils.Manager.initForm( this );      
        }

        /// <summary>
        /// DPI-Aware UI (new font size)
        /// </summary>
        private void InitializeComponentDPI()
        {
            int dpiX, dpiY;
            // Layout changes only when the DPI query succeeds and either axis is above the
            // standard 96 DPI; otherwise the designer sizes stay.
            if (IXRIRIO.E33_Utils.SystemSettings.GetSystemDPIScaling(out dpiX, out dpiY))
            {
                if (dpiX > 96 || dpiY > 96)
                {
                    // Widens the form from 419 to 450 pixels and shifts the right-hand controls to
                    // match, giving the taller, wider labels room.
                    this.ClientSize = new System.Drawing.Size(450, 162);

                    lbTxtSuchenIn.Size = new System.Drawing.Size(187, 20);

                    // Moves the path label down from y 24 to 33 so it clears the taller 20-pixel
                    // caption label above it.
                    lbTxtAnlagenPath.Location = new System.Drawing.Point(24, 33);
                    lbTxtAnlagenPath.Size = new System.Drawing.Size(416, 20);

                    btnSearchPath.Location = new System.Drawing.Point(231, 77);
                    btnSearchPath.Size = new System.Drawing.Size(208, 23);

                    m_ctrlOKButton.Size = new System.Drawing.Size(100, 24);

                    m_ctrlCancelButton.Location = new System.Drawing.Point(340, 126);
                    m_ctrlCancelButton.Size = new System.Drawing.Size(100, 24);
                }
            }
        }


		/// <summary>
		/// load form
		/// </summary>
		/// <param name="sender">object-sender</param>
		/// <param name="e">event parameter</param>
		private void FormChangeBibPath_Load(object sender, EventArgs e)
		{
            this.Text = IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("GrafPro.BibVerzeichnisCaption");

            lbTxtSuchenIn.Text = IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("GrafPro.AnwendVerz");
            rbLocal.Text = IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("GrafPro.AnwendLokal");
            rbCustom.Text = IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("GrafPro.AnwendNetz");

            btnSearchPath.Text = IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("GrafPro.AnwendVerzWahl");

            // OK stays disabled until the user clicks a radio button or picks a valid folder, so
            // confirming without a change is not possible.
            m_ctrlOKButton.Enabled = false;
            btnSearchPath.Enabled = false;
            // The two conditions are complementary, so exactly one radio button starts checked.
            rbLocal.Checked = m_strCurrentPath.Trim().Length == 0;
            rbCustom.Checked = m_strCurrentPath.Trim().Length > 0;
            if (rbLocal.Checked == true)
            { // local settings
                lbTxtAnlagenPath.Text = IXRIRIO.E33_Utils.DriveUtil.AppLibPfad();
                btnSearchPath.Enabled = false;
            }
            else if (rbCustom.Checked == true)
            {
                // A custom parent "D:\Net" displays as "D:\Net\$AppLib".
                lbTxtAnlagenPath.Text = Path.Combine(m_strBibPath, "$AppLib");
                btnSearchPath.Enabled = true;
            }            
		}

        /// <summary>
        /// Cancel changing library path
        /// </summary>
        /// <param name="sender">object-sender</param>
        /// <param name="e">event parameter</param>
        private void m_ctrlCancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            this.Close();            
        }

        /// <summary>
        /// OK #Save library path
        /// </summary>
        /// <param name="sender">object-sender</param>
        /// <param name="e">event parameter</param>
        private void m_ctrlOKButton_Click(object sender, EventArgs e)
        {
            // For the local choice m_strCurrentPath is "", so SelectedPath then returns an empty
            // string.
            m_strBibPath = m_strCurrentPath;
            DialogResult = DialogResult.OK;
            this.Close();            
        }

        /// <summary>
        /// local settings
        /// </summary>
        /// <param name="sender">object-sender</param>
        /// <param name="e">event parameter</param>
        private void rbLocal_Click(object sender, EventArgs e)
        {
            m_ctrlOKButton.Enabled = true;
            btnSearchPath.Enabled = false;
            lbTxtAnlagenPath.Text = IXRIRIO.E33_Utils.DriveUtil.AppLibPfad();
            // Clearing the current path marks the local default; m_strBibPath keeps the last
            // custom parent so switching back to custom can restore it.
            m_strCurrentPath = "";
        }

        /// <summary>
        /// custom settings
        /// </summary>
        /// <param name="sender">object-sender</param>
        /// <param name="e">event parameter</param>
        private void rbCustom_Click(object sender, EventArgs e)
        {
            m_ctrlOKButton.Enabled = true;
            btnSearchPath.Enabled = true;
            // A non-empty current path means custom was already active, so only the label is
            // refreshed.
            if (m_strCurrentPath.Trim().Length == 0)
            {
                // With no remembered custom parent, one is derived from the local library path.
                if (!(m_strBibPath.Trim().Length > 0))
                {
                    string pathAppLib = IXRIRIO.E33_Utils.DriveUtil.AppLibPfad();
                    if (pathAppLib.EndsWith("$AppLib"))
                    {
                        // Removes the 7 characters of "$AppLib" and then one trailing separator,
                        // so "C:\Prog\$AppLib" becomes "C:\Prog".
                        pathAppLib = pathAppLib.Substring(0, pathAppLib.Length - 7);
                        if( pathAppLib.EndsWith(Path.DirectorySeparatorChar.ToString()) )
                            pathAppLib = pathAppLib.Substring(0, pathAppLib.Length-1);
                    }
                    m_strBibPath = pathAppLib;
                }
                m_strCurrentPath = m_strBibPath;
                lbTxtAnlagenPath.Text = Path.Combine(m_strCurrentPath, "$AppLib");
            }
            else
            {
                lbTxtAnlagenPath.Text = Path.Combine(m_strCurrentPath, "$AppLib");
            }
        }

        /// <summary>
        /// searchn for the anlagen-library
        /// </summary>
        /// <param name="sender">object-sender</param>
        /// <param name="e">event parameter</param>
        private void btnSearchPath_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog folderBrowserDialog1 = new FolderBrowserDialog();
            string pathApplib = "";

            // Starts the browser inside the $AppLib folder, so a current path that already ends in
            // "$AppLib" is not combined a second time.
            if (m_strCurrentPath.Trim().Length > 0)
            {
                if (m_strCurrentPath.EndsWith("$AppLib"))
                    pathApplib = m_strCurrentPath;
                else
                    pathApplib = Path.Combine(m_strCurrentPath, "$AppLib");
            }
            else
                pathApplib = IXRIRIO.E33_Utils.DriveUtil.AppLibPfad();

            folderBrowserDialog1.Description = IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("GrafPro.BibVerzeichnisBrowseDir");            
            folderBrowserDialog1.SelectedPath = pathApplib;
            DialogResult rc = folderBrowserDialog1.ShowDialog(this);
            if (rc == System.Windows.Forms.DialogResult.OK)
            {                
                pathApplib = folderBrowserDialog1.SelectedPath; //get.
                // Only a folder named "$AppLib" is accepted. Any other choice shows a message and
                // leaves both paths and the OK button unchanged.
                if (pathApplib.EndsWith("$AppLib") == true)
                {                                      
                    // Cutting 7 characters keeps the trailing separator, so "D:\Net\$AppLib"
                    // becomes "D:\Net\". SelectedPath removes that separator later.
                    pathApplib = pathApplib.Substring(0, pathApplib.Length - 7);     //cutoff
                    m_strBibPath = m_strCurrentPath = pathApplib;
                    lbTxtAnlagenPath.Text = Path.Combine(m_strBibPath, "$AppLib");
                    m_ctrlOKButton.Enabled = true;
                }
                else
                    System.Windows.Forms.MessageBox.Show( IXRIRIO.E33_Utils.GrafPro.LangUtils.TranslateMsgBoxText("GrafPro.BibVerzeichnisBrowseDirErr"), IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("GrafPro.FullTitle"));
            }            
        }

        /// <summary>
        /// get the selected library path
        /// </summary>
        public string SelectedPath
        {
            get
            {
                // Trims whitespace and at most one trailing separator, so "D:\Net\" is returned as
                // "D:\Net" and an empty path stays empty.
                string s = m_strBibPath.Trim();
                if (s.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    s = s.Substring(0, s.Length - 1);
                return s;
            }            
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed</param>
        protected override void Dispose(bool disposing)
        {
            // Designer-created components are released only on an explicit dispose, not during
            // finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support
        /// </summary>
        private void InitializeComponent()
        {
            this.m_ctrlCancelButton = new System.Windows.Forms.Button();
            this.m_ctrlOKButton = new System.Windows.Forms.Button();
            this.lbTxtAnlagenPath = new System.Windows.Forms.Label();
            this.lbTxtSuchenIn = new System.Windows.Forms.Label();
            this.rbLocal = new System.Windows.Forms.RadioButton();
            this.rbCustom = new System.Windows.Forms.RadioButton();
            this.btnSearchPath = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_ctrlCancelButton
            // 
            this.m_ctrlCancelButton.Location = new System.Drawing.Point(317, 126);
            this.m_ctrlCancelButton.Name = "m_ctrlCancelButton";
            this.m_ctrlCancelButton.Size = new System.Drawing.Size(80, 24);
            this.m_ctrlCancelButton.TabIndex = 5;
            this.m_ctrlCancelButton.UseVisualStyleBackColor = true;
            this.m_ctrlCancelButton.Click += new System.EventHandler(this.m_ctrlCancelButton_Click);
            // 
            // m_ctrlOKButton
            // 
            this.m_ctrlOKButton.Enabled = false;
            this.m_ctrlOKButton.Location = new System.Drawing.Point(231, 126);
            this.m_ctrlOKButton.Name = "m_ctrlOKButton";
            this.m_ctrlOKButton.Size = new System.Drawing.Size(80, 24);
            this.m_ctrlOKButton.TabIndex = 4;
            this.m_ctrlOKButton.Click += new System.EventHandler(this.m_ctrlOKButton_Click);
            // 
            // lbTxtAnlagenPath
            // 
            this.lbTxtAnlagenPath.BackColor = System.Drawing.SystemColors.Info;
            this.lbTxtAnlagenPath.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lbTxtAnlagenPath.Location = new System.Drawing.Point(24, 24);
            this.lbTxtAnlagenPath.Name = "lbTxtAnlagenPath";
            this.lbTxtAnlagenPath.Size = new System.Drawing.Size(373, 20);
            this.lbTxtAnlagenPath.TabIndex = 0;
            this.lbTxtAnlagenPath.Text = "label1";
            this.lbTxtAnlagenPath.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbTxtSuchenIn
            // 
            this.lbTxtSuchenIn.Location = new System.Drawing.Point(21, 9);
            this.lbTxtSuchenIn.Name = "lbTxtSuchenIn";
            this.lbTxtSuchenIn.Size = new System.Drawing.Size(187, 15);
            this.lbTxtSuchenIn.TabIndex = 9;
            this.lbTxtSuchenIn.Text = "Anwendungsverzeichnis:";
            // 
            // rbLocal
            // 
            this.rbLocal.AutoSize = true;
            this.rbLocal.Location = new System.Drawing.Point(24, 57);
            this.rbLocal.Name = "rbLocal";
            this.rbLocal.Size = new System.Drawing.Size(51, 17);
            this.rbLocal.TabIndex = 1;
            this.rbLocal.TabStop = true;
            this.rbLocal.Text = "Lokal";
            this.rbLocal.UseVisualStyleBackColor = true;
            this.rbLocal.Click += new System.EventHandler(this.rbLocal_Click);
            // 
            // rbCustom
            // 
            this.rbCustom.AutoSize = true;
            this.rbCustom.Location = new System.Drawing.Point(24, 80);
            this.rbCustom.Name = "rbCustom";
            this.rbCustom.Size = new System.Drawing.Size(117, 17);
            this.rbCustom.TabIndex = 2;
            this.rbCustom.TabStop = true;
            this.rbCustom.Text = "Benutzereinstellung";
            this.rbCustom.UseVisualStyleBackColor = true;
            this.rbCustom.Click += new System.EventHandler(this.rbCustom_Click);
            // 
            // btnSearchPath
            // 
            this.btnSearchPath.Location = new System.Drawing.Point(165, 77);
            this.btnSearchPath.Name = "btnSearchPath";
            this.btnSearchPath.Size = new System.Drawing.Size(152, 23);
            this.btnSearchPath.TabIndex = 3;
            this.btnSearchPath.Text = "Verzeichnis auswählen";
            this.btnSearchPath.UseVisualStyleBackColor = true;
            this.btnSearchPath.Click += new System.EventHandler(this.btnSearchPath_Click);
            // 
            // FormChangeBibPath
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(419, 162);
            this.Controls.Add(this.btnSearchPath);
            this.Controls.Add(this.rbCustom);
            this.Controls.Add(this.rbLocal);
            this.Controls.Add(this.lbTxtAnlagenPath);
            this.Controls.Add(this.lbTxtSuchenIn);
            this.Controls.Add(this.m_ctrlCancelButton);
            this.Controls.Add(this.m_ctrlOKButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormChangeBibPath";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.FormChangeBibPath_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
