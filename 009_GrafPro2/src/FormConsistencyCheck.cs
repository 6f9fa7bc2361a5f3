/*
 * Shows the results of a project consistency check as a two-level tree of groups and their error
 * or warning items, and lets the user act on single items. The caller passes the checked groups, a
 * system-start flag and a DlgResult holder. Load fills the tree and sets up the action button,
 * whose Tag carries the DialogResult the form ends with. Right-clicking a tagged item builds a
 * context menu whose handlers navigate, edit BACnet points, clean up or edit process views, or ask
 * the main form to repair. The navigate, edit and cleanup handlers call Do_Click, which on system
 * start turns the action button into a retry button. On close the result is copied into the holder
 * and the main form is notified.
 */
namespace GrafPro2
{
	using System;
	using System.Drawing;
    using System.Collections.Generic;
	using System.ComponentModel;
	using Microsoft.Win32;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;
    using System.Threading;

    using IXRIRIO.E33_Utils;
    using IXRIRIO.E33_Utils.GrafPro;
    using IXRIRIO.E33_Utils.EventLog;
    using IXRIRIO.GrafPro;
    using IXRIRIO.GrafPro.DbUtils;
    using IXRIRIO.GrafPro.Consistence;

    /// <summary>
    /// Zeigt die Fehler und Warnungen der Plausibilierätsprüfung an
    /// </summary>
    public class FormConsistencyCheck : System.Windows.Forms.Form {

        /// <summary>
        /// Mutable holder for the form's final result, so the caller can read it after the form has
        /// closed. The constructor keeps the reference and FormClosed writes into that same object.
        /// </summary>
        public class DlgResult
        {
            /// <summary>
            /// Stays None until FormClosed runs, so the caller can tell "not closed yet" from a
            /// real result.
            /// </summary>
            public DialogResult Value          = DialogResult.None;
        }

        /// <summary>
        /// Guard that lets Do_Click change the buttons at most once per form instance.
        /// </summary>
        private bool m_bDoClick   = false;

        /// <summary>
        /// True when the check runs at system start; Load and Do_Click pick different button
        /// set-ups from it.
        /// </summary>
        private bool            m_bSystemStart;
        /// <summary>
        /// Only used outside system start, to decide whether the re-check button is shown.
        /// </summary>
        private bool            m_bBtnReCheckVisible;
        /// <summary>
        /// Checked in treeControl_MouseUp; when false no context menu is built.
        /// </summary>
        private bool            m_bCanEdit;

        /// <summary>
        /// Reference to the caller's holder, filled in FormClosed.
        /// </summary>
        private   FormConsistencyCheck.DlgResult m_dlgRes;

        /// <summary>
        /// nCmdShow values for the Win32 ShowWindow call: restore a minimized window, show it, or
        /// hide it.
        /// </summary>
        public const int SW_RESTORE = 9;
        public const int SW_SHOW    = 5;
        public const int SW_HIDE    = 0;

		/// <summary>
		/// Native Win32 calls used by the public ShowWindow overload to change the window state and
		/// bring it to the front.
		/// </summary>
		[DllImport("User32", EntryPoint="ShowWindow")]
		private static extern int ShowWindow(IntPtr hwnd , int nCmdShow);
		[DllImport("User32", EntryPoint="SetForegroundWindow")]
		private static extern int SetForegroundWindow(IntPtr hwnd);

        private System.Windows.Forms.ToolTip toolTipCheck;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        /// <summary>
        /// Holds one group node per non-empty CheckGroup, with one child per CheckItem.
        /// </summary>
        private Crownwood.DotNetMagic.Controls.TreeControl treeControl1;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Button btn_ok;
        private System.Windows.Forms.Button btn_print;
        private System.Windows.Forms.Label lbl_txt;
        private System.Windows.Forms.Button btn_ReCheck;
	    /// <summary>
	    /// Receives the re-check, repair and navigation requests, and is told when this form
	    /// closes.
	    /// </summary>
	    private AppMainForm m_mainForm = null;

