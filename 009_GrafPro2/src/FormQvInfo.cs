/*
 * Fills a tree with two analyses of the current project when the form loads: which data points
 * reach each station from other stations, and which parameters are used on more than one station.
 * Both analyses share one AnalyseInfo object. The project configuration calls fill its TabQvDp
 * table, and the load handler then reads it. The first pass regroups the entries by station before
 * it builds nodes, while the second builds nodes directly from the table. The OK button closes the
 * form with DialogResult.OK.
 */
using System;
using System.Windows.Forms;
using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.Datentypen;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.E33_Utils.GrafPro;

namespace GrafPro2 {
    /// <summary>
    /// Zusammenfassung für FormQvInfo.
    /// </summary>
    public class FormQvInfo : System.Windows.Forms.Form {
        /// <summary>
        /// Tree that receives both root nodes; it is filled only in FormQvInfo_Load.
        /// </summary>
        private Crownwood.DotNetMagic.Controls.TreeControl tcQV;
        private Button m_ctrlOKButton;
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public FormQvInfo() {
            //
            // Erforderlich für die Unterstützung des Windows Form-Designers
            //
            InitializeComponent();
            // Runs after InitializeComponent so the controls it works on already exist; the next
            // line then replaces the designer caption "FormQvInfo" with the translated one.
            LangUtils.Manager.initForm(this);
            this.Text = LangUtils.Translate("FormQvInfo.CaptionText");
        }

