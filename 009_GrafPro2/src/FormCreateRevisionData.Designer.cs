using System.Drawing;
using System.Windows.Forms;
namespace GrafPro2
{
    partial class FormCreateRevisionData
    {
        ///<summary>
        /// Erforderliche Designervariable.
        ///</summary>
        private System.ComponentModel.IContainer components = null;

        ///<summary>
        /// Verwendete Ressourcen bereinigen.
        ///</summary>
        ///<param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        ///<summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        ///</summary>
        private void InitializeComponent()
        {
            this.txtBox_ReleaseRevision = new System.Windows.Forms.TextBox();
            this.txtBox_SubversionRevision = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.txtBox_Comment = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.btn_Create = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.txtBox_SymTabRevision = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.txtBox_FirmwareRevision = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // txtBox_ReleaseRevision
            // 
            this.txtBox_ReleaseRevision.Enabled = false;
            this.txtBox_ReleaseRevision.Location = new System.Drawing.Point(140, 24);
            this.txtBox_ReleaseRevision.Name = "txtBox_ReleaseRevision";
            this.txtBox_ReleaseRevision.Size = new System.Drawing.Size(152, 20);
            this.txtBox_ReleaseRevision.TabIndex = 0;
            // 
            // txtBox_SubversionRevision
            // 
            this.txtBox_SubversionRevision.Enabled = false;
            this.txtBox_SubversionRevision.Location = new System.Drawing.Point(140, 50);
            this.txtBox_SubversionRevision.Name = "txtBox_SubversionRevision";
            this.txtBox_SubversionRevision.Size = new System.Drawing.Size(152, 20);
            this.txtBox_SubversionRevision.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 27);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(93, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Release Revision:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(13, 53);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(107, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Subversion Revision:";
            // 
            // txtBox_Comment
            // 
            this.txtBox_Comment.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtBox_Comment.Location = new System.Drawing.Point(16, 170);
            this.txtBox_Comment.Multiline = true;
            this.txtBox_Comment.Name = "txtBox_Comment";
            this.txtBox_Comment.Size = new System.Drawing.Size(401, 137);
            this.txtBox_Comment.TabIndex = 4;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(13, 143);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(60, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "Kommentar";
            // 
            // btn_Create
            // 
            this.btn_Create.Location = new System.Drawing.Point(173, 323);
            this.btn_Create.Name = "btn_Create";
            this.btn_Create.Size = new System.Drawing.Size(83, 23);
            this.btn_Create.TabIndex = 5;
            this.btn_Create.Text = "Erzeugen";
            this.btn_Create.UseVisualStyleBackColor = true;
            this.btn_Create.Click += new System.EventHandler(this.btn_Create_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(13, 79);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(93, 13);
            this.label4.TabIndex = 8;
            this.label4.Text = "SymTab Revision:";
            // 
            // txtBox_SymTabRevision
            // 
            this.txtBox_SymTabRevision.Enabled = false;
            this.txtBox_SymTabRevision.Location = new System.Drawing.Point(140, 76);
            this.txtBox_SymTabRevision.Name = "txtBox_SymTabRevision";
            this.txtBox_SymTabRevision.Size = new System.Drawing.Size(152, 20);
            this.txtBox_SymTabRevision.TabIndex = 2;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(13, 105);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(111, 13);
            this.label5.TabIndex = 10;
            this.label5.Text = "ab Firmware Revision:";
            // 
            // txtBox_FirmwareRevision
            // 
            this.txtBox_FirmwareRevision.Enabled = false;
            this.txtBox_FirmwareRevision.Location = new System.Drawing.Point(140, 102);
            this.txtBox_FirmwareRevision.Name = "txtBox_FirmwareRevision";
            this.txtBox_FirmwareRevision.Size = new System.Drawing.Size(152, 20);
            this.txtBox_FirmwareRevision.TabIndex = 3;
            // 
            // FormCreateRevisionData
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(429, 358);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.txtBox_FirmwareRevision);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtBox_SymTabRevision);
            this.Controls.Add(this.btn_Create);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtBox_Comment);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtBox_SubversionRevision);
            this.Controls.Add(this.txtBox_ReleaseRevision);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormCreateRevisionData";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Revisionsdatenblock erzeugen";
            this.Load += new System.EventHandler(this.FormCreateRevisionData_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private TextBox txtBox_ReleaseRevision;
        private TextBox txtBox_SubversionRevision;
        private Label label1;
        private Label label2;
        private TextBox txtBox_Comment;
        private Label label3;
        private Button btn_Create;
        private Label label4;
        private TextBox txtBox_SymTabRevision;
        private Label label5;
        private TextBox txtBox_FirmwareRevision;
        }//end Form
}//end Namespace
