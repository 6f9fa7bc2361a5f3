/*
 * Shows a fixed-size modal dialog with one tab that holds a TabExternEditor built from the given
 * properties object's ExtEditoren. The constructor stores that object, builds the controls, widens
 * the buttons on high-DPI systems and then hands the form to the language manager. The tab is
 * created only in the Load handler, so the properties object must be usable by the time the form
 * is shown. Both buttons just set DialogResult and close, leaving the caller to act on the result.
 */
namespace GrafPro2
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Crownwood.DotNetMagic.Controls;
    using SaPluginInterface;

    public class FormProgEigenschaften : Form
    {
        private System.Windows.Forms.Button m_ctrlCancelButton;
        private Crownwood.DotNetMagic.Controls.TabControl tabControl;
        private System.Windows.Forms.Button m_ctrlApplyButton;
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Read in the Load handler for Name (the tab title key) and ExtEditoren.
        /// </summary>
        protected ISaGProProperties m_iFSaGProProp = null;

        public FormProgEigenschaften(ISaGProProperties iFSaGProProp)
        {
            m_iFSaGProProp = iFSaGProProp;

            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Must follow InitializeComponent, because it resizes buttons created there.
            InitializeComponentDPI();
            IXRIRIO.E33_Utils.GrafPro.LangUtils.Manager.initForm(this);
        }

        // mit Anpassung an hohen DPI-Wert
        private void InitializeComponentDPI()
        {
            int nCustomSetting;
            int nSystemSetting;
            if (IXRIRIO.E33_Utils.SystemSettings.GetSystemDPIScaling(out nCustomSetting, out nSystemSetting))
            {
                // Above 96 DPI, Cancel grows from 80 to 100 and moves from 408 to 388, so its
                // right edge stays at 488. Apply grows from 80 to 120 and ends at 383, leaving a
                // 5-pixel gap before Cancel.
                if ((nCustomSetting > 96) || (nSystemSetting > 96))
                {
                    m_ctrlApplyButton.Location = new Point(263, 263);
                    m_ctrlApplyButton.Size = new Size(120, 24);

                    m_ctrlCancelButton.Location = new Point(388, 263);
                    m_ctrlCancelButton.Size = new Size(100, 24);
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormProgEigenschaften));
            this.tabControl = new Crownwood.DotNetMagic.Controls.TabControl();
            this.m_ctrlApplyButton = new System.Windows.Forms.Button();
            this.m_ctrlCancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.AllowDrop = false;
            this.tabControl.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.tabControl.Appearance = Crownwood.DotNetMagic.Controls.VisualAppearance.MultiDocument;
            this.tabControl.ControlBottomOffset = 2;
            this.tabControl.ControlLeftOffset = 2;
            this.tabControl.ControlRightOffset = 2;
            this.tabControl.ControlTopOffset = 2;
            this.tabControl.Location = new System.Drawing.Point(13, 10);
            this.tabControl.Multiline = true;
            this.tabControl.Name = "tabControl";
            this.tabControl.OfficeDockSides = false;
            this.tabControl.OfficeHeaderBorder = true;
            this.tabControl.OfficeStyle = Crownwood.DotNetMagic.Controls.OfficeStyle.Light;
            this.tabControl.ShowDropSelect = false;
            this.tabControl.Size = new System.Drawing.Size(475, 248);
            this.tabControl.TabIndex = 0;
            this.tabControl.TextTips = true;
            // 
            // m_ctrlApplyButton
            // 
            this.m_ctrlApplyButton.Location = new System.Drawing.Point(308, 263);
            this.m_ctrlApplyButton.Name = "m_ctrlApplyButton";
            this.m_ctrlApplyButton.Size = new System.Drawing.Size(80, 24);
            this.m_ctrlApplyButton.TabIndex = 1;            
            this.m_ctrlApplyButton.Click += new System.EventHandler(this.btn_Click);
            // 
            // m_ctrlCancelButton
            // 
            this.m_ctrlCancelButton.Location = new System.Drawing.Point(408, 263);
            this.m_ctrlCancelButton.Name = "m_ctrlCancelButton";
            this.m_ctrlCancelButton.Size = new System.Drawing.Size(80, 24);
            this.m_ctrlCancelButton.TabIndex = 2;            
            this.m_ctrlCancelButton.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // FormProgEigenschaften
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(497, 304);
            this.Controls.Add(this.m_ctrlCancelButton);
            this.Controls.Add(this.m_ctrlApplyButton);            
            this.Controls.Add(this.tabControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormProgEigenschaften";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.FormChgGProProperties_Load);
            this.ResumeLayout(false);

        }

        private void FormChgGProProperties_Load(object sender, EventArgs e)
        {
            SuspendLayout();

            Crownwood.DotNetMagic.Controls.TabPage tabPage;
            // The property name is used as a key for the language manager, and the result becomes
            // the tab title.
            string strTitle = IXRIRIO.E33_Utils.GrafPro.LangUtils.Manager[m_iFSaGProProp.Name];
            tabPage = new Crownwood.DotNetMagic.Controls.TabPage(strTitle, new TabExternEditor(m_iFSaGProProp.ExtEditoren));
            tabPage.Selected = true;
            tabControl.TabPages.Add(tabPage);
            ResumeLayout(true);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// The caller reads OK from ShowDialog's result.
        /// </summary>
        private void btn_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