        /// <summary>
        /// Bilder für die eizelnen CheckTyp in eine Bildliste kippen
        /// </summary>
        /// <param name="typ"></param>
        /// <returns></returns>
        private Image GetImage(CheckTyp typ)
        {
            // Any CheckTyp other than Error or Warning falls back to the unknown icon.
            string bn = @"16_unknown.png";
            if(typ == CheckTyp.Error)
                bn = @"16_error.png";
            else if(typ == CheckTyp.Warning)
                bn = @"16_warning.png";

            // The icon is looked up by file name in the shared image library.
            return ImageLib.GetInstanceImage(bn);
         }
        /// <summary>
        /// Die eigentliche Treeview erzeugen und mit Daten füllen
        /// </summary>
        private void AddConsistencyMessages()
        {
            // A re-check calls this method a second time, so the old nodes must be cleared before
            // the new ones are added. On a first fill there is nothing to clear and the pauses are
            // skipped.
            if(this.treeControl1.Nodes.Count > 0)
            {
                this.treeControl1.Nodes.Clear();
                // anscheindend braucht die datenstruktur etwas Zeit zum aufräumen
                System.Threading.Thread.Sleep(30);
                // Pumps pending window messages between the two pauses; the whole block holds the
                // UI thread for about 280 ms plus message handling.
                System.Windows.Forms.Application.DoEvents();
                System.Threading.Thread.Sleep(250);
            }

            // An empty list leaves the tree empty, with no placeholder node.
            if (m_list.Count > 0)
            {
                foreach(CheckGroup checkGroup in m_list) 
                {
                    // Groups without items get no node at all, so the tree shows only groups that
                    // found something.
                    if(checkGroup.Count > 0) 
                    {
                        //Für eine ordentliche Ausgabe ist es evtl. notwendig die gefundenen IDs nachträlich zu sortieren
                        if(checkGroup.SortById)
                            checkGroup.SortByID();

                        // Gruppennode
                        Crownwood.DotNetMagic.Controls.Node groupNode = new Crownwood.DotNetMagic.Controls.Node("  * " + checkGroup.GroupName);
                        // Items keep their group's order, which SortByID may have changed just
                        // above.
                        foreach(CheckItem item in checkGroup)
                        { 
                            // Gruppenitem
                            Crownwood.DotNetMagic.Controls.Node node = new Crownwood.DotNetMagic.Controls.Node(item.Text);
                            // For example, an item with Typ Error gets 16_error.png.
                            node.Image = GetImage(item.Typ);
                            // The tag is how the mouse handlers and menu handlers get back to the
                            // CheckItem. Group nodes and multi-line child nodes carry no tag, so
                            // right-clicking or hovering them does nothing.
                            node.Tag = item;
                            // Extra lines of an item become untagged child nodes. They are
                            // expanded at once, so all the text is visible without clicking.
                            if (item.MultiLine.Count > 0)
                            {
								foreach (string multiLineText in item.MultiLine)
								    node.Nodes.Add(new Crownwood.DotNetMagic.Controls.Node(multiLineText));
                                node.ExpandAll();
                            }
                            groupNode.Nodes.Add(node);
						}
                        // Gruppe anfügen
                        this.treeControl1.Nodes.Add(groupNode);
                   }
                }
            }
        }
        /// <summary>
        /// Runs at most once per form, because m_bDoClick is never reset. On system start, after a
        /// navigate or edit action, the button becomes a "go" button tagged Retry and the re-check
        /// button appears. Because the text no longer matches BtnIgnore, btn_ok_Click then skips
        /// the error-count question and closes with Retry.
        /// </summary>
        private void Do_Click() {
	      if(m_bDoClick) return;
	      m_bDoClick = true;

          if(m_bSystemStart) {
            btn_ReCheck.Visible = true;
            btn_print.Visible   = false;
            btn_ok.Visible      = true;
            btn_ok.Enabled      = true;
            btn_ok.Text         = LangUtils.Translate("DataConsistencyCheck.BtnGo");
            btn_ok.Tag          = DialogResult.Retry;
          }
          // Keeps the context menu enabled after an action.
          m_bCanEdit = true;
	    }

        /// <summary>
        /// Groups the tree is built from. It is replaced by btn_ReCheck_Click when a new check
        /// returns a list.
        /// </summary>
        protected List<CheckGroup> m_list = null;

