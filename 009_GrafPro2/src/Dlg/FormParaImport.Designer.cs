namespace GrafPro2.Dlg {
    partial class FormParaImport {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.btnOpen = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.tabControlParaImport = new System.Windows.Forms.TabControl();
            this.tabPageTvBackupFiles = new System.Windows.Forms.TabPage();
            this.tViewImportData = new System.Windows.Forms.TreeView();
            this.tabPageImportProtokoll = new System.Windows.Forms.TabPage();
            this.tbImportProtokoll = new System.Windows.Forms.TextBox();
            this.chkBoxOverwriteWithOlderPara = new System.Windows.Forms.CheckBox();
            this.tabControlParaImport.SuspendLayout();
            this.tabPageTvBackupFiles.SuspendLayout();
            this.tabPageImportProtokoll.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOpen
            // 
            this.btnOpen.Location = new System.Drawing.Point(19, 437);
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new System.Drawing.Size(298, 26);
            this.btnOpen.TabIndex = 0;
            this.btnOpen.Text = "Backup-Dateien suchen";
            this.btnOpen.UseVisualStyleBackColor = true;
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(905, 437);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(107, 26);
            this.btnClose.TabIndex = 20;
            this.btnClose.Text = "Schließen";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // tabControlParaImport
            // 
            this.tabControlParaImport.Controls.Add(this.tabPageTvBackupFiles);
            this.tabControlParaImport.Controls.Add(this.tabPageImportProtokoll);
            this.tabControlParaImport.Location = new System.Drawing.Point(12, 12);
            this.tabControlParaImport.Name = "tabControlParaImport";
            this.tabControlParaImport.SelectedIndex = 0;
            this.tabControlParaImport.Size = new System.Drawing.Size(1007, 414);
            this.tabControlParaImport.TabIndex = 21;
            // 
            // tabPageTvBackupFiles
            // 
            this.tabPageTvBackupFiles.Controls.Add(this.tViewImportData);
            this.tabPageTvBackupFiles.Location = new System.Drawing.Point(4, 22);
            this.tabPageTvBackupFiles.Name = "tabPageTvBackupFiles";
            this.tabPageTvBackupFiles.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageTvBackupFiles.Size = new System.Drawing.Size(999, 388);
            this.tabPageTvBackupFiles.TabIndex = 0;
            this.tabPageTvBackupFiles.Text = "tabPage1";
            this.tabPageTvBackupFiles.UseVisualStyleBackColor = true;
            // 
            // tViewImportData
            // 
            this.tViewImportData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tViewImportData.Location = new System.Drawing.Point(3, 3);
            this.tViewImportData.Name = "tViewImportData";
            this.tViewImportData.Size = new System.Drawing.Size(993, 382);
            this.tViewImportData.TabIndex = 3;
            this.tViewImportData.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tViewImportData_MouseUp);
            // 
            // tabPageImportProtokoll
            // 
            this.tabPageImportProtokoll.Controls.Add(this.tbImportProtokoll);
            this.tabPageImportProtokoll.Location = new System.Drawing.Point(4, 22);
            this.tabPageImportProtokoll.Name = "tabPageImportProtokoll";
            this.tabPageImportProtokoll.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageImportProtokoll.Size = new System.Drawing.Size(999, 388);
            this.tabPageImportProtokoll.TabIndex = 1;
            this.tabPageImportProtokoll.Text = "tabPage2";
            this.tabPageImportProtokoll.UseVisualStyleBackColor = true;
            // 
            // tbImportProtokoll
            // 
            this.tbImportProtokoll.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbImportProtokoll.Location = new System.Drawing.Point(3, 3);
            this.tbImportProtokoll.Multiline = true;
            this.tbImportProtokoll.Name = "tbImportProtokoll";
            this.tbImportProtokoll.ReadOnly = true;
            this.tbImportProtokoll.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.tbImportProtokoll.Size = new System.Drawing.Size(993, 382);
            this.tbImportProtokoll.TabIndex = 4;
            // 
            // chkBoxOverwriteWithOlderPara
            // 
            this.chkBoxOverwriteWithOlderPara.AutoSize = true;
            this.chkBoxOverwriteWithOlderPara.Location = new System.Drawing.Point(333, 443);
            this.chkBoxOverwriteWithOlderPara.Name = "chkBoxOverwriteWithOlderPara";
            this.chkBoxOverwriteWithOlderPara.Size = new System.Drawing.Size(225, 17);
            this.chkBoxOverwriteWithOlderPara.TabIndex = 22;
            this.chkBoxOverwriteWithOlderPara.Text = "ältere Parameter aus Backup übernehmen";
            this.chkBoxOverwriteWithOlderPara.UseVisualStyleBackColor = true;
            // 
            // FormParaImport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1031, 481);
            this.Controls.Add(this.chkBoxOverwriteWithOlderPara);
            this.Controls.Add(this.tabControlParaImport);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnOpen);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormParaImport";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Parameterdaten importieren";
            this.tabControlParaImport.ResumeLayout(false);
            this.tabPageTvBackupFiles.ResumeLayout(false);
            this.tabPageImportProtokoll.ResumeLayout(false);
            this.tabPageImportProtokoll.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button btnOpen;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.TabControl tabControlParaImport;
        private System.Windows.Forms.TabPage tabPageTvBackupFiles;
        private System.Windows.Forms.TabPage tabPageImportProtokoll;
        private System.Windows.Forms.TreeView tViewImportData;
        private System.Windows.Forms.TextBox tbImportProtokoll;
        private System.Windows.Forms.CheckBox chkBoxOverwriteWithOlderPara;
    }
}
