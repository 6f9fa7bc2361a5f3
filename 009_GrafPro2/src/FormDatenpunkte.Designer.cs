namespace GrafPro2
{
  partial class FormDatenpunkte
  {
    private System.ComponentModel.IContainer components = null;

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
      this.components = new System.ComponentModel.Container();
      IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridColumnHeader> cNotifyList1 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridColumnHeader>();
      IXRIRIO.MSGrid.CMSGridState cmsGridState1 = new IXRIRIO.MSGrid.CMSGridState();
      IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow> cNotifyList2 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow>();
      IXRIRIO.MSGrid.CNotifyList<int> cNotifyList3 = new IXRIRIO.MSGrid.CNotifyList<int>();
      IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow> cNotifyList4 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow>();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormDatenpunkte));
      this.tbArchCycleValue = new System.Windows.Forms.ToolStripTextBox();
      this.toolStripArchCycle = new System.Windows.Forms.ToolStripTextBox();
      this.msGrid = new IXRIRIO.MSGrid.CMSGrid();
      this.grpBoxFilter = new System.Windows.Forms.GroupBox();
      this.btFilterListLoad = new System.Windows.Forms.Button();
      this.rbAllDP = new System.Windows.Forms.RadioButton();
      this.lblTxtFilter = new System.Windows.Forms.Label();
      this.lblTxtPara = new System.Windows.Forms.Label();
      this.lblTxtSig = new System.Windows.Forms.Label();
      this.lblTxtAutomationsStation = new System.Windows.Forms.Label();
      this.m_cbAS = new System.Windows.Forms.ComboBox();
      this.ckbParaListen = new System.Windows.Forms.CheckBox();
      this.rbParaMehrwertig = new System.Windows.Forms.RadioButton();
      this.ckbGrossKlein = new System.Windows.Forms.CheckBox();
      this.btnDatenpunkteSuchen = new System.Windows.Forms.Button();
      this.tbSuchstring = new System.Windows.Forms.TextBox();
      this.rbParaBinaer = new System.Windows.Forms.RadioButton();
      this.rbParaAnalog = new System.Windows.Forms.RadioButton();
      this.rbSigMehrwertig = new System.Windows.Forms.RadioButton();
      this.rbSigBinaer = new System.Windows.Forms.RadioButton();
      this.rbSigAnalog = new System.Windows.Forms.RadioButton();
      this.m_lGesamt = new System.Windows.Forms.Label();
      this.lblTxtGesamt = new System.Windows.Forms.Label();
      this.m_pBar = new System.Windows.Forms.ProgressBar();
      this.m_ctrlBtnHelp = new System.Windows.Forms.Button();
      this.m_ctrlCancelButton = new System.Windows.Forms.Button();
      this.m_ctrlOKButton = new System.Windows.Forms.Button();
      this.lbWaitMsg1 = new System.Windows.Forms.Label();
      this.lbWaitMsg2 = new System.Windows.Forms.Label();
      this.tiRefresh = new System.Windows.Forms.Timer(this.components);
      this.contextMenuStripFlags = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
      this.changeFlagExport = new System.Windows.Forms.ToolStripMenuItem();
      this.menuItemExportSetzen = new System.Windows.Forms.ToolStripMenuItem();
      this.menuItemExportLoeschen = new System.Windows.Forms.ToolStripMenuItem();
      this.changeFlagUeberwachung = new System.Windows.Forms.ToolStripMenuItem();
      this.menuItemUberwachungSetzen = new System.Windows.Forms.ToolStripMenuItem();
      this.menuItemUeberwachungLoeschen = new System.Windows.Forms.ToolStripMenuItem();
      this.changeFlagArchCPU = new System.Windows.Forms.ToolStripMenuItem();
      this.menuItemArchCpuSetzen = new System.Windows.Forms.ToolStripMenuItem();
      this.menuItemArchCpuLoeschen = new System.Windows.Forms.ToolStripMenuItem();
      this.changeFlagArchGLT = new System.Windows.Forms.ToolStripMenuItem();
      this.menuItemArchGltSetzen = new System.Windows.Forms.ToolStripMenuItem();
      this.menuItemArchGltLoeschen = new System.Windows.Forms.ToolStripMenuItem();
      this.changeArchCycle = new System.Windows.Forms.ToolStripMenuItem();
      this.changeArchTotzone = new System.Windows.Forms.ToolStripMenuItem();
      this.tbArchTotzoneValue = new System.Windows.Forms.ToolStripTextBox();
      this.changeReplacementTexts = new System.Windows.Forms.ToolStripMenuItem();
      this.changeReplacementText_0 = new System.Windows.Forms.ToolStripMenuItem();
      this.cbReplacementTextValues_0 = new System.Windows.Forms.ToolStripComboBox();
      this.changeReplacementText_1 = new System.Windows.Forms.ToolStripMenuItem();
      this.cbReplacementTextValues_1 = new System.Windows.Forms.ToolStripComboBox();
      this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
      this.abbrechenToolStripMenuItemFlags = new System.Windows.Forms.ToolStripMenuItem();
      this.contextMenuStripEdit = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.editierenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this.abbrechenToolStripMenuItemEdit = new System.Windows.Forms.ToolStripMenuItem();
      this.panelBottom = new System.Windows.Forms.Panel();
      this.panelTop = new System.Windows.Forms.Panel();
      this.panelFill = new System.Windows.Forms.Panel();
      this.grpBoxFilter.SuspendLayout();
      this.contextMenuStripFlags.SuspendLayout();
      this.contextMenuStripEdit.SuspendLayout();
      this.panelBottom.SuspendLayout();
      this.panelTop.SuspendLayout();
      this.panelFill.SuspendLayout();
      this.SuspendLayout();
      // 
      // tbArchCycleValue
      // 
      this.tbArchCycleValue.AcceptsReturn = true;
      this.tbArchCycleValue.MaxLength = 3;
      this.tbArchCycleValue.Name = "tbArchCycleValue";
      this.tbArchCycleValue.Size = new System.Drawing.Size(100, 23);
      this.tbArchCycleValue.TextBoxTextAlign = System.Windows.Forms.HorizontalAlignment.Center;
      this.tbArchCycleValue.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbArchCycleValue_KeyPress);
      // 
      // toolStripArchCycle
      // 
      this.toolStripArchCycle.AcceptsReturn = true;
      this.toolStripArchCycle.MaxLength = 4;
      this.toolStripArchCycle.Name = "toolStripArchCycle";
      this.toolStripArchCycle.Size = new System.Drawing.Size(100, 21);
      this.toolStripArchCycle.Text = "10";
      this.toolStripArchCycle.TextBoxTextAlign = System.Windows.Forms.HorizontalAlignment.Center;
      // 
      // msGrid
      // 
      this.msGrid.alternateRowBackColor = System.Drawing.SystemColors.Window;
      this.msGrid.BackColor = System.Drawing.SystemColors.Info;
      this.msGrid.columnHeaderHeight = 20;
      this.msGrid.columnHeaders = cNotifyList1;
      this.msGrid.Dock = System.Windows.Forms.DockStyle.Fill;
      this.msGrid.drawBorder = true;
      this.msGrid.focusedCellPosition = new System.Drawing.Point(-1, -1);
      this.msGrid.gridState = cmsGridState1;
      this.msGrid.highlightColor = System.Drawing.SystemColors.Highlight;
      this.msGrid.highlightTextColor = System.Drawing.SystemColors.HighlightText;
      this.msGrid.Location = new System.Drawing.Point(5, 5);
      this.msGrid.multiselect = true;
      this.msGrid.Name = "msGrid";
      this.msGrid.rowBackColor = System.Drawing.SystemColors.Window;
      this.msGrid.rowHeadersWidth = 30;
      this.msGrid.rowHeight = 24;
      this.msGrid.rows = cNotifyList2;
      this.msGrid.selectedRow = null;
      this.msGrid.selectedRowIndex = -1;
      this.msGrid.selectedRowIndexes = cNotifyList3;
      this.msGrid.selectedRows = cNotifyList4;
      this.msGrid.Size = new System.Drawing.Size(1254, 474);
      this.msGrid.TabIndex = 4;
      this.msGrid.TabStop = false;
      this.msGrid.Text = "Bezeichnung";
      this.msGrid.textFormatFlags = System.Windows.Forms.TextFormatFlags.Default;
      this.msGrid.toolTip = null;
      this.msGrid.toolTipText = "";
      this.msGrid.Visible = false;
      this.msGrid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.msGrid_KeyDown);
      this.msGrid.KeyUp += new System.Windows.Forms.KeyEventHandler(this.msGrid_KeyUp);
      this.msGrid.MouseClick += new System.Windows.Forms.MouseEventHandler(this.msGrid_MouseClick);
      this.msGrid.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.msGrid_MouseDoubleClick);
      this.msGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.msGrid_MouseDown);
      // 
      // grpBoxFilter
      // 
      this.grpBoxFilter.Controls.Add(this.btFilterListLoad);
      this.grpBoxFilter.Controls.Add(this.rbAllDP);
      this.grpBoxFilter.Controls.Add(this.lblTxtFilter);
      this.grpBoxFilter.Controls.Add(this.lblTxtPara);
      this.grpBoxFilter.Controls.Add(this.lblTxtSig);
      this.grpBoxFilter.Controls.Add(this.lblTxtAutomationsStation);
      this.grpBoxFilter.Controls.Add(this.m_cbAS);
      this.grpBoxFilter.Controls.Add(this.ckbParaListen);
      this.grpBoxFilter.Controls.Add(this.rbParaMehrwertig);
      this.grpBoxFilter.Controls.Add(this.ckbGrossKlein);
      this.grpBoxFilter.Controls.Add(this.btnDatenpunkteSuchen);
      this.grpBoxFilter.Controls.Add(this.tbSuchstring);
      this.grpBoxFilter.Controls.Add(this.rbParaBinaer);
      this.grpBoxFilter.Controls.Add(this.rbParaAnalog);
      this.grpBoxFilter.Controls.Add(this.rbSigMehrwertig);
      this.grpBoxFilter.Controls.Add(this.rbSigBinaer);
      this.grpBoxFilter.Controls.Add(this.rbSigAnalog);
      this.grpBoxFilter.Dock = System.Windows.Forms.DockStyle.Fill;
      this.grpBoxFilter.Location = new System.Drawing.Point(5, 0);
      this.grpBoxFilter.Name = "grpBoxFilter";
      this.grpBoxFilter.Size = new System.Drawing.Size(1254, 156);
      this.grpBoxFilter.TabIndex = 0;
      this.grpBoxFilter.TabStop = false;
      // 
      // btFilterListLoad
      // 
      this.btFilterListLoad.Location = new System.Drawing.Point(145, 107);
      this.btFilterListLoad.Name = "btFilterListLoad";
      this.btFilterListLoad.Size = new System.Drawing.Size(153, 28);
      this.btFilterListLoad.TabIndex = 19;
      this.btFilterListLoad.TabStop = false;
      this.btFilterListLoad.Text = "Filterliste laden";
      this.btFilterListLoad.UseVisualStyleBackColor = true;
      this.btFilterListLoad.Visible = false;
      this.btFilterListLoad.Click += new System.EventHandler(this.btFilterListLoad_Click);
      // 
      // rbAllDP
      // 
      this.rbAllDP.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.rbAllDP.Location = new System.Drawing.Point(1004, 17);
      this.rbAllDP.Name = "rbAllDP";
      this.rbAllDP.Size = new System.Drawing.Size(230, 17);
      this.rbAllDP.TabIndex = 18;
      this.rbAllDP.Text = "alle Datenpunkte";
      this.rbAllDP.UseVisualStyleBackColor = true;
      this.rbAllDP.CheckedChanged += new System.EventHandler(this.rbAllDP_CheckedChanged);
      // 
      // lblTxtFilter
      // 
      this.lblTxtFilter.AutoSize = true;
      this.lblTxtFilter.Location = new System.Drawing.Point(15, 59);
      this.lblTxtFilter.Name = "lblTxtFilter";
      this.lblTxtFilter.Size = new System.Drawing.Size(32, 13);
      this.lblTxtFilter.TabIndex = 17;
      this.lblTxtFilter.Text = "Filter:";
      // 
      // lblTxtPara
      // 
      this.lblTxtPara.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.lblTxtPara.AutoSize = true;
      this.lblTxtPara.Location = new System.Drawing.Point(1127, 43);
      this.lblTxtPara.Name = "lblTxtPara";
      this.lblTxtPara.Size = new System.Drawing.Size(55, 13);
      this.lblTxtPara.TabIndex = 16;
      this.lblTxtPara.Text = "Parameter";
      // 
      // lblTxtSig
      // 
      this.lblTxtSig.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.lblTxtSig.AutoSize = true;
      this.lblTxtSig.Location = new System.Drawing.Point(990, 43);
      this.lblTxtSig.Name = "lblTxtSig";
      this.lblTxtSig.Size = new System.Drawing.Size(42, 13);
      this.lblTxtSig.TabIndex = 15;
      this.lblTxtSig.Text = "Signale";
      // 
      // lblTxtAutomationsStation
      // 
      this.lblTxtAutomationsStation.AutoSize = true;
      this.lblTxtAutomationsStation.Location = new System.Drawing.Point(15, 23);
      this.lblTxtAutomationsStation.Name = "lblTxtAutomationsStation";
      this.lblTxtAutomationsStation.Size = new System.Drawing.Size(99, 13);
      this.lblTxtAutomationsStation.TabIndex = 14;
      this.lblTxtAutomationsStation.Text = "Automationsstation:";
      // 
      // m_cbAS
      // 
      this.m_cbAS.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.m_cbAS.FormattingEnabled = true;
      this.m_cbAS.Location = new System.Drawing.Point(145, 19);
      this.m_cbAS.Name = "m_cbAS";
      this.m_cbAS.Size = new System.Drawing.Size(315, 21);
      this.m_cbAS.TabIndex = 0;
      this.m_cbAS.SelectedIndexChanged += new System.EventHandler(this.cbAS_SelectedIndexChanged);
      // 
      // ckbParaListen
      // 
      this.ckbParaListen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.ckbParaListen.Location = new System.Drawing.Point(1167, 130);
      this.ckbParaListen.Name = "ckbParaListen";
      this.ckbParaListen.Size = new System.Drawing.Size(67, 17);
      this.ckbParaListen.TabIndex = 9;
      this.ckbParaListen.Text = "Listen";
      this.ckbParaListen.UseVisualStyleBackColor = true;
      this.ckbParaListen.CheckedChanged += new System.EventHandler(this.ckbParaListen_CheckedChanged);
      // 
      // rbParaMehrwertig
      // 
      this.rbParaMehrwertig.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.rbParaMehrwertig.Location = new System.Drawing.Point(1144, 107);
      this.rbParaMehrwertig.Name = "rbParaMehrwertig";
      this.rbParaMehrwertig.Size = new System.Drawing.Size(90, 17);
      this.rbParaMehrwertig.TabIndex = 8;
      this.rbParaMehrwertig.Text = "Mehrwertig";
      this.rbParaMehrwertig.UseVisualStyleBackColor = true;
      this.rbParaMehrwertig.CheckedChanged += new System.EventHandler(this.rbParaMehrwertig_CheckedChanged);
      // 
      // ckbGrossKlein
      // 
      this.ckbGrossKlein.AutoSize = true;
      this.ckbGrossKlein.Location = new System.Drawing.Point(145, 81);
      this.ckbGrossKlein.Name = "ckbGrossKlein";
      this.ckbGrossKlein.Size = new System.Drawing.Size(209, 17);
      this.ckbGrossKlein.TabIndex = 2;
      this.ckbGrossKlein.Text = "Auf Groß- oder Kleinschreibung achten";
      this.ckbGrossKlein.UseVisualStyleBackColor = true;
      this.ckbGrossKlein.CheckedChanged += new System.EventHandler(this.ckbGrossKlein_CheckedChanged);
      // 
      // btnDatenpunkteSuchen
      // 
      this.btnDatenpunkteSuchen.Location = new System.Drawing.Point(466, 17);
      this.btnDatenpunkteSuchen.Name = "btnDatenpunkteSuchen";
      this.btnDatenpunkteSuchen.Size = new System.Drawing.Size(84, 48);
      this.btnDatenpunkteSuchen.TabIndex = 10;
      this.btnDatenpunkteSuchen.TabStop = false;
      this.btnDatenpunkteSuchen.Text = "Datenpunkte suchen";
      this.btnDatenpunkteSuchen.UseVisualStyleBackColor = true;
      this.btnDatenpunkteSuchen.Visible = false;
      this.btnDatenpunkteSuchen.Click += new System.EventHandler(this.btnDatenpunkteSuchen_Click);
      // 
      // tbSuchstring
      // 
      this.tbSuchstring.Location = new System.Drawing.Point(145, 55);
      this.tbSuchstring.Name = "tbSuchstring";
      this.tbSuchstring.Size = new System.Drawing.Size(315, 20);
      this.tbSuchstring.TabIndex = 1;
      this.tbSuchstring.TextChanged += new System.EventHandler(this.tbSuchstring_TextChanged);
      // 
      // rbParaBinaer
      // 
      this.rbParaBinaer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.rbParaBinaer.Location = new System.Drawing.Point(1144, 85);
      this.rbParaBinaer.Name = "rbParaBinaer";
      this.rbParaBinaer.Size = new System.Drawing.Size(99, 17);
      this.rbParaBinaer.TabIndex = 7;
      this.rbParaBinaer.Text = "Binär";
      this.rbParaBinaer.UseVisualStyleBackColor = true;
      this.rbParaBinaer.CheckedChanged += new System.EventHandler(this.rbParaBinaer_CheckedChanged);
      // 
      // rbParaAnalog
      // 
      this.rbParaAnalog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.rbParaAnalog.Location = new System.Drawing.Point(1144, 62);
      this.rbParaAnalog.Name = "rbParaAnalog";
      this.rbParaAnalog.Size = new System.Drawing.Size(90, 17);
      this.rbParaAnalog.TabIndex = 6;
      this.rbParaAnalog.Text = "Analog";
      this.rbParaAnalog.UseVisualStyleBackColor = true;
      this.rbParaAnalog.CheckedChanged += new System.EventHandler(this.rbParaAnalog_CheckedChanged);
      // 
      // rbSigMehrwertig
      // 
      this.rbSigMehrwertig.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.rbSigMehrwertig.Location = new System.Drawing.Point(1005, 107);
      this.rbSigMehrwertig.Name = "rbSigMehrwertig";
      this.rbSigMehrwertig.Size = new System.Drawing.Size(90, 17);
      this.rbSigMehrwertig.TabIndex = 5;
      this.rbSigMehrwertig.Text = "Mehrwertig";
      this.rbSigMehrwertig.UseVisualStyleBackColor = true;
      this.rbSigMehrwertig.CheckedChanged += new System.EventHandler(this.rbSigMehrwertig_CheckedChanged);
      // 
      // rbSigBinaer
      // 
      this.rbSigBinaer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.rbSigBinaer.Location = new System.Drawing.Point(1005, 84);
      this.rbSigBinaer.Name = "rbSigBinaer";
      this.rbSigBinaer.Size = new System.Drawing.Size(90, 17);
      this.rbSigBinaer.TabIndex = 4;
      this.rbSigBinaer.Text = "Binär";
      this.rbSigBinaer.UseVisualStyleBackColor = true;
      this.rbSigBinaer.CheckedChanged += new System.EventHandler(this.rbSigBinaer_CheckedChanged);
      // 
      // rbSigAnalog
      // 
      this.rbSigAnalog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.rbSigAnalog.Location = new System.Drawing.Point(1005, 62);
      this.rbSigAnalog.Name = "rbSigAnalog";
      this.rbSigAnalog.Size = new System.Drawing.Size(90, 17);
      this.rbSigAnalog.TabIndex = 3;
      this.rbSigAnalog.Text = "Analog";
      this.rbSigAnalog.UseVisualStyleBackColor = true;
      this.rbSigAnalog.CheckedChanged += new System.EventHandler(this.rbSigAnalog_CheckedChanged);
      // 
      // m_lGesamt
      // 
      this.m_lGesamt.Location = new System.Drawing.Point(94, 11);
      this.m_lGesamt.Name = "m_lGesamt";
      this.m_lGesamt.Size = new System.Drawing.Size(49, 13);
      this.m_lGesamt.TabIndex = 33;
      this.m_lGesamt.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // lblTxtGesamt
      // 
      this.lblTxtGesamt.AutoSize = true;
      this.lblTxtGesamt.Location = new System.Drawing.Point(10, 11);
      this.lblTxtGesamt.Name = "lblTxtGesamt";
      this.lblTxtGesamt.Size = new System.Drawing.Size(83, 13);
      this.lblTxtGesamt.TabIndex = 32;
      this.lblTxtGesamt.Text = "Einträge gesamt";
      // 
      // m_pBar
      // 
      this.m_pBar.Location = new System.Drawing.Point(155, 6);
      this.m_pBar.Name = "m_pBar";
      this.m_pBar.Size = new System.Drawing.Size(228, 23);
      this.m_pBar.TabIndex = 31;
      // 
      // m_ctrlBtnHelp
      // 
      this.m_ctrlBtnHelp.AccessibleName = "btnOK1";
      this.m_ctrlBtnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.m_ctrlBtnHelp.Location = new System.Drawing.Point(1136, 6);
      this.m_ctrlBtnHelp.Name = "m_ctrlBtnHelp";
      this.m_ctrlBtnHelp.Size = new System.Drawing.Size(106, 23);
      this.m_ctrlBtnHelp.TabIndex = 3;
      this.m_ctrlBtnHelp.Text = "Hilfe";
      this.m_ctrlBtnHelp.Click += new System.EventHandler(this.m_ctrlBtnHelp_Click);
      // 
      // m_ctrlCancelButton
      // 
      this.m_ctrlCancelButton.AccessibleName = "btnOK1";
      this.m_ctrlCancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.m_ctrlCancelButton.Location = new System.Drawing.Point(1020, 6);
      this.m_ctrlCancelButton.Name = "m_ctrlCancelButton";
      this.m_ctrlCancelButton.Size = new System.Drawing.Size(110, 23);
      this.m_ctrlCancelButton.TabIndex = 2;
      this.m_ctrlCancelButton.Text = "Abbrechen";
      this.m_ctrlCancelButton.Visible = false;
      this.m_ctrlCancelButton.Click += new System.EventHandler(this.m_ctrlCancelButton_Click);
      // 
      // m_ctrlOKButton
      // 
      this.m_ctrlOKButton.AccessibleName = "btnOK1";
      this.m_ctrlOKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.m_ctrlOKButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.m_ctrlOKButton.Location = new System.Drawing.Point(1018, 6);
      this.m_ctrlOKButton.Name = "m_ctrlOKButton";
      this.m_ctrlOKButton.Size = new System.Drawing.Size(112, 23);
      this.m_ctrlOKButton.TabIndex = 1;
      this.m_ctrlOKButton.Text = "OK";
      this.m_ctrlOKButton.Click += new System.EventHandler(this.m_ctrlOKButton_Click);
      // 
      // lbWaitMsg1
      // 
      this.lbWaitMsg1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.lbWaitMsg1.AutoSize = true;
      this.lbWaitMsg1.Font = new System.Drawing.Font("Microsoft Sans Serif", 20.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lbWaitMsg1.Location = new System.Drawing.Point(264, 52);
      this.lbWaitMsg1.Name = "lbWaitMsg1";
      this.lbWaitMsg1.Size = new System.Drawing.Size(340, 31);
      this.lbWaitMsg1.TabIndex = 34;
      this.lbWaitMsg1.Text = "Vorgang wird vorbereitet ...";
      this.lbWaitMsg1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // lbWaitMsg2
      // 
      this.lbWaitMsg2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.lbWaitMsg2.AutoSize = true;
      this.lbWaitMsg2.Font = new System.Drawing.Font("Microsoft Sans Serif", 20.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lbWaitMsg2.Location = new System.Drawing.Point(348, 102);
      this.lbWaitMsg2.Name = "lbWaitMsg2";
      this.lbWaitMsg2.Size = new System.Drawing.Size(158, 31);
      this.lbWaitMsg2.TabIndex = 35;
      this.lbWaitMsg2.Text = "Bitte warten";
      this.lbWaitMsg2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // tiRefresh
      // 
      this.tiRefresh.Tick += new System.EventHandler(this.tiRefresh_Tick);
      // 
      // contextMenuStripFlags
      // 
      this.contextMenuStripFlags.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1,
            this.toolStripSeparator3,
            this.changeFlagExport,
            this.changeFlagUeberwachung,
            this.changeFlagArchCPU,
            this.changeFlagArchGLT,
            this.changeArchCycle,
            this.changeArchTotzone,
            this.changeReplacementTexts,
            this.toolStripSeparator2,
            this.abbrechenToolStripMenuItemFlags});
      this.contextMenuStripFlags.Name = "contextMenuStrip_EditPara";
      this.contextMenuStripFlags.Size = new System.Drawing.Size(198, 236);
      // 
      // toolStripMenuItem1
      // 
      this.toolStripMenuItem1.Name = "toolStripMenuItem1";
      this.toolStripMenuItem1.Size = new System.Drawing.Size(197, 22);
      this.toolStripMenuItem1.Text = "Datenpunkt editieren";
      this.toolStripMenuItem1.Click += new System.EventHandler(this.editierenToolStripMenuItem_Click);
      // 
      // toolStripSeparator3
      // 
      this.toolStripSeparator3.Name = "toolStripSeparator3";
      this.toolStripSeparator3.Size = new System.Drawing.Size(194, 6);
      // 
      // changeFlagExport
      // 
      this.changeFlagExport.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemExportSetzen,
            this.menuItemExportLoeschen});
      this.changeFlagExport.Name = "changeFlagExport";
      this.changeFlagExport.Size = new System.Drawing.Size(197, 22);
      this.changeFlagExport.Text = "Export";
      // 
      // menuItemExportSetzen
      // 
      this.menuItemExportSetzen.Name = "menuItemExportSetzen";
      this.menuItemExportSetzen.Size = new System.Drawing.Size(152, 22);
      this.menuItemExportSetzen.Text = "setzen";
      this.menuItemExportSetzen.Click += new System.EventHandler(this.menuItemExportSetzen_Click);
      // 
      // menuItemExportLoeschen
      // 
      this.menuItemExportLoeschen.Name = "menuItemExportLoeschen";
      this.menuItemExportLoeschen.Size = new System.Drawing.Size(152, 22);
      this.menuItemExportLoeschen.Text = "löschen";
      this.menuItemExportLoeschen.Click += new System.EventHandler(this.menuItemExportLoeschen_Click);
      // 
      // changeFlagUeberwachung
      // 
      this.changeFlagUeberwachung.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemUberwachungSetzen,
            this.menuItemUeberwachungLoeschen});
      this.changeFlagUeberwachung.Name = "changeFlagUeberwachung";
      this.changeFlagUeberwachung.Size = new System.Drawing.Size(197, 22);
      this.changeFlagUeberwachung.Text = "Überwachung";
      this.changeFlagUeberwachung.Visible = false;
      // 
      // menuItemUberwachungSetzen
      // 
      this.menuItemUberwachungSetzen.Name = "menuItemUberwachungSetzen";
      this.menuItemUberwachungSetzen.Size = new System.Drawing.Size(152, 22);
      this.menuItemUberwachungSetzen.Text = "setzen";
      this.menuItemUberwachungSetzen.Click += new System.EventHandler(this.menuItemUberwachungSetzen_Click);
      // 
      // menuItemUeberwachungLoeschen
      // 
      this.menuItemUeberwachungLoeschen.Name = "menuItemUeberwachungLoeschen";
      this.menuItemUeberwachungLoeschen.Size = new System.Drawing.Size(156, 30);
      this.menuItemUeberwachungLoeschen.Text = "löschen";
      this.menuItemUeberwachungLoeschen.Click += new System.EventHandler(this.menuItemUeberwachungLoeschen_Click);
      // 
      // changeFlagArchCPU
      // 
      this.changeFlagArchCPU.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemArchCpuSetzen,
            this.menuItemArchCpuLoeschen});
      this.changeFlagArchCPU.Name = "changeFlagArchCPU";
      this.changeFlagArchCPU.Size = new System.Drawing.Size(197, 22);
      this.changeFlagArchCPU.Text = "Archivierung CPU";
      // 
      // menuItemArchCpuSetzen
      // 
      this.menuItemArchCpuSetzen.Name = "menuItemArchCpuSetzen";
      this.menuItemArchCpuSetzen.Size = new System.Drawing.Size(152, 22);
      this.menuItemArchCpuSetzen.Text = "setzen";
      this.menuItemArchCpuSetzen.Click += new System.EventHandler(this.menuItemArchCpuSetzen_Click);
      // 
      // menuItemArchCpuLoeschen
      // 
      this.menuItemArchCpuLoeschen.Name = "menuItemArchCpuLoeschen";
      this.menuItemArchCpuLoeschen.Size = new System.Drawing.Size(152, 22);
      this.menuItemArchCpuLoeschen.Text = "löschen";
      this.menuItemArchCpuLoeschen.Click += new System.EventHandler(this.menuItemArchCpuLoeschen_Click);
      // 
      // changeFlagArchGLT
      // 
      this.changeFlagArchGLT.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemArchGltSetzen,
            this.menuItemArchGltLoeschen});
      this.changeFlagArchGLT.Name = "changeFlagArchGLT";
      this.changeFlagArchGLT.Size = new System.Drawing.Size(197, 22);
      this.changeFlagArchGLT.Text = "Archivierung GLT";
      // 
      // menuItemArchGltSetzen
      // 
      this.menuItemArchGltSetzen.Name = "menuItemArchGltSetzen";
      this.menuItemArchGltSetzen.Size = new System.Drawing.Size(152, 22);
      this.menuItemArchGltSetzen.Text = "setzen";
      this.menuItemArchGltSetzen.Click += new System.EventHandler(this.menuItemArchGltSetzen_Click);
      // 
      // menuItemArchGltLoeschen
      // 
      this.menuItemArchGltLoeschen.Name = "menuItemArchGltLoeschen";
      this.menuItemArchGltLoeschen.Size = new System.Drawing.Size(152, 22);
      this.menuItemArchGltLoeschen.Text = "löschen";
      this.menuItemArchGltLoeschen.Click += new System.EventHandler(this.menuItemArchGltLoeschen_Click);
      // 
      // changeArchCycle
      // 
      this.changeArchCycle.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbArchCycleValue});
      this.changeArchCycle.Name = "changeArchCycle";
      this.changeArchCycle.Size = new System.Drawing.Size(197, 22);
      this.changeArchCycle.Text = "Zeit Archivierung [min]";
      // 
      // changeArchTotzone
      // 
      this.changeArchTotzone.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbArchTotzoneValue});
      this.changeArchTotzone.Name = "changeArchTotzone";
      this.changeArchTotzone.Size = new System.Drawing.Size(197, 22);
      this.changeArchTotzone.Text = "Totzone Archivierung";
      // 
      // tbArchTotzoneValue
      // 
      this.tbArchTotzoneValue.AcceptsReturn = true;
      this.tbArchTotzoneValue.MaxLength = 10;
      this.tbArchTotzoneValue.Name = "tbArchTotzoneValue";
      this.tbArchTotzoneValue.Size = new System.Drawing.Size(100, 23);
      this.tbArchTotzoneValue.TextBoxTextAlign = System.Windows.Forms.HorizontalAlignment.Center;
      this.tbArchTotzoneValue.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbArchTotzoneValue_KeyPress);
      // 
      // changeReplacementTexts
      // 
      this.changeReplacementTexts.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
      this.changeReplacementTexts.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.changeReplacementText_0,
            this.changeReplacementText_1});
      this.changeReplacementTexts.Name = "changeReplacementTexts";
      this.changeReplacementTexts.Size = new System.Drawing.Size(197, 22);
      this.changeReplacementTexts.Text = "Ersatztexte";
      // 
      // changeReplacementText_0
      // 
      this.changeReplacementText_0.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cbReplacementTextValues_0});
      this.changeReplacementText_0.Name = "changeReplacementText_0";
      this.changeReplacementText_0.Size = new System.Drawing.Size(152, 22);
      this.changeReplacementText_0.Text = "Ersatztext[0]";
      // 
      // cbReplacementTextValues_0
      // 
      this.cbReplacementTextValues_0.Name = "cbReplacementTextValues_0";
      this.cbReplacementTextValues_0.Size = new System.Drawing.Size(121, 33);
      this.cbReplacementTextValues_0.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cbReplacementTextValues_0_KeyPress);
      // 
      // changeReplacementText_1
      // 
      this.changeReplacementText_1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cbReplacementTextValues_1});
      this.changeReplacementText_1.Name = "changeReplacementText_1";
      this.changeReplacementText_1.Size = new System.Drawing.Size(152, 22);
      this.changeReplacementText_1.Text = "Ersatztext[1]";
      // 
      // cbReplacementTextValues_1
      // 
      this.cbReplacementTextValues_1.Name = "cbReplacementTextValues_1";
      this.cbReplacementTextValues_1.Size = new System.Drawing.Size(121, 33);
      this.cbReplacementTextValues_1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cbReplacementTextValues_1_KeyPress);
      // 
      // toolStripSeparator2
      // 
      this.toolStripSeparator2.Name = "toolStripSeparator2";
      this.toolStripSeparator2.Size = new System.Drawing.Size(194, 6);
      // 
      // abbrechenToolStripMenuItemFlags
      // 
      this.abbrechenToolStripMenuItemFlags.Name = "abbrechenToolStripMenuItemFlags";
      this.abbrechenToolStripMenuItemFlags.Size = new System.Drawing.Size(262, 30);
      this.abbrechenToolStripMenuItemFlags.Text = "Abbrechen";
      // 
      // contextMenuStripEdit
      // 
      this.contextMenuStripEdit.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editierenToolStripMenuItem,
            this.toolStripSeparator1,
            this.abbrechenToolStripMenuItemEdit});
      this.contextMenuStripEdit.Name = "contextMenuStrip_EditPara";
      this.contextMenuStripEdit.Size = new System.Drawing.Size(186, 54);
      // 
      // editierenToolStripMenuItem
      // 
      this.editierenToolStripMenuItem.Name = "editierenToolStripMenuItem";
      this.editierenToolStripMenuItem.Size = new System.Drawing.Size(185, 22);
      this.editierenToolStripMenuItem.Text = "Datenpunkt editieren";
      this.editierenToolStripMenuItem.Visible = false;
      this.editierenToolStripMenuItem.Click += new System.EventHandler(this.editierenToolStripMenuItem_Click);
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      this.toolStripSeparator1.Size = new System.Drawing.Size(182, 6);
      // 
      // abbrechenToolStripMenuItemEdit
      // 
      this.abbrechenToolStripMenuItemEdit.Name = "abbrechenToolStripMenuItemEdit";
      this.abbrechenToolStripMenuItemEdit.Size = new System.Drawing.Size(185, 22);
      this.abbrechenToolStripMenuItemEdit.Text = "Abbrechen";
      // 
      // panelBottom
      // 
      this.panelBottom.Controls.Add(this.m_ctrlBtnHelp);
      this.panelBottom.Controls.Add(this.m_pBar);
      this.panelBottom.Controls.Add(this.lblTxtGesamt);
      this.panelBottom.Controls.Add(this.m_lGesamt);
      this.panelBottom.Controls.Add(this.m_ctrlCancelButton);
      this.panelBottom.Controls.Add(this.m_ctrlOKButton);
      this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.panelBottom.Location = new System.Drawing.Point(0, 645);
      this.panelBottom.Name = "panelBottom";
      this.panelBottom.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
      this.panelBottom.Size = new System.Drawing.Size(1264, 35);
      this.panelBottom.TabIndex = 36;
      // 
      // panelTop
      // 
      this.panelTop.Controls.Add(this.grpBoxFilter);
      this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
      this.panelTop.Location = new System.Drawing.Point(0, 0);
      this.panelTop.Name = "panelTop";
      this.panelTop.Padding = new System.Windows.Forms.Padding(5, 0, 5, 5);
      this.panelTop.Size = new System.Drawing.Size(1264, 161);
      this.panelTop.TabIndex = 37;
      // 
      // panelFill
      // 
      this.panelFill.Controls.Add(this.lbWaitMsg1);
      this.panelFill.Controls.Add(this.lbWaitMsg2);
      this.panelFill.Controls.Add(this.msGrid);
      this.panelFill.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panelFill.Location = new System.Drawing.Point(0, 161);
      this.panelFill.Name = "panelFill";
      this.panelFill.Padding = new System.Windows.Forms.Padding(5);
      this.panelFill.Size = new System.Drawing.Size(1264, 484);
      this.panelFill.TabIndex = 38;
      // 
      // FormDatenpunkte
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(1264, 680);
      this.Controls.Add(this.panelFill);
      this.Controls.Add(this.panelTop);
      this.Controls.Add(this.panelBottom);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(900, 707);
      this.Name = "FormDatenpunkte";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "FormDatenpunkte";
      this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormDatenpunkte_FormClosed);
      this.Load += new System.EventHandler(this.FormDatenpunkte_Load);
      this.Resize += new System.EventHandler(this.FormDatenpunkte_Resize);
      this.grpBoxFilter.ResumeLayout(false);
      this.grpBoxFilter.PerformLayout();
      this.contextMenuStripFlags.ResumeLayout(false);
      this.contextMenuStripEdit.ResumeLayout(false);
      this.panelBottom.ResumeLayout(false);
      this.panelBottom.PerformLayout();
      this.panelTop.ResumeLayout(false);
      this.panelFill.ResumeLayout(false);
      this.panelFill.PerformLayout();
      this.ResumeLayout(false);
    }

    private IXRIRIO.MSGrid.CMSGrid msGrid;
    private System.Windows.Forms.GroupBox grpBoxFilter;
    private System.Windows.Forms.RadioButton rbSigAnalog;
    private System.Windows.Forms.RadioButton rbSigMehrwertig;
    private System.Windows.Forms.RadioButton rbSigBinaer;
    private System.Windows.Forms.RadioButton rbParaAnalog;
    private System.Windows.Forms.RadioButton rbParaBinaer;
    private System.Windows.Forms.ComboBox m_cbAS;
    private System.Windows.Forms.CheckBox ckbParaListen;
    private System.Windows.Forms.RadioButton rbParaMehrwertig;
    private System.Windows.Forms.CheckBox ckbGrossKlein;
    private System.Windows.Forms.TextBox tbSuchstring;
    private System.Windows.Forms.Label lblTxtSig;
    private System.Windows.Forms.Label lblTxtAutomationsStation;
    private System.Windows.Forms.Button btnDatenpunkteSuchen;
    private System.Windows.Forms.Label lblTxtPara;
    private System.Windows.Forms.Label m_lGesamt;
    private System.Windows.Forms.Label lblTxtGesamt;
    private System.Windows.Forms.ProgressBar m_pBar;
    private System.Windows.Forms.Button m_ctrlBtnHelp;
    private System.Windows.Forms.Button m_ctrlCancelButton;
    private System.Windows.Forms.Button m_ctrlOKButton;
    private System.Windows.Forms.Label lblTxtFilter;
    private System.Windows.Forms.Label lbWaitMsg1;
    private System.Windows.Forms.Label lbWaitMsg2;
    private System.Windows.Forms.Timer tiRefresh;
    private System.Windows.Forms.ContextMenuStrip contextMenuStripFlags;
    private System.Windows.Forms.ToolStripMenuItem changeFlagUeberwachung;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
    private System.Windows.Forms.ToolStripMenuItem abbrechenToolStripMenuItemFlags;
    private System.Windows.Forms.ContextMenuStrip contextMenuStripEdit;
    private System.Windows.Forms.ToolStripMenuItem editierenToolStripMenuItem;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    private System.Windows.Forms.ToolStripMenuItem abbrechenToolStripMenuItemEdit;
    private System.Windows.Forms.ToolStripMenuItem menuItemUberwachungSetzen;
    private System.Windows.Forms.ToolStripMenuItem menuItemUeberwachungLoeschen;
    private System.Windows.Forms.ToolStripMenuItem changeFlagArchCPU;
    private System.Windows.Forms.ToolStripMenuItem changeFlagExport;
    private System.Windows.Forms.ToolStripMenuItem changeFlagArchGLT;
    private System.Windows.Forms.ToolStripMenuItem menuItemExportSetzen;
    private System.Windows.Forms.ToolStripMenuItem menuItemExportLoeschen;
    private System.Windows.Forms.ToolStripMenuItem menuItemArchCpuSetzen;
    private System.Windows.Forms.ToolStripMenuItem menuItemArchCpuLoeschen;
    private System.Windows.Forms.ToolStripMenuItem menuItemArchGltSetzen;
    private System.Windows.Forms.ToolStripMenuItem menuItemArchGltLoeschen;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
    private System.Windows.Forms.Panel panelTop;
    private System.Windows.Forms.Panel panelFill;
    public System.Windows.Forms.Panel panelBottom;
    private System.Windows.Forms.ToolStripTextBox toolStripArchCycle;
    private System.Windows.Forms.ToolStripTextBox tbArchCycleValue;
    private System.Windows.Forms.RadioButton rbAllDP;
    private System.Windows.Forms.Button btFilterListLoad;
    private System.Windows.Forms.ToolStripMenuItem changeArchTotzone;
    private System.Windows.Forms.ToolStripTextBox tbArchTotzoneValue;
    private System.Windows.Forms.ToolStripMenuItem changeArchCycle;
    private System.Windows.Forms.ToolStripMenuItem changeReplacementTexts;
    private System.Windows.Forms.ToolStripMenuItem changeReplacementText_0;
    private System.Windows.Forms.ToolStripComboBox cbReplacementTextValues_0;
    private System.Windows.Forms.ToolStripMenuItem changeReplacementText_1;
    private System.Windows.Forms.ToolStripComboBox cbReplacementTextValues_1;
  }
}