        /// <summary>
        /// Container that owns the tooltip and is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Initialisiert eine neue Instanz von FormConsistencyCheck.
        /// </summary>
        public FormConsistencyCheck(AppMainForm mainForm, List<CheckGroup> list, bool bSystemStart, bool bBtnReCheckVisible, 
                                     ref FormConsistencyCheck.DlgResult dlgRes)
        {
            // Only the reference is kept; the caller's holder object gets its Value in FormClosed.
            m_dlgRes             = dlgRes;
            m_bSystemStart       = bSystemStart;
            m_bBtnReCheckVisible = bBtnReCheckVisible;
            m_mainForm           = mainForm;
            m_list               = list;
            m_bCanEdit           = true;

            // Controls exist only after InitializeComponent, so the tree styling below must follow
            // it. These settings override the designer values, for example the Empty hot colours.
            InitializeComponent();

            this.treeControl1.SetTreeControlStyle(Crownwood.DotNetMagic.Controls.TreeControlStyles.OfficeMix);
            this.treeControl1.GroupArrows = true;
            this.treeControl1.GroupClickExpand = Crownwood.DotNetMagic.Controls.ClickExpandAction.Toggle;
            this.treeControl1.GroupImageBoxWidth = 20;
            this.treeControl1.GroupImageBoxBackColor = Color.Black;
            this.treeControl1.GroupImageBoxSelectedBackColor = Color.Black;
            this.treeControl1.GroupImageBoxColumn = false;
            this.treeControl1.GroupBackColor = Color.LightGray;
            this.treeControl1.GroupForeColor = Color.Black;
            this.treeControl1.GroupSelectedBackColor = Color.DarkSlateGray;
            this.treeControl1.GroupSelectedNoFocusBackColor = Color.DarkSlateGray;
            this.treeControl1.GroupSelectedForeColor = Color.Black;
            this.treeControl1.GroupHotBackColor = Color.Gray;
            this.treeControl1.GroupHotForeColor = Color.Black;
            this.treeControl1.LineVisibility = Crownwood.DotNetMagic.Controls.LineBoxVisibility.Everywhere;
            this.treeControl1.BorderStyle = Crownwood.DotNetMagic.Controls.TreeBorderStyle.Double;
            this.treeControl1.BoxInsideColor = Color.Gray;
            this.treeControl1.BoxDrawStyle = Crownwood.DotNetMagic.Controls.DrawStyle.Glass;
            this.treeControl1.CheckDrawStyle = Crownwood.DotNetMagic.Controls.DrawStyle.Glass;
            this.treeControl1.CheckInsideColor = Color.LightGray;
            this.treeControl1.CheckInsideHotColor = Color.Gray;
            this.treeControl1.SelectedBackColor = Color.DarkSlateGray;
            this.treeControl1.SelectedForeColor = Color.White;
            this.treeControl1.HotBackColor = Color.LightGray;
            this.treeControl1.HotForeColor = Color.Black;
            this.treeControl1.LabelEdit = false;
         }

        /// <summary>
        /// Zeigt das Fenstter anh
        /// </summary>
        /// <param name="iSW"></param>
        public void ShowWindow(Int32 iSW)
        {
            // Calls the native ShowWindow with this form's handle, where iSW is one of the SW_
            // constants; SetForegroundWindow then brings the form to the front.
            ShowWindow(this.Handle, iSW);
            SetForegroundWindow(this.Handle);
        }

        private void FormConsistencyCheck_Load(object sender, System.EventArgs e)
        {
            // Layout is suspended while the tree is filled, so the form does not lay out after
            // each added node.
            this.SuspendLayout();
            AddConsistencyMessages();
            this.ResumeLayout(true);

            // Runs after the tree is filled and before the texts are set; the font change may
            // resize the form.
            InitializeComponentDPI();

            this.Text           = LangUtils.Translate("DataConsistencyCheck.Caption");
            lbl_txt.Text        = LangUtils.Translate("DataConsistencyCheck.Line1");
            btn_ReCheck.Text    = LangUtils.Translate("DataConsistencyCheck.BtnReCheck");
            btn_print.Text      = LangUtils.Translate("DataConsistencyCheck.BtnPrint");

            //Vordefinierte Buttons setzen
            if(m_bSystemStart) {
                // System start: only the ignore button is shown, and its Tag OK becomes the
                // DialogResult. When errors exist, btn_ok_Click first asks for confirmation.
                btn_ReCheck.Visible = false;
                btn_print.Visible   = false;
                btn_ok.Visible      = true;
                btn_ok.Enabled      = true;
                btn_ok.Text         = LangUtils.Translate("DataConsistencyCheck.BtnIgnore");
                btn_ok.Tag          = DialogResult.OK;
                } else {
                // Outside system start the re-check button follows the constructor flag, and the
                // button ends the form with Abort.
                btn_ReCheck.Visible = m_bBtnReCheckVisible;
                btn_print.Visible   = false;
                btn_ok.Visible      = true;
                btn_ok.Enabled      = true;
                btn_ok.Text         = LangUtils.Translate("DataConsistencyCheck.BtnTerminate");
                btn_ok.Tag          = DialogResult.Abort;
                }
            // Brings the form to the front once it is filled.
            Activate();
        }

