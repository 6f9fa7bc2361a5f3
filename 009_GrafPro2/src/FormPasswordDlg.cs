/*
 * Lets the user view and edit four strings, labelled 1 to 4, in a one-column grid. They live in
 * slots 1 to 4 of an array the caller passes in. The constructor keeps that array reference and
 * Load builds the grid. Each accepted cell edit writes its text straight into the caller's array.
 * The OK button starts disabled and is enabled by the first edit that actually changes a value.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using IXRIRIO.E33_Utils;
using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.GrafPro.Format;
using IXRIRIO.MSGrid;
using IXRIRIO.ResourceManager;
using IXRIRIO.E33_Utils.GrafPro;

namespace GrafPro2
{
    public partial class FormPasswordDlg : Form
    {
        /// <summary>
        /// This is the caller's own array object. Only indexes 1 to 4 are read or written, so it
        /// needs at least five elements or CreateMyGrid throws.
        /// </summary>
        private string[] m_listBK;
        private CMSGrid cmsGrid;
        private Button m_ctrlOKButton;
        private Button m_ctrlCancelButton;

        /// <summary>
        /// Grid erstellen
        /// </summary>
        private void CreateMyGrid()
        {
            // Rebuilds the grid from scratch: reset, one value column, then one text cell per
            // slot. Every cell takes its allowed characters and length limit from the ZS_PASSWORT
            // character set.
            this.SuspendLayout();

            MsGridUtils.SetDefault(cmsGrid);
            MsGridUtils.Clear(cmsGrid);
            MsGridUtils.Alternate(cmsGrid, false);

            cmsGrid.columnHeaders.Clear();
            cmsGrid.Text = LangUtils.Translate("GrafPro.PasswordDlg_Berechtigungsklasse");

            // Spalte "Wert" hinzufügen
            CGridColumnHeader newColumn = new CGridColumnHeader();
            newColumn.text = LangUtils.Translate("GrafPro.TextKonfWert");
            newColumn.width = 180;
            cmsGrid.columnHeaders.Add(newColumn);

            cmsGrid.rows.Clear();
            SaZeichensatz pZ = ((SaZeichensatzListe)Globals.Zeichensaetze)["ZS_PASSWORT"];
            string pZeichenkettenTyp = pZ.Text;
            int iMaxLengthz = pZ.MaxLen;

            //Projekt-Bk
            CGridCell pC;
            // Each row gets its slot number as an argument and as its row header text, and its
            // starting value from the matching array slot.
            pC = IXRIRIO.GrafPro.Format.GridTextCell.CreateAlphaNumTextBox(cmsGrid, null, "1", m_listBK[1], pZeichenkettenTyp, iMaxLengthz, false);
            pC.parentRow.text = "1";

            //Bk2
            pC = IXRIRIO.GrafPro.Format.GridTextCell.CreateAlphaNumTextBox(cmsGrid, null, "2", m_listBK[2], pZeichenkettenTyp, iMaxLengthz, false);
            pC.parentRow.text = "2";

            //PZ-Bk
            pC = IXRIRIO.GrafPro.Format.GridTextCell.CreateAlphaNumTextBox(cmsGrid, null, "3", m_listBK[3], pZeichenkettenTyp, iMaxLengthz, false);
            pC.parentRow.text = "3";

            //Bk4
            pC = IXRIRIO.GrafPro.Format.GridTextCell.CreateAlphaNumTextBox(cmsGrid, null, "4", m_listBK[4], pZeichenkettenTyp, iMaxLengthz, false);
            pC.parentRow.text = "4";

            // The value column is forced to 200 after optimisation. The dummy column takes the
            // grid background colour and is stretched over the remaining width.
            cmsGrid.optimizeColumnWidths();
            cmsGrid.columnHeaders[0].width = 200;
            cmsGrid.addDummyColumn(cmsGrid.BackColor);
            cmsGrid.extendLastColumn();

            this.ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The array is stored before InitializeComponent. The DPI step must come after it, because
        /// the buttons only exist once it has run.
        /// </summary>
        public FormPasswordDlg(string[] listBK)
        {
            m_listBK = listBK;

            // Required for Windows Form Designer support
            //
            InitializeComponent();
            InitializeComponentDPI();

            // Init Form
            ((CLanguageResourceManager)LangUtils.Manager).initForm(this);
        }

        /// <summary>
        /// Above 96 dpi on either axis, both buttons grow from 80 to 100 and move left. Cancel then
        /// still ends at x 404 (304 + 100), which is the grid's right edge (12 + 392). If the query
        /// fails, the designer layout is kept.
        /// </summary>
        private void InitializeComponentDPI() 
        {
            int dpiX;
            int dpiY;
            if (SystemSettings.GetSystemDPIScaling(out dpiX, out dpiY))
            {
                if (dpiX > 96 || dpiY > 96)
                {
                    m_ctrlOKButton.Location = new Point(200, 291);
                    m_ctrlOKButton.Size = new Size(100, 24);

                    m_ctrlCancelButton.Location = new Point(304, 291);
                    m_ctrlCancelButton.Size = new Size(100, 24);
                }
            }
        }

        private void FormPasswordDlg_Load(object sender, EventArgs e)
        {
            this.Text = LangUtils.Translate("GrafPro.FormPasswordDlgCaption");

            CreateMyGrid();
        }

        private void m_ctrlOKButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void m_ctrlCancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Keeps an edit only for a cell whose tag is an SaAsciiTextBoxFormat and whose string form
        /// parses to a slot from 1 to 4. Any other case, and any exception while parsing or
        /// casting, sets e.Cancel and rejects the edit.
        /// </summary>
        private void cmsGrid_endCellEdit(object sender, CancelEventArgs e)
        {
            if (e.Cancel)
            {
                return;
            }

            try
            {
                CGridCell pCell = sender as CGridCell;
                if (pCell != null && pCell.tag != null)
                {
                    if (pCell.tag is SaAsciiTextBoxFormat)
                    {
                        // OK
                        string value = pCell.tag.ToString();
                        uint pos = GpConvert.ToUInt(value);
                        if (pos >= 1 && pos <= 4)
                        {
                            // Re-entering the same text changes nothing. Once OK is enabled,
                            // nothing here disables it again.
                            if (m_listBK[pos] != ((CGridTextBoxCell)pCell).Value)
                            {
                                m_listBK[pos] = ((CGridTextBoxCell)pCell).Value;
                                m_ctrlOKButton.Enabled = true;
                            }
                            return;
                        }
                    }
                }

                e.Cancel = true;
            }
            catch (Exception)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Das Eingabe-Control einer Zelle erhält das Format der Zelle (erlaubte Zeichen, Länge).
        /// </summary>
        private void cmsGrid_editControlCreated(object sender, CMSGrid.CControlCreatedEventArgs args)
        {
            CGridCell c = sender as CGridCell;
            if (c != null && c.tag is SaTextBoxFormat)
                ((SaTextBoxFormat)c.tag).InitTextBox(args.control);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
        /// The grid spans x 12 to 404 and the buttons sit below it at y 291.
        /// </summary>
        private void InitializeComponent()
        {
            IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridColumnHeader> cNotifyList1 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridColumnHeader>();
            IXRIRIO.MSGrid.CMSGridState cmsGridState1 = new IXRIRIO.MSGrid.CMSGridState();
            IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow> cNotifyList2 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow>();
            IXRIRIO.MSGrid.CNotifyList<int> cNotifyList3 = new IXRIRIO.MSGrid.CNotifyList<int>();
            IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow> cNotifyList4 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow>();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormPasswordDlg));
            this.cmsGrid = new IXRIRIO.MSGrid.CMSGrid();
            this.m_ctrlOKButton = new System.Windows.Forms.Button();
            this.m_ctrlCancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // cmsGrid
            // 
            this.cmsGrid.alternateRowBackColor = System.Drawing.Color.Gainsboro;
            this.cmsGrid.BackColor = System.Drawing.Color.Gainsboro;
            this.cmsGrid.columnHeaderHeight = 22;
            this.cmsGrid.columnHeaders = cNotifyList1;
            this.cmsGrid.Cursor = System.Windows.Forms.Cursors.Default;
            this.cmsGrid.drawBorder = true;
            this.cmsGrid.focusedCellPosition = new System.Drawing.Point(-1, -1);
            this.cmsGrid.gridState = cmsGridState1;
            this.cmsGrid.highlightColor = System.Drawing.SystemColors.Highlight;
            this.cmsGrid.highlightTextColor = System.Drawing.SystemColors.HighlightText;
            this.cmsGrid.Location = new System.Drawing.Point(12, 12);
            this.cmsGrid.multiselect = false;
            this.cmsGrid.Name = "cmsGrid";
            this.cmsGrid.rowBackColor = System.Drawing.Color.Gainsboro;
            this.cmsGrid.rowHeadersWidth = 30;
            this.cmsGrid.rowHeight = 22;
            this.cmsGrid.rows = cNotifyList2;
            this.cmsGrid.selectedRow = null;
            this.cmsGrid.selectedRowIndex = -1;
            this.cmsGrid.selectedRowIndexes = cNotifyList3;
            this.cmsGrid.selectedRows = cNotifyList4;
            this.cmsGrid.Size = new System.Drawing.Size(392, 273);
            this.cmsGrid.TabIndex = 0;
            this.cmsGrid.TabStop = false;
            this.cmsGrid.textFormatFlags = System.Windows.Forms.TextFormatFlags.Default;
            this.cmsGrid.toolTip = null;
            this.cmsGrid.toolTipText = "";
            this.cmsGrid.editControlCreated += new IXRIRIO.MSGrid.CMSGrid.CControlCreatedEventHandler(this.cmsGrid_editControlCreated);
            this.cmsGrid.endCellEdit += new System.ComponentModel.CancelEventHandler(this.cmsGrid_endCellEdit);
            // 
            // m_ctrlOKButton
            // 
            this.m_ctrlOKButton.Enabled = false;
            this.m_ctrlOKButton.Location = new System.Drawing.Point(238, 291);
            this.m_ctrlOKButton.Name = "m_ctrlOKButton";
            this.m_ctrlOKButton.Size = new System.Drawing.Size(80, 24);
            this.m_ctrlOKButton.TabIndex = 1;
            this.m_ctrlOKButton.Click += new System.EventHandler(this.m_ctrlOKButton_Click);
            // 
            // m_ctrlCancelButton
            // 
            this.m_ctrlCancelButton.Location = new System.Drawing.Point(324, 291);
            this.m_ctrlCancelButton.Name = "m_ctrlCancelButton";
            this.m_ctrlCancelButton.Size = new System.Drawing.Size(80, 24);
            this.m_ctrlCancelButton.TabIndex = 2;
            this.m_ctrlCancelButton.UseVisualStyleBackColor = true;
            this.m_ctrlCancelButton.Click += new System.EventHandler(this.m_ctrlCancelButton_Click);
            // 
            // FormPasswordDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(416, 321);
            this.Controls.Add(this.m_ctrlCancelButton);
            this.Controls.Add(this.m_ctrlOKButton);
            this.Controls.Add(this.cmsGrid);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormPasswordDlg";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.FormPasswordDlg_Load);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