        /// <summary>
        /// Both analyses run between SuspendLayout and ResumeLayout, so the tree is not laid out
        /// again for every node added.
        /// </summary>
        private void FormQvInfo_Load(object sender, System.EventArgs e) {
            Anlage aktProjekt = Daten.CurrentProjekt;
            SaPluginInterface.AnalyseInfo analyseInfo = new SaPluginInterface.AnalyseInfo();

            // TabPlanToStation ermitteln
            analyseInfo.TabPlanToStation = null;
            // Maps each CPU ID to its station; when two CPUs share an ID the first one in CpuListe
            // wins, because Hashtable.Add would throw on a duplicate key.
            System.Collections.Hashtable tab = new System.Collections.Hashtable();
            CpuInfoList list = new CpuInfoList();
            foreach(CpuInfo info in list.CpuListe) {
                if(!tab.ContainsKey((uint)info.ID)) tab.Add((uint)info.ID, info.Station);
            }
            // The ID-to-station table is handed to CreateTabPlanIDtoStationNr, and its result is
            // stored in analyseInfo before either analysis call reads it.
            analyseInfo.TabPlanToStation = aktProjekt.FbCfg.PM.CreateTabPlanIDtoStationNr(tab);
            analyseInfo.TabQvDp = new System.Collections.Hashtable();
            tcQV.SuspendLayout();
            analyseInfo.TabQvDp.Clear();
            // The QV root node and its branches are built only when CreateQvInfo returns true; the
            // root is added even if no entry survives the filters below.
            if(aktProjekt.FbCfg.SIG.CreateQvInfo(analyseInfo, true)) {
                // Zunächst den Sammeldatensatz in das Format umschaufeln,
                // welches insbesondere für die Anzeige besser geeignet ist
                System.Collections.Hashtable tabQueleItems = new System.Collections.Hashtable();
                System.Collections.IDictionaryEnumerator itEnum;    // Iterator für Hashtable
                System.Collections.IDictionaryEnumerator itEnumQv;  // Iterator für Hashtable

                // Information auslesen
                itEnum = analyseInfo.TabQvDp.GetEnumerator();
                // Inverts the table: each TabQvDp key is a data point ID whose item names its
                // source station (Quelle) and the stations in TabZiele. The result is
                // tabQueleItems[station from TabZiele][Quelle] = list of data point IDs. Example:
                // point 0x10 with Quelle 3 and TabZiele {3, 5, 7} is added under [5][3] and
                // [7][3]; station 3 itself is left out.
                while(itEnum.MoveNext()) {
                    SaPluginInterface.AnalyseInfo.AnalyseItem analyseItem = itEnum.Value as SaPluginInterface.AnalyseInfo.AnalyseItem;
                    if(analyseItem != null && analyseItem.TabZiele.Count >= 1) {
                        uint qv = analyseItem.Quelle;
                        // An item whose only target is its own source station would add nothing,
                        // so it is skipped before its targets are enumerated.
                        if(analyseItem.TabZiele.ContainsKey(qv) && analyseItem.TabZiele.Count == 1) continue;    // "Verbindung" auf der Quellstation ignorieren
                        itEnumQv = analyseItem.TabZiele.GetEnumerator();
                        while(itEnumQv.MoveNext()) {
                            UInt32 qz = (UInt32)itEnumQv.Key;
                            if(qv == qz) continue;  // Verbindungen der Datenpunkte auf der gleichen Station nicht aufnehmen!
                            // Outer and inner containers are created on first use, so later data
                            // points with the same station pair append to the same list.
                            if(!tabQueleItems.ContainsKey(qz)) tabQueleItems.Add(qz, new System.Collections.Hashtable());
                            System.Collections.Hashtable tabZiel = (System.Collections.Hashtable)tabQueleItems[qz];
                            if(!tabZiel.ContainsKey(qv)) tabZiel.Add(qv, new System.Collections.Generic.List<uint>());
                            System.Collections.Generic.List<uint> tabDpQz = (System.Collections.Generic.List<uint>)tabZiel[qv];
                            tabDpQz.Add((uint)itEnum.Key);
                        }
                    }
                }

                // Anzeige aufbauen
                Crownwood.DotNetMagic.Controls.Node nodeFbQV = new Crownwood.DotNetMagic.Controls.Node(LangUtils.Translate("FormQvInfo.QvRootInfo"));
                nodeFbQV.Expanded = true;
                tcQV.Nodes.Add(nodeFbQV);

                // Hashtable enumeration order is unspecified, so station nodes and their children
                // appear in no sorted order.
                itEnum = tabQueleItems.GetEnumerator();
                while(itEnum.MoveNext()) {
                    UInt32 station = (UInt32)itEnum.Key;
                    Crownwood.DotNetMagic.Controls.Node nodeQueleStation = new Crownwood.DotNetMagic.Controls.Node();
                    System.Collections.Hashtable tabZiele = (System.Collections.Hashtable)itEnum.Value;
                    // Totals data points over all inner entries of this station. Example: inner
                    // entries 3 (two points) and 4 (one point) make the text report 2 stations and
                    // 3 points.
                    int stationAnzahl = 0;
                    itEnumQv = tabZiele.GetEnumerator();
                    while(itEnumQv.MoveNext()) {
                        UInt32 zielStation = (UInt32)itEnumQv.Key;
                        Crownwood.DotNetMagic.Controls.Node nodeZielStation = new Crownwood.DotNetMagic.Controls.Node();
                        System.Collections.Generic.List<uint> tabDpQuelle = (System.Collections.Generic.List<uint>)itEnumQv.Value;
                        // The node text gets the inner key (the Quelle station) and the number of
                        // data points listed under it.
                        nodeZielStation.Text = LangUtils.Translate("FormQvInfo.QvQuellStationInfo", zielStation.ToString(), tabDpQuelle.Count.ToString());
                        foreach(uint dpId in tabDpQuelle) {
                            CSaGPItemDatenpunkt info = aktProjekt.FbCfg.SIG.GetDP((int)dpId);
                            // The ID is shown as eight hex digits after "0x", for example 255
                            // becomes [0x000000FF].
                            Crownwood.DotNetMagic.Controls.Node nodeDp = new Crownwood.DotNetMagic.Controls.Node(info.Name + " [0x" + dpId.ToString("X8") + "]");
                            nodeZielStation.Nodes.Add(nodeDp);
                        }
                        stationAnzahl += tabDpQuelle.Count;

                        nodeZielStation.Expanded = false;
                        nodeQueleStation.Nodes.Add(nodeZielStation);
                    }
                    // The outer node's text is set only after the inner loop, because
                    // stationAnzahl is complete only then.
                    nodeQueleStation.Text = LangUtils.Translate("FormQvInfo.QvZielStationInfo", station.ToString(), tabZiele.Count.ToString(), stationAnzahl.ToString());
                    nodeQueleStation.Expanded = false;
                    nodeFbQV.Nodes.Add(nodeQueleStation);
                }   // while
            }

            // Parameter der Funktion PARA überprüfen (ob diese auf mehreren Stationen verwendet werden)
            analyseInfo.TabQvDp.Clear();
            // As with the QV pass, the PARA root appears only when the call returns true, even if
            // no parameter passes the checks below.
            if(aktProjekt.FbCfg.PARA.CreateMultiUseInfo(analyseInfo, true)) {
                Crownwood.DotNetMagic.Controls.Node nodeFbPARA = new Crownwood.DotNetMagic.Controls.Node(LangUtils.Translate("FormQvInfo.ParaRootInfo"));
                nodeFbPARA.Expanded = true;
                tcQV.Nodes.Add(nodeFbPARA);

                System.Collections.IDictionaryEnumerator itEnum = analyseInfo.TabQvDp.GetEnumerator();
                while(itEnum.MoveNext()) {
                    SaPluginInterface.AnalyseInfo.AnalyseItem analyseItem = itEnum.Value as SaPluginInterface.AnalyseInfo.AnalyseItem;
                    // Only parameters seen on more than one station are listed; a parameter whose
                    // lookup returns null is dropped without a node.
                    if(analyseItem != null && analyseItem.TabZiele.Count > 1) {
                        Crownwood.DotNetMagic.Controls.Node nodePara = new Crownwood.DotNetMagic.Controls.Node();
                        uint paraId = (uint)itEnum.Key;
                        CSaGPItemParameter info = aktProjekt.FbCfg.PARA.GetParameter(paraId);
                        if(info != null) {
                            nodePara.Text = LangUtils.Translate("FormQvInfo.MultiUseParaInfo", info.Name, info.Id.ToString("X8"), analyseItem.TabZiele.Count.ToString());
                            System.Collections.IDictionaryEnumerator itEnumQv = analyseItem.TabZiele.GetEnumerator();
                            while(itEnumQv.MoveNext()) {
                                UInt32 station = (UInt32)itEnumQv.Key;
                                Crownwood.DotNetMagic.Controls.Node nodeStation = new Crownwood.DotNetMagic.Controls.Node();
                                // One child node per station that uses the parameter.
                                nodeStation.Text = LangUtils.Translate("FormQvInfo.MultiUseParaStation", station.ToString());
                                nodePara.Nodes.Add(nodeStation);
                            }   // while
                            nodeFbPARA.Nodes.Add(nodePara);
                        }   // if
                    }   // if
                }   // while
            }   // if
            // Pairs with the SuspendLayout before the QV pass, so the tree lays out once with all
            // nodes.
            tcQV.ResumeLayout();
        }   // FormQvInfo_Load