        private void InitializeComponentDPI()
        {
            int iDPIX;
            int iDPIY;
            // If the DPI cannot be read, the designer layout stays unchanged.
            if(SystemSettings.GetSystemDPIScaling(out iDPIX, out iDPIY))
            {
                // The || means one axis at 96 is enough for this branch. For example, X=96 and
                // Y=120 still get the Arial fonts and not the larger layout.
                if(iDPIX == 96 || iDPIY == 96)
                {
                    this.treeControl1.Font      = new Font("Arial", 9.0f);
                    this.treeControl1.GroupFont = new Font("Arial", 10.0f, FontStyle.Regular);
                }
                else if(iDPIX > 96 || iDPIY > 96)
                {
                    // Example: at 120x120 DPI the form grows from 774x385 to 850x450, and the
                    // buttons become 28 high and move to the top of the bottom panel. Below 96 on
                    // both axes neither branch runs.
                    this.ClientSize = new Size(850, 450);
                    this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.0F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                    this.btn_ok.Size = new System.Drawing.Size(128, 28);
                    this.btn_ok.Location = new System.Drawing.Point(710, 2);
                    this.btn_ReCheck.Size = new System.Drawing.Size(168, 28);
                    this.btn_ReCheck.Location = new System.Drawing.Point(161, 2);
                    this.btn_print.Size = new System.Drawing.Size(164, 28);
                    this.btn_print.Location = new System.Drawing.Point(15, 2);
                }
            }
        }

        /// <summary>
        /// Handles every way the form can close, including the title-bar close button.
        /// </summary>
        private void FormConsistencyCheck_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            // A form closed without a button that set a result is treated as Abort.
            if(this.DialogResult == DialogResult.None)
                this.DialogResult = DialogResult.Abort;

            // From here the caller can read the result through its own DlgResult object.
            m_dlgRes.Value = DialogResult;

            // Lets the main form drop its reference to this modeless form.
            this.m_mainForm.NoneModalFrmClosed(this);
        }

        /// <summary>
        /// Tooltip anzeigen 
        /// </summary>
        private void treeControl_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // The hit test uses control coordinates, as given by the mouse event.
            Crownwood.DotNetMagic.Controls.Node node = this.treeControl1.GetNodeAt(e.X, e.Y);

