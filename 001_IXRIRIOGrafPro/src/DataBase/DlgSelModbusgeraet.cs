/*
 * Lets the user pick one Modbus device from a list of station-number and device-type pairs. The
 * constructor stores the device type text and the list before InitializeComponent. The Load
 * handler then fills a sorted drop-down list with wrapper items and preselects the first one. OK
 * stores the selected wrapper and sets the result to OK, while Abort only sets Abort; both close
 * the form. Callers read DialogResult and SelModbusgeraet once the form has closed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IXRIRIO.E33_Utils.GrafPro;

namespace IXRIRIO.GrafPro.DataBase
{
    public class DlgSelModbusgeraet : Form
    {
        public enum Result
        {
            None = 0,
            OK,
            Abort
        }

        /// <summary>
        /// Wraps one pair so the combo box can show and sort it by text. The key is zero-padded to
        /// three digits, so station 7 shows as "007" and sorts before "012".
        /// </summary>
        public class ItemModbusGeraet
        {
            protected KeyValuePair<uint, string> m_val;

            public ItemModbusGeraet( KeyValuePair<uint, string> val )
            {
                m_val = val;
            }

            public override string ToString()
            {
                return LangUtils.Translate( "$mod_StationsNr" ) + " " + m_val.Key.ToString( "D3" ) + " --- " + LangUtils.Translate( "ModbusPro.Geraetetyp" ) + " " + m_val.Value;
            }
            public KeyValuePair<uint, string> Value
            {
                get { return m_val; }
            }
        }

        protected string m_strGeraetetyp = "";
        protected List<KeyValuePair<uint, string>> m_list = null;
        protected ItemModbusGeraet m_selModbusgeraet = null;
        /// <summary>
        /// Starts as Abort, so closing the window any way other than OK leaves the result at Abort.
        /// </summary>
        protected Result m_Result = Result.Abort;
        private Button btnOK;
        private Button btnAbort;
        private ComboBox cbLogAdrModbusGeraete;
        private Label lblInfoText;
        private System.ComponentModel.IContainer components = null;

        public DlgSelModbusgeraet( string strGeraetetyp, List<KeyValuePair<uint, string>> list )
        {
            m_strGeraetetyp = strGeraetetyp;
            m_list = list;
            InitializeComponent();
        }

        private void DlgSelModbusgeraet_Load(object sender, EventArgs e)
        {
            Text = LangUtils.Translate("DlgSelModbusgeraet.Caption");
            lblInfoText.Text = LangUtils.TranslateMsgBoxText("DlgSelModbusgeraet.Hinweis1", m_strGeraetetyp);
            // Sorted is set before any item is added, so items are ordered by their ToString text
            // and Items[0] is the first in that order, not the first in m_list.
            cbLogAdrModbusGeraete.Sorted = true;
            foreach (KeyValuePair<uint, string> val in m_list)
                cbLogAdrModbusGeraete.Items.Add(new ItemModbusGeraet(val));
            if (cbLogAdrModbusGeraete.Items.Count > 0)
                cbLogAdrModbusGeraete.SelectedItem = cbLogAdrModbusGeraete.Items[0];
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Is null if the list was empty and nothing is selected, even though the result
            // becomes OK.
            m_selModbusgeraet = cbLogAdrModbusGeraete.SelectedItem as ItemModbusGeraet;
            m_Result = Result.OK;
            Close();
        }

        private void btnAbort_Click(object sender, EventArgs e)
        {
            m_Result = Result.Abort;
            Close();
        }

        /// <summary>
        /// Hides Form.DialogResult, so this value is only seen through a DlgSelModbusgeraet
        /// reference.
        /// </summary>
        public Result DialogResult
        {
            get { return m_Result; }
        }

        public ItemModbusGeraet SelModbusgeraet
        {
            get { return m_selModbusgeraet; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnOK = new System.Windows.Forms.Button();
            this.btnAbort = new System.Windows.Forms.Button();
            this.cbLogAdrModbusGeraete = new System.Windows.Forms.ComboBox();
            this.lblInfoText = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(53, 147);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(105, 23);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnAbort
            // 
            this.btnAbort.Location = new System.Drawing.Point(164, 147);
            this.btnAbort.Name = "btnAbort";
            this.btnAbort.Size = new System.Drawing.Size(105, 23);
            this.btnAbort.TabIndex = 1;
            this.btnAbort.Text = "Abbrechen";
            this.btnAbort.UseVisualStyleBackColor = true;
            this.btnAbort.Click += new System.EventHandler(this.btnAbort_Click);
            // 
            // cbLogAdrModbusGeraete
            // 
            this.cbLogAdrModbusGeraete.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbLogAdrModbusGeraete.FormattingEnabled = true;
            this.cbLogAdrModbusGeraete.Location = new System.Drawing.Point(12, 102);
            this.cbLogAdrModbusGeraete.Name = "cbLogAdrModbusGeraete";
            this.cbLogAdrModbusGeraete.Size = new System.Drawing.Size(293, 21);
            this.cbLogAdrModbusGeraete.TabIndex = 2;
            // 
            // lblInfoText
            // 
            this.lblInfoText.Location = new System.Drawing.Point(11, 9);
            this.lblInfoText.Name = "lblInfoText";
            this.lblInfoText.Size = new System.Drawing.Size(294, 76);
            this.lblInfoText.TabIndex = 3;
            // 
            // DlgSelModbusgeraet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(322, 189);
            this.Controls.Add(this.lblInfoText);
            this.Controls.Add(this.cbLogAdrModbusGeraete);
            this.Controls.Add(this.btnAbort);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgSelModbusgeraet";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.DlgSelModbusgeraet_Load);
            this.ResumeLayout(false);

        }
    }
}
