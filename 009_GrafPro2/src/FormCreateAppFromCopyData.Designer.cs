namespace GrafPro2
{
    partial class FormCreateAppFromCopyData
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_ctrlOKButton = new System.Windows.Forms.Button();
            this.m_ctrlCancelButton = new System.Windows.Forms.Button();
            this.lbTxtAnwendung = new System.Windows.Forms.Label();
            this.lbTxtComment = new System.Windows.Forms.Label();
            this.tbNameApp = new System.Windows.Forms.TextBox();
            this.tbCommentApp = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // m_ctrlOKButton
            // 
            this.m_ctrlOKButton.Location = new System.Drawing.Point(216,236);
            this.m_ctrlOKButton.Name = "m_ctrlOKButton";
            this.m_ctrlOKButton.Size = new System.Drawing.Size(80, 24);
            this.m_ctrlOKButton.TabIndex = 2;
            this.m_ctrlOKButton.UseVisualStyleBackColor = true;
            this.m_ctrlOKButton.Click += new System.EventHandler(this.m_ctrlOKButton_Click);
            // 
            // m_ctrlCancelButton
            // 
            this.m_ctrlCancelButton.Location = new System.Drawing.Point(306, 236);
            this.m_ctrlCancelButton.Name = "m_ctrlCancelButton";
            this.m_ctrlCancelButton.Size = new System.Drawing.Size(75, 23);
            this.m_ctrlCancelButton.TabIndex = 3;
            this.m_ctrlCancelButton.UseVisualStyleBackColor = true;
            this.m_ctrlCancelButton.Click += new System.EventHandler(this.m_ctrlCancelButton_Click);
            // 
            // lbTxtAnwendung
            // 
            this.lbTxtAnwendung.Location = new System.Drawing.Point(12, 9);
            this.lbTxtAnwendung.Name = "lbTxtAnwendung";
            this.lbTxtAnwendung.Size = new System.Drawing.Size(369, 20);
            this.lbTxtAnwendung.TabIndex = 2;
            this.lbTxtAnwendung.Text = "label1";
            // 
            // lbTxtComment
            // 
            this.lbTxtComment.Location = new System.Drawing.Point(12, 69);
            this.lbTxtComment.Name = "lbTxtComment";
            this.lbTxtComment.Size = new System.Drawing.Size(369, 19);
            this.lbTxtComment.TabIndex = 3;
            this.lbTxtComment.Text = "label2";
            // 
            // tbNameApp
            // 
            this.tbNameApp.Location = new System.Drawing.Point(32, 32);
            this.tbNameApp.Name = "tbNameApp";
            this.tbNameApp.Size = new System.Drawing.Size(349, 20);
            this.tbNameApp.TabIndex = 0;
            this.tbNameApp.TextChanged += new System.EventHandler(this.tbNameApp_TextChanged);
            this.tbNameApp.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbNameApp_KeyPress);
            // 
            // tbCommentApp
            // 
            this.tbCommentApp.Location = new System.Drawing.Point(32, 91);
            this.tbCommentApp.Multiline = true;
            this.tbCommentApp.Name = "tbCommentApp";
            this.tbCommentApp.Size = new System.Drawing.Size(349, 125);
            this.tbCommentApp.TabIndex = 1;
            this.tbCommentApp.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbCommentApp_KeyPress);
            // 
            // FormCreateAppFromCopyData
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(408, 271);
            this.Controls.Add(this.tbCommentApp);
            this.Controls.Add(this.tbNameApp);
            this.Controls.Add(this.lbTxtComment);
            this.Controls.Add(this.lbTxtAnwendung);
            this.Controls.Add(this.m_ctrlCancelButton);
            this.Controls.Add(this.m_ctrlOKButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormCreateAppFromCopyData";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FormCreateAppFromCopyData";
            this.Load += new System.EventHandler(this.FormCreateAppFromCopyData_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