        private void btnOK_Click(object sender, System.EventArgs e) {

            // The result is set before Close so a caller of ShowDialog reads OK.
            DialogResult = DialogResult.OK;
            Close();
        }   // btnOK_Click

        /// <summary>
        /// Die verwendeten Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose(bool disposing) {
            // Disposes the designer container only on explicit disposal, then lets the base form
            // release its own resources.
            if(disposing) {
                if(components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code
        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormQvInfo));
            this.tcQV = new Crownwood.DotNetMagic.Controls.TreeControl();
            this.m_ctrlOKButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // tcQV
            // 
            this.tcQV.FocusNode = null;
            this.tcQV.HotBackColor = System.Drawing.Color.Empty;
            this.tcQV.HotForeColor = System.Drawing.Color.Empty;
            this.tcQV.Location = new System.Drawing.Point(12, 12);
            this.tcQV.Name = "tcQV";
            this.tcQV.SelectedNode = null;
            this.tcQV.SelectedNoFocusBackColor = System.Drawing.SystemColors.Control;
            this.tcQV.Size = new System.Drawing.Size(523, 620);
            this.tcQV.TabIndex = 0;
            this.tcQV.Text = "treeControl1";
            // 
            // m_ctrlOKButton
            // 
            this.m_ctrlOKButton.Location = new System.Drawing.Point(229, 643);
            this.m_ctrlOKButton.Name = "m_ctrlOKButton";
            this.m_ctrlOKButton.Size = new System.Drawing.Size(90, 23);
            this.m_ctrlOKButton.TabIndex = 3;
            this.m_ctrlOKButton.UseVisualStyleBackColor = true;
            this.m_ctrlOKButton.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // FormQvInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(548, 678);
            this.Controls.Add(this.m_ctrlOKButton);
            this.Controls.Add(this.tcQV);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormQvInfo";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FormQvInfo";
            this.Load += new System.EventHandler(this.FormQvInfo_Load);
            this.ResumeLayout(false);
        }
        #endregion
    }   // class FormQvInfo
}   // Namespace