            if(node != null)
            { 
                if(node.Tag != null)
                {
                    if(node.Tag is CheckItem) 
                    {
                        CheckItem myItem = (CheckItem)node.Tag;

                        // These delays are reset on every mouse move over a tagged item.
                        this.toolTipCheck.AutoPopDelay = 10000;
                        this.toolTipCheck.InitialDelay = 1000;
                        this.toolTipCheck.ReshowDelay  = 500;
                        this.toolTipCheck.ShowAlways   = true;

                        // The tooltip is set on the form, not on the tree, using the item text.
                        // Toggling Active off and on makes it show the new text.
                        if(this.toolTipCheck != null && this.toolTipCheck.Active == true)
                        {
                            this.toolTipCheck.Active = false;
                            this.toolTipCheck.SetToolTip(this, myItem.Text);
                            this.toolTipCheck.Active = true;
                        }
                    } 
                }
            }
        }

        /// <summary>
        /// Kontextmenü anzeigen
        /// </summary>
        private void treeControl_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Any mouse button selects the node under the cursor; only the right button builds a
            // menu.
            Crownwood.DotNetMagic.Controls.Node node = this.treeControl1.GetNodeAt(e.X, e.Y);

            if(node != null)
            { 
                this.treeControl1.SelectedNode = node;
                if(e.Button == MouseButtons.Right)
                {
                    this.treeControl1.Focus();

                    // Stays null when no branch adds an item, and then no menu is shown.
                    ContextMenuStrip m = null;
                    if(m_bCanEdit) {
                        if(node.Tag != null)
                        {
                            if(node.Tag is CheckItem) 
                            {
                                CheckItem myItem = (CheckItem)node.Tag;
                                // CanEP items with an ID offer one entry: BACnet IDs get the edit
                                // dialog, any other ID gets navigation.
                                if(myItem.Do == WhatCanIDo.CanEP) {
                                    if(myItem.ID != 0) {
                                        if(IdMgr.IsBACnetID(myItem.ID)) {
                                            //"Datenpunkt bearbeiten"
                                            ToolStripMenuItem mBAC = new ToolStripMenuItem(LangUtils.Translate("DataConsistencyCheck.ContextMenueEdit"), null, this.doEditBACnet);
                                            mBAC.Tag = myItem;
                                            if(m == null) m = new ContextMenuStrip();
                                            m.Items.Add(mBAC);
                                        } else {
                                            //navigate to
                                            ToolStripMenuItem mNav = new ToolStripMenuItem(LangUtils.Translate("GrafPro.Navi"), ImageLib.GetInstanceImage("16_find.png"), this.doNavTo);
                                            mNav.Tag = myItem;
                                            if(m == null) m = new ContextMenuStrip();
                                            m.Items.Add(mNav);
                                        }
                                    } else if( myItem.NavTo != null)
                                    {
                                        if(myItem.NavTo is PluginAnlageVisualization.NavToVisuObject)
                                        {
                                            // delete && edit process view
                                            IXRIRIO.GrafPro.DataBase.Anlage refAnlage = myItem.RefAnlage as IXRIRIO.GrafPro.DataBase.Anlage;
                                            SaPluginInterface.IDpInfo refDpInfo = myItem.RefDpInfo as SaPluginInterface.IDpInfo;
                                            if(m == null) m = new ContextMenuStrip();
                                            // Cleanup and edit are offered only when both
                                            // references cast to the expected types.
                                            if(refAnlage != null && refDpInfo != null) {
                                                ToolStripMenuItem mCleanup = new ToolStripMenuItem(LangUtils.Translate("DataConsistencyCheck.ContextMenueProzessviewBereinigen"), null, this.doCleanupProzessview);
                                                mCleanup.Tag = myItem;
                                                mCleanup.Visible = refAnlage != null && refDpInfo != null;
                                                ToolStripSeparator sep1 = new ToolStripSeparator();
                                                sep1.Visible = refAnlage != null && refDpInfo != null;
                                                ToolStripMenuItem mEdit = new ToolStripMenuItem(LangUtils.Translate("DataConsistencyCheck.ContextMenueEdit"), null, this.doEditProzessview);
                                                mEdit.Tag = myItem;
                                                m.Items.Add(mCleanup);
                                                m.Items.Add(sep1);
                                                m.Items.Add(mEdit);
                                            }
                                        }
                                    }
                                } else if(myItem.Do == WhatCanIDo.CanRepair)
                                {
                                    // reapir
                                    ToolStripMenuItem mNav = new ToolStripMenuItem(LangUtils.Translate("DataConsistencyCheck.ContextMenueRepair"), null, this.doRepair);
                                    mNav.Tag = myItem;
                                    if(m == null) m = new ContextMenuStrip();
                                    m.Items.Add(mNav);
                                } else if(myItem.Do == WhatCanIDo.CanConsultManual)
                                {
                                    // manual, maybe a link
                                }

                            }
                        }
                    }
                    if(m != null) {
                        // The menu opens 2 pixels right of and below the click point, converted to
                        // screen coordinates.
                        m.Show(this.treeControl1.PointToScreen(
                                        new System.Drawing.Point(e.X + 2, e.Y + 2)));
                    }
                }
            }
        }

        /// <summary>
        /// Menu handler for editing a process view. All items carry their CheckItem in Tag.
        /// </summary>
        public void doEditProzessview(object sender, System.EventArgs e)
        {
           if(sender != null) {
                if(sender is ToolStripMenuItem) {
                    CheckItem myItem = ((ToolStripMenuItem)sender).Tag as CheckItem;
                    if(myItem != null) {
                        if(myItem.NavTo != null) {
                            if(myItem.NavTo is PluginAnlageVisualization.NavToVisuObject) {
                                Do_Click();
                                // The check window is minimized and the main form is restored, so
                                // the user sees the visualization.
                                this.WindowState = FormWindowState.Minimized;
                                if(m_mainForm.WindowState == FormWindowState.Minimized) m_mainForm.WindowState = FormWindowState.Maximized;
                                // Nun NavTo zu AnlageVisualization
                                IXRIRIO.E33_Utils.GrafPro.Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.TvMakeExtentView, null));     // Visu auf die Zweite Viewvanssung wechseln
                                // Two sync notifications are sent in order: the first switches the
                                // visualization view, and this one navigates to the target object.
                                IXRIRIO.E33_Utils.GrafPro.Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.TvNavigateToAnlageVisu, myItem.NavTo));

                                m_mainForm.Activate();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs the visualization plugin's CLEANUP job on the item's plant and data point.
        /// </summary>
        public void doCleanupProzessview(object sender, System.EventArgs e)
        {
            if(sender != null) {
                if(sender is ToolStripMenuItem) {
                    CheckItem myItem = ((ToolStripMenuItem)sender).Tag as CheckItem;
                    if(myItem != null) {
                        string ErrMsg;
                        // The plugin is loaded from the plugin path. If loading fails, av is null,
                        // the cleanup is skipped and ErrMsg is not shown.
                        PluginAnlageVisualization.IPluginAnlageVisualization av = PluginAnlageVisualization.Func.LoadAnlageVisualization(out ErrMsg, DriveUtil.PluginPfad());
                        if(av != null) {
                            bool JobDone;
                            av.DoJob("CLEANUP", myItem.RefAnlage, myItem.RefDpInfo, null, out JobDone);
                        }
                        // Called whether or not the plugin loaded; the tree is not rebuilt here.
                        Do_Click();
                    }
                }
            }
        }

        /// <summary>
        /// Navigations 
        /// </summary>
        public void doNavTo(object sender, System.EventArgs e)
        {
           if(sender != null) {
                if(sender is ToolStripMenuItem) {
                    CheckItem myItem = ((ToolStripMenuItem)sender).Tag as CheckItem;
                    if(myItem != null) {
                        // An ID of 0 means there is nothing to navigate to, so the click does
                        // nothing.
                        if(myItem.ID != 0) {
                            Do_Click();
                            this.WindowState = FormWindowState.Minimized;
                            if(m_mainForm.WindowState == FormWindowState.Minimized) m_mainForm.WindowState = FormWindowState.Maximized;
                            ((SaPluginInterface.IAppFormFunc)(object)IXRIRIO.E33_Utils.GrafPro.Globals.AppForm).NavigateTo(myItem.ID);
                            m_mainForm.Activate();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// BACnet-Datenpunkt bearbeiten
        /// </summary>
        public void doEditBACnet(object sender, System.EventArgs e)
        {
           if(sender != null) {
                if(sender is ToolStripMenuItem) {
                    CheckItem myItem = ((ToolStripMenuItem)sender).Tag as CheckItem;
                    if(myItem != null) {
                        if(myItem.ID != 0) {
                            // The buttons are switched before the dialog opens, even if the edit
                            // is later cancelled or fails.
                            Do_Click();
                            IXRIRIO.GrafPro.DataBase.Anlage refAnlage = Daten.CurrentProjekt;
                            if (refAnlage != null)
                            {
                                // Looks up the BACnet object by the item ID in the current
                                // project's configuration.
                                IXRIRIO.GrafPro.Datentypen.CSaGPItemBACnetObject dpBACnet = refAnlage.FbCfg.BACnet[myItem.ID];
                                if(dpBACnet != null) {
                                    try
                                    {
                                        // The dialog edits a working copy, so the project data
                                        // stays unchanged unless the user confirms.
                                        SaBACnetGrafProContainer tmp = new SaBACnetGrafProContainer((SaInterface.IItemBACnetObject)(dpBACnet.CreateWorkingCopy()));
                                        // The dialog comes from a plugin DLL loaded by interface
                                        // name at run time.
                                        SaPluginInterface.IFfrmTypBacnet iFDlg = SFU.GetInterfaceFromDLL("SaPluginInterface.IFfrmTypBacnet", DriveUtil.PluginPfad(), "GProFrmBacnetTypSil.dll") as SaPluginInterface.IFfrmTypBacnet;
                                        System.Windows.Forms.Form frm  = iFDlg.FrmModalDialogBacnetTyp(tmp);
                                        frm.StartPosition              = System.Windows.Forms.FormStartPosition.CenterScreen;
                                        System.Windows.Forms.DialogResult dlgRes = frm.ShowDialog();
                                        // Only Yes writes back: the working copy is copied into
                                        // the original and the project is stored.
                                        if(dlgRes == DialogResult.Yes) {
                                            IXRIRIO.GrafPro.Datentypen.CSaGPItemBACnetObject wc = tmp.WorkingCopy as IXRIRIO.GrafPro.Datentypen.CSaGPItemBACnetObject;
                                            dpBACnet.UpdateWithWorkingCopy(wc);
                                            Daten.CurrentProjekt.store("doEditBACnet");
                                        }
                                    }
                                    catch(Exception exc)
                                    {
                                        // Any exception from loading the plugin, the dialog or the
                                        // store is shown as an error box, and the form stays open.
                                        IXRIRIO.E33_Utils.MessageBoxSa.ShowError("FormConsistencyCheck.doEditBACnet(): " + exc.Message);
                                    }
                                } else MessageBoxSa.ShowError(LangUtils.Translate("DataConsistencyCheck.TextErrEditBAC", myItem.ID.ToString("X8")));
                            } else MessageBoxSa.ShowError(LangUtils.Translate("GrafPro.Meldung.KeineAnlage"));
                        }
                    }
                }
            }
		}

        /// <summary>
        /// Repair - So in etwa wie in alter GrafPro 
        /// </summary>
        public void doRepair(object sender, System.EventArgs e)
        {
           if(sender != null) {
                if(sender is ToolStripMenuItem) {
                    CheckItem myItem = ((ToolStripMenuItem)sender).Tag as CheckItem;
                    if(myItem != null)
                    {
                        // The repair itself is done by the main form; this form does not refresh
                        // the tree afterwards.
                        m_mainForm.RepairProject(myItem);
                    }
                }
            }
        }

        private void btn_ReCheck_Click(object sender, System.EventArgs e)
        {
            // Reruns the check on the current project.
            List<CheckGroup> list = m_mainForm.DoConsistencyCheck(IXRIRIO.GrafPro.Daten.CurrentProjekt);
            // A null result keeps the old list and tree unchanged.
            if(list != null) {
                m_list = list;
                this.SuspendLayout();
                AddConsistencyMessages();
                this.ResumeLayout(true);
            }
        }

        private void btn_print_Click(object sender, System.EventArgs e)
        {
            // Only shows a fixed warning box.
            MessageBoxSa.Show("Ereignis nicht implementiert" , LangUtils.Translate("GrafPro.FullTitle"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }


        private void btn_ok_Click(object sender, System.EventArgs e)
        {
            if(sender != null) {
                if(sender is System.Windows.Forms.Button) {
                    // The ignore text is only set in the system-start branch of Load. Once
                    // Do_Click has renamed the button, this test fails and the form closes at
                    // once.
                    if(this.btn_ok.Text == LangUtils.Translate("DataConsistencyCheck.BtnIgnore")) {
                        uint iTmpError = 0;
                        uint iTmpWarning = 0;
                        uint ErrorCount = 0;

                        // Only errors are counted; warnings alone never trigger the question.
                        // Example: groups with 0 and 3 errors give ErrorCount 3, so the user is
                        // asked.
                        foreach(CheckGroup g in m_list) {
                            g.CountErrorWarnings(out iTmpError, out iTmpWarning);
                            ErrorCount += iTmpError;
                        }
                        if(ErrorCount != 0)
                        {
                            if(MessageBoxSa.Show(LangUtils.Translate("DataConsistencyCheck.QuestionSystemstart"), 
                                LangUtils.Translate("GrafPro.FullTitle"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                                return;
                            // A Yes is recorded in the event log before the form closes.
                            SaEventLog.Do.WriteLog(null, System.Diagnostics.EventLogEntryType.Information, 
                                LangUtils.Translate("DataConsistencyCheck.LogSystemstart"));
                        }
                    }
                    // The result comes from the button's Tag, set in Load or Do_Click: OK, Abort
                    // or Retry.
                    this.DialogResult = (DialogResult)(((System.Windows.Forms.Button)(sender)).Tag);
                    this.Close();
                }
            }
        }

		#region Vom Designer generierter Code

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Owned components such as the tooltip are released only on an explicit Dispose, not
            // from a finaliser.
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            
            ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormConsistencyCheck));
            this.toolTipCheck = new System.Windows.Forms.ToolTip(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.lbl_txt = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.treeControl1 = new Crownwood.DotNetMagic.Controls.TreeControl();
            this.panel3 = new System.Windows.Forms.Panel();
            this.btn_ReCheck = new System.Windows.Forms.Button();
            this.btn_ok = new System.Windows.Forms.Button();
            this.btn_print = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lbl_txt);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(774, 36);
            this.panel1.TabIndex = 1;
            // 
            // lbl_txt
            // 
            this.lbl_txt.Location = new System.Drawing.Point(12, 9);
            this.lbl_txt.Name = "lbl_txt";
            this.lbl_txt.Size = new System.Drawing.Size(671, 23);
            this.lbl_txt.TabIndex = 0;
            this.lbl_txt.Text = "folgende Fehler / Warnungen wurden festgestellt";
            this.lbl_txt.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.treeControl1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 36);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(774, 313);
            this.panel2.TabIndex = 0;
            // 
            // treeControl1
            // 
            this.treeControl1.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.treeControl1.FocusNode = null;
            this.treeControl1.GroupTextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            this.treeControl1.HotBackColor = System.Drawing.Color.Empty;
            this.treeControl1.HotForeColor = System.Drawing.Color.Empty;
            this.treeControl1.InstantUpdate = true;
            this.treeControl1.LabelEdit = false;
            this.treeControl1.LineVisibility = Crownwood.DotNetMagic.Controls.LineBoxVisibility.Everywhere;
            this.treeControl1.Location = new System.Drawing.Point(10, 3);
            this.treeControl1.Name = "treeControl1";
            this.treeControl1.SelectedNode = null;
            this.treeControl1.SelectedNoFocusBackColor = System.Drawing.SystemColors.Control;
            this.treeControl1.SelectMode = Crownwood.DotNetMagic.Controls.SelectMode.Single;
            this.treeControl1.Size = new System.Drawing.Size(754, 304);
            this.treeControl1.TabIndex = 0;
            this.treeControl1.Text = "treeControl1";
            this.treeControl1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.treeControl_MouseUp);
            this.treeControl1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.treeControl_MouseMove);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.btn_print);
            this.panel3.Controls.Add(this.btn_ReCheck);
            this.panel3.Controls.Add(this.btn_ok);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel3.Location = new System.Drawing.Point(0, 349);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(774, 36);
            this.panel3.TabIndex = 4;
            // 
            // btn_ReCheck
            // 
            this.btn_ReCheck.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.btn_ReCheck.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btn_ReCheck.Location = new System.Drawing.Point(161, 6);
            this.btn_ReCheck.Name = "btn_ReCheck";
            this.btn_ReCheck.Size = new System.Drawing.Size(140, 23);
            this.btn_ReCheck.TabIndex = 1;
            this.btn_ReCheck.Text = "Prüfung wiederholen";
            this.btn_ReCheck.UseVisualStyleBackColor = true;
            this.btn_ReCheck.Visible = false;
            this.btn_ReCheck.Click += new System.EventHandler(this.btn_ReCheck_Click);
            // 
            // btn_ok
            // 
            this.btn_ok.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btn_ok.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btn_ok.Location = new System.Drawing.Point(652, 6);
            this.btn_ok.Name = "btn_ok";
            this.btn_ok.Size = new System.Drawing.Size(110, 23);
            this.btn_ok.TabIndex = 2;
            this.btn_ok.Text = "Beenden";
            this.btn_ok.UseVisualStyleBackColor = true;
            this.btn_ok.Click += new System.EventHandler(this.btn_ok_Click);
            // 
            // btn_print
            // 
            this.btn_print.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.btn_print.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btn_print.Location = new System.Drawing.Point(15, 6);
            this.btn_print.Name = "btn_print";
            this.btn_print.Size = new System.Drawing.Size(140, 23);
            this.btn_print.TabIndex = 0;
            this.btn_print.Text = "Liste drucken";
            this.btn_print.UseVisualStyleBackColor = true;
            this.btn_print.Visible = false;
            this.btn_print.Click += new System.EventHandler(this.btn_print_Click);
            // 
            // FormConsistencyCheck
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(774, 385);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormConsistencyCheck";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.FormConsistencyCheck_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormConsistencyCheck_FormClosed);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.ResumeLayout(false);
        }
		#endregion
    }
}
