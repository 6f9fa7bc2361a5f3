/*
 * A caller prepares the dialog in a fixed order: set oldHt, Hilfedatei and optionally Text, call
 * one of the Activate methods to show its option panel, then show the dialog. Load places the
 * visible panels, reads the exportable signals and parameters into m_listAlle and fills the grid
 * with one check box per data point. While the dialog is open, the check boxes are the only record
 * of the choice. OK copies them back into each ExportDpkt and builds the export and alarm lists.
 * After OK the caller reads those lists, the option getters and the BACnet properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.Datentypen;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.MSGrid;
using SaInterface;

namespace IXRIRIO.GrafPro.FormUtils
{
  /// <summary>
  /// The options dialog of the data-point exports (InTouch, WebCtrl): it lists the communicating
  /// signals and parameters of the plant in work (property Export set) with the stations that use
  /// them, and the user chooses which are exported (all, or those named in <see cref="oldHt"/>, to
  /// begin with; a pattern chooses or drops all names it matches). The InTouch export adds its
  /// options (<see cref="ActivateOptionsPrefixCSV"/>), the WebCtrl export the choice of the web
  /// terminal template (<see cref="ActivateSelectionSpiderTemplate"/>). After OK the lists are read.
  /// </summary>
  public class DlgExportDpkt : Form
  {
    /// <summary>
    /// A web terminal template: its type and, per entry of its info files (upper case), the
    /// default language given there and the folder that holds it.
    /// </summary>
    public class WebTermItem
    {
      private string m_strTyp;
      private string m_strSprache;

      /// <summary>
      /// The key is an info-file entry in upper case. The value pairs that entry's default language
      /// (Key) with the folder that holds it (Value).
      /// </summary>
      public Dictionary<string, KeyValuePair<string, string>> LangData = new Dictionary<string, KeyValuePair<string, string>>();

      /// <param name="strTyp">The template's type.</param>
      /// <param name="strSprache">The program's language: the folder of that language is used.</param>
      public WebTermItem(string strTyp, string strSprache)
      {
        m_strTyp = strTyp;
        // The language is stored in upper case so that it matches the upper-case keys of LangData.
        // A null language becomes empty.
        m_strSprache = (strSprache ?? "").ToUpper();
      }

      public string Typ { get { return m_strTyp; } }

      /// <summary>
      /// The folder to copy: the entry of the program's language, else the entry whose default
      /// language is it, else the first entry; "" when there is none.
      /// </summary>
      public string CurrLangPfad
      {
        get
        {
          KeyValuePair<string, string> kvp;
          // Three tries in turn: the entry keyed by the program's language, then an entry whose
          // default language matches it, then the first entry the dictionary enumerates.
          if (LangData.TryGetValue(m_strSprache, out kvp))
            return kvp.Value;
          foreach (KeyValuePair<string, string> k in LangData.Values)
            if (k.Key.ToUpper() == m_strSprache)
              return k.Value;
          foreach (KeyValuePair<string, string> k in LangData.Values)
            return k.Value;
          // This is reached only when LangData is empty.
          return "";
        }
      }

      public override string ToString()
      {
        return m_strTyp;
      }
    }

    /// <summary>
    /// The check-box column is always the first cell of each row. ZeigeAnzahl, Waehlen and
    /// btnOK_Click all rely on that.
    /// </summary>
    private const int COL_AUSWAHL = 0;

    /// <summary>Names exported before (name -> ExportDpkt): they are chosen when the dialog opens.</summary>
    public Hashtable oldHt = null;

    /// <summary>The help document of the export (a file of the program's documents folder, without ".pdf").</summary>
    public string Hilfedatei = "";

    private Anlage m_Anlage = null;
    /// <summary>
    /// Every exportable data point, in the order the grid shows them.
    /// </summary>
    private ExportDpktListe m_listAlle = new ExportDpktListe();
    private ExportDpktListe m_ExportListe = new ExportDpktListe();
    /// <summary>
    /// A subset of m_ExportListe: the chosen points whose AlarmFlag is not 0.
    /// </summary>
    private ExportDpktListe m_AlarmListe = new ExportDpktListe();

    private Panel pnlInTouch;
    private Label lblPrefix;
    private TextBox txtPrefix;
    private CheckBox chkDpPrefix;
    private CheckBox chkReduziert;
    private Label lblKnoten;
    private TextBox txtKnoten;
    private CheckBox chkGrafKon;
    private CheckBox chkAacfg;
    private CheckBox chkBACnetDAS;
    private Panel pnlWebTerm;
    private Label lblWebTerm;
    private ComboBox cbWebTerm;
    private Label lblMuster;
    private TextBox txtMuster;
    private Button btnWaehlen;
    private Button btnAbwaehlen;
    private CMSGrid cmsGrid;
    private Label lblAnzahl;
    private Button btnHilfe;
    private Button btnOK;
    private Button btnAbbrechen;

    public DlgExportDpkt()
    {
      InitializeComponent();
      m_Anlage = Daten.CurrentProjekt;
    }

    #region Optionen der Exporte

    /// <summary>The InTouch options: tag prefix, data-point prefix, reduced form, node name, GrafKon-compatible.</summary>
    public void ActivateOptionsPrefixCSV(char prefix, bool bDatenpunktPrefix, bool bReduziert, string strKnotenname, bool bKompatibelGrKon)
    {
      pnlInTouch.Visible = true;
      // A space stands for "no prefix" and is shown as an empty box. GetOptionsPrefixCSV maps an
      // empty box back to a space, so the value survives a round trip.
      txtPrefix.Text = prefix == ' ' ? "" : prefix.ToString();
      chkDpPrefix.Checked = bDatenpunktPrefix;
      chkReduziert.Checked = bReduziert;
      txtKnoten.Text = strKnotenname ?? "";
      chkGrafKon.Checked = bKompatibelGrKon;
      // Only BACnet projects may choose the BACnet DA server. BACnetDAServer also checks this
      // Enabled state.
      chkBACnetDAS.Enabled = Globals.BACnetProject;
    }

    public void GetOptionsPrefixCSV(ref char prefix, ref bool bDatenpunktPrefix, ref bool bReduziert, ref string strKnotenname, ref bool bKompatibelGrKon)
    {
      // The box takes at most one character, and only that first character becomes the prefix.
      prefix = txtPrefix.Text.Length > 0 ? txtPrefix.Text[0] : ' ';
      bDatenpunktPrefix = chkDpPrefix.Checked;
      bReduziert = chkReduziert.Checked;
      strKnotenname = txtKnoten.Text.Trim();
      bKompatibelGrKon = chkGrafKon.Checked;
    }

    /// <summary>Write the DA server configuration as well.</summary>
    public bool AacfgFlag { get { return chkAacfg.Checked; } }

    /// <summary>The DA server reads the values as BACnet objects (BACnet plants only).</summary>
    public bool BACnetDAServer { get { return chkBACnetDAS.Enabled && chkBACnetDAS.Checked; } }

    /// <summary>
    /// The web terminal templates to choose from (language -> template) with the one used last;
    /// bShowAll false (a station has its web terminal already) offers only the one used last
    /// when it is there.
    /// </summary>
    public void ActivateSelectionSpiderTemplate(Dictionary<string, WebTermItem> tabWebTerm, string strUsed, bool bShowAll)
    {
      pnlWebTerm.Visible = true;
      cbWebTerm.Items.Clear();
      WebTermItem used = null;
      // If several templates share the type last used, the last one enumerated wins.
      foreach (WebTermItem item in tabWebTerm.Values)
        if (item.Typ == strUsed)
          used = item;
      // Example: with bShowAll false and the last-used template found, the box holds only that
      // template, so it is selected and disabled. If that template is not found, all templates are
      // offered and the first is selected.
      if (!bShowAll && used != null)
        cbWebTerm.Items.Add(used);
      else
        foreach (WebTermItem item in tabWebTerm.Values)
          cbWebTerm.Items.Add(item);
      if (cbWebTerm.Items.Count > 0)
        cbWebTerm.SelectedItem = used ?? cbWebTerm.Items[0];
      // The box can only be changed when there is more than one template to choose from.
      cbWebTerm.Enabled = cbWebTerm.Items.Count > 1;
    }

    /// <summary>The chosen web terminal template; null when none is offered.</summary>
    public WebTermItem GetSelectionSpiderTemplate { get { return cbWebTerm.SelectedItem as WebTermItem; } }

    #endregion

    #region Ergebnis

    /// <summary>The chosen signals and parameters.</summary>
    public ExportDpktListe ExportListe { get { return m_ExportListe; } }

    /// <summary>The chosen signals and parameters that raise alarms (limit or alarm value enabled).</summary>
    public ExportDpktListe AlarmListe { get { return m_AlarmListe; } }

    /// <summary>The BACnet objects of the chosen signals and parameters.</summary>
    public ExportDpktBACListe ExportBACnetDpktListe
    {
      get
      {
        ExportDpktBACListe liste = new ExportDpktBACListe();
        if (m_Anlage == null)
          return liste;
        foreach (ExportDpkt dpkt in m_ExportListe)
        {
          // Data points without a BACnet object are skipped. So are points that are neither signal
          // nor parameter.
          CSaGPItemBACnetObject bac = m_Anlage.FbCfg.BACnet.GetBACnetObjFromGrafProID(dpkt.uID);
          if (bac == null)
            continue;
          if (dpkt.IsSignal)
            liste.Add(new ExportDpktBAC(bac, dpkt.Signal));
          else if (dpkt.IsParameter)
            liste.Add(new ExportDpktBAC(bac, dpkt.Parameter));
        }
        return liste;
      }
    }

    /// <summary>The BACnet device objects of the plant (one per station that has one).</summary>
    public List<IItemBACnetObject> ExportBACnetDeviceListe
    {
      get
      {
        List<IItemBACnetObject> liste = new List<IItemBACnetObject>();
        List<uint> stationen = new List<uint>();
        if (m_Anlage == null)
          return liste;
        // Only the first device object seen for each station is kept. Example: device objects in
        // stations 3, 3 and 5 give two entries.
        foreach (IItemBACnetObject obj in m_Anlage.FbCfg.BACnet.GetListAllBACnetObjects())
          if (obj.Typ == InterfaceType.Device && !stationen.Contains(obj.LastUsingInStation))
          {
            stationen.Add(obj.LastUsingInStation);
            liste.Add(obj);
          }
        return liste;
      }
    }

    #endregion

    private void DlgExportDpkt_Load(object sender, EventArgs e)
    {
      // InitializeComponent sets Text to empty, so a caption the caller set before showing the
      // dialog is kept. Otherwise the general export caption is used.
      if (Text.Length == 0)
        Text = LangUtils.Translate("DlgExport");
      lblPrefix.Text = LangUtils.Translate("DlgExportDpkt.Prefix");
      chkDpPrefix.Text = LangUtils.Translate("DlgExportDpkt.DpPrefix");
      chkReduziert.Text = LangUtils.Translate("DlgExportDpkt.Reduziert");
      lblKnoten.Text = LangUtils.Translate("DlgExportDpkt.Knotenname");
      chkGrafKon.Text = LangUtils.Translate("DlgExportDpkt.GrafKon");
      chkAacfg.Text = LangUtils.Translate("DlgExportDpkt.Aacfg");
      chkBACnetDAS.Text = LangUtils.Translate("DlgExportDpkt.BACnetDAS");
      lblWebTerm.Text = LangUtils.Translate("DlgExportDpkt.WebTerm");
      lblMuster.Text = LangUtils.Translate("DlgExportDpkt.Muster");
      btnWaehlen.Text = LangUtils.Translate("DlgExportDpkt.BtnWaehlen");
      btnAbwaehlen.Text = LangUtils.Translate("DlgExportDpkt.BtnAbwaehlen");
      btnHilfe.Text = LangUtils.Translate("DlgExportDpkt.BtnHilfe");
      btnOK.Text = LangUtils.Translate("m_ctrlOKButton");
      btnAbbrechen.Text = LangUtils.Translate("m_ctrlCancelButton");
      // The help button is shown only when the help PDF exists.
      btnHilfe.Visible = File.Exists(HilfePfad());
      // This must run after the caller's Activate calls, because it places only the panels that
      // those calls made visible.
      LayoutPanels();
      // This reads oldHt, so the caller must set it before the dialog loads.
      LadeDatenpunkte();
      FillGrid();
    }

    private string HilfePfad()
    {
      return Hilfedatei.Length > 0 ? Path.Combine(DriveUtil.DokumentenPfad(), Hilfedatei + ".pdf") : "";
    }

    /// <summary>The option panels that are shown stand above the list.</summary>
    private void LayoutPanels()
    {
      // Example: with both panels visible, y goes from 8 to 90 and then to 120. The pattern row
      // sits at 120, with the label 3 lower. The grid starts at 150 and is 556 - 150 - 44 = 362
      // high. With no panel visible, the grid starts at 38 and is 474 high.
      int y = 8;
      foreach (Panel p in new Panel[] { pnlInTouch, pnlWebTerm })
        if (p.Visible)
        {
          p.Top = y;
          y += p.Height + 4;
        }
      foreach (Control c in new Control[] { lblMuster, txtMuster, btnWaehlen, btnAbwaehlen })
        c.Top = y + (c is Label ? 3 : 0);
      cmsGrid.Top = y + 30;
      cmsGrid.Height = ClientSize.Height - cmsGrid.Top - 44;
    }

    /// <summary>The communicating signals and parameters, each with the stations that use it.</summary>
    private void LadeDatenpunkte()
    {
      m_listAlle.Clear();
      if (m_Anlage == null)
        return;
      DpInfo dpInfo = m_Anlage.FbCfg.CreateDpInfo() as DpInfo;
      List<ExportDpkt> liste = new List<ExportDpkt>();
      foreach (CSaGPItemDatenpunkt sig in m_Anlage.FbCfg.SIG.GetListAllSig())
        liste.Add(new ExportDpkt(sig));
      foreach (CSaGPItemParameter par in m_Anlage.FbCfg.PARA.GetListAllPara())
        liste.Add(new ExportDpkt(par));
      // An empty oldHt counts as none given, so everything starts chosen.
      bool bAlte = oldHt != null && oldHt.Count > 0;
      foreach (ExportDpkt dpkt in liste)
      {
        // Only data points that have properties and a non-zero export flag are listed.
        if (dpkt.Properties == null || dpkt.ExportFlag == 0)
          continue;
        // Without a DpInfo each data point gets an empty station list, and its stations column
        // stays blank.
        dpkt.SetStationen(dpInfo != null ? dpInfo.UsedAtStationList(dpkt.uID) : new List<uint>());
        // Example: if oldHt holds only "A", then only A starts checked. If oldHt is null or empty,
        // every point starts checked.
        dpkt.Auswahl = !bAlte || oldHt.ContainsKey(dpkt.Name);
        m_listAlle.Add(dpkt);
      }
      // The list is sorted before FillGrid runs, so the grid rows follow that order.
      m_listAlle.SortStation();
    }

    private void FillGrid()
    {
      MsGridUtils.SetDefault(cmsGrid);
      MsGridUtils.Clear(cmsGrid);
      MsGridUtils.AddHeader(cmsGrid, LangUtils.Translate("DlgExportDpkt.Export"), 55);
      MsGridUtils.AddHeader(cmsGrid, LangUtils.Translate("DlgExportDpkt.Name"), 150);
      MsGridUtils.AddHeader(cmsGrid, LangUtils.Translate("DlgExportDpkt.Art"), 70);
      MsGridUtils.AddHeader(cmsGrid, LangUtils.Translate("DlgExportDpkt.Stationen"), 70);
      MsGridUtils.AddHeader(cmsGrid, LangUtils.Translate("DlgExportDpkt.Kommentar"), 200);
      foreach (ExportDpkt dpkt in m_listAlle)
      {
        CGridRow row = new CGridRow("");
        row.tag = dpkt;
        CGridCheckBoxCell cb = new CGridCheckBoxCell();
        cb.Value = dpkt.Auswahl;
        // A direct click on the check box toggles it at once. The cell is made writable because it
        // is the only editable column.
        cb.directClick = true;
        MsGridUtils.MakeCellReadOnly(cb, false);
        row.cells.Add(cb);
        List<string> stationen = new List<string>();
        // The stations come from the keys of Stationen, joined by commas, for example "1,4".
        if (dpkt.Stationen != null)
          foreach (uint ui in dpkt.Stationen.Keys)
            stationen.Add(ui.ToString());
        foreach (string str in new string[] { dpkt.Name,
          LangUtils.Translate(dpkt.IsSignal ? "DlgExportDpkt.Signal" : "DlgExportDpkt.Parameter"),
          string.Join(",", stationen), dpkt.Kommentar })
        {
          CGridTextCell cell = new CGridTextCell();
          cell.Value = str;
          row.cells.Add(cell);
        }
        cmsGrid.rows.Add(row);
      }
      cmsGrid.addDummyColumn(cmsGrid.BackColor);
      cmsGrid.extendLastColumn();
      cmsGrid.Invalidate();
      // The count shows checked rows out of all rows and is recomputed from the grid, not from
      // Auswahl.
      ZeigeAnzahl();
    }

    private void ZeigeAnzahl()
    {
      int n = 0;
      foreach (CGridRow row in cmsGrid.rows)
        if (((CGridCheckBoxCell)row.cells[COL_AUSWAHL]).Value)
          n++;
      lblAnzahl.Text = LangUtils.Translate("DlgExportDpkt.Anzahl", n, cmsGrid.rows.Count);
    }

    private void cmsGrid_cellValueChanged(object sender, System.ComponentModel.CancelEventArgs e)
    {
      ZeigeAnzahl();
    }

    /// <summary>Chooses (or drops) every data point whose name the pattern (a regular expression) matches.</summary>
    private void Waehlen(bool bAuswahl)
    {
      string strMuster = txtMuster.Text.Trim();
      if (strMuster.Length == 0)
        return;
      try
      {
        // The regex is built only to check the pattern. An invalid pattern shows the error and
        // changes nothing.
        new Regex(strMuster);
      }
      catch (ArgumentException ex)
      {
        MessageBoxSa.ShowException(ex.Message, LangUtils.Translate("MsgExport6615_Eingabefehler"));
        return;
      }
      foreach (CGridRow row in cmsGrid.rows)
      {
        ExportDpkt dpkt = (ExportDpkt)row.tag;
        // Matching ignores case. Rows the pattern does not match keep their check state, so
        // several patterns can be combined.
        dpkt.RegexOptions = RegexOptions.IgnoreCase;
        if (dpkt.MatchPattern(strMuster))
          ((CGridCheckBoxCell)row.cells[COL_AUSWAHL]).Value = bAuswahl;
      }
      cmsGrid.Invalidate();
      ZeigeAnzahl();
    }

    private void btnWaehlen_Click(object sender, EventArgs e)
    {
      Waehlen(true);
    }

    private void btnAbwaehlen_Click(object sender, EventArgs e)
    {
      Waehlen(false);
    }

    private void btnHilfe_Click(object sender, EventArgs e)
    {
      try
      {
        System.Diagnostics.Process.Start(HilfePfad());
      }
      catch (Exception ex)
      {
        MessageBoxSa.ShowException(ex.Message);
      }
    }

    private void btnOK_Click(object sender, EventArgs e)
    {
      // Pending edits are committed first, so a check box still being edited counts toward the
      // result.
      cmsGrid.endEdit(true);
      // Both lists are emptied before they are rebuilt, so each OK reflects only the grid's
      // current state.
      m_ExportListe.Clear();
      m_AlarmListe.Clear();
      foreach (CGridRow row in cmsGrid.rows)
      {
        ExportDpkt dpkt = (ExportDpkt)row.tag;
        // The grid's choice is written back into the data point, so the same objects carry it
        // after the dialog closes.
        dpkt.Auswahl = ((CGridCheckBoxCell)row.cells[COL_AUSWAHL]).Value;
        if (!dpkt.Auswahl)
          continue;
        m_ExportListe.Add(dpkt);
        if (dpkt.AlarmFlag != 0)
          m_AlarmListe.Add(dpkt);
      }
      DialogResult = DialogResult.OK;
      Close();
    }

    private void btnAbbrechen_Click(object sender, EventArgs e)
    {
      DialogResult = DialogResult.Cancel;
      Close();
    }

    /// <summary>
    /// There is no AcceptButton, so Enter doesn't close the dialog. Both panels start hidden until
    /// an Activate method shows them, and Text is set empty so that Load can tell whether the
    /// caller gave a caption.
    /// </summary>
    private void InitializeComponent()
    {
      pnlInTouch = new Panel();
      lblPrefix = new Label();
      txtPrefix = new TextBox();
      chkDpPrefix = new CheckBox();
      chkReduziert = new CheckBox();
      lblKnoten = new Label();
      txtKnoten = new TextBox();
      chkGrafKon = new CheckBox();
      chkAacfg = new CheckBox();
      chkBACnetDAS = new CheckBox();
      pnlWebTerm = new Panel();
      lblWebTerm = new Label();
      cbWebTerm = new ComboBox();
      lblMuster = new Label();
      txtMuster = new TextBox();
      btnWaehlen = new Button();
      btnAbwaehlen = new Button();
      cmsGrid = new CMSGrid();
      lblAnzahl = new Label();
      btnHilfe = new Button();
      btnOK = new Button();
      btnAbbrechen = new Button();
      SuspendLayout();

      pnlInTouch.Location = new Point(12, 8);
      pnlInTouch.Size = new Size(600, 78);
      pnlInTouch.Name = "pnlInTouch";
      pnlInTouch.Visible = false;
      lblPrefix.Location = new Point(0, 5);
      lblPrefix.Size = new Size(110, 20);
      lblPrefix.Name = "lblPrefix";
      txtPrefix.Location = new Point(115, 2);
      txtPrefix.Size = new Size(30, 20);
      txtPrefix.MaxLength = 1;
      txtPrefix.Name = "txtPrefix";
      chkDpPrefix.Location = new Point(160, 2);
      chkDpPrefix.Size = new Size(200, 22);
      chkDpPrefix.Name = "chkDpPrefix";
      chkReduziert.Location = new Point(370, 2);
      chkReduziert.Size = new Size(220, 22);
      chkReduziert.Name = "chkReduziert";
      lblKnoten.Location = new Point(0, 31);
      lblKnoten.Size = new Size(110, 20);
      lblKnoten.Name = "lblKnoten";
      txtKnoten.Location = new Point(115, 28);
      txtKnoten.Size = new Size(140, 20);
      txtKnoten.Name = "txtKnoten";
      chkGrafKon.Location = new Point(370, 28);
      chkGrafKon.Size = new Size(220, 22);
      chkGrafKon.Name = "chkGrafKon";
      chkAacfg.Location = new Point(0, 54);
      chkAacfg.Size = new Size(300, 22);
      chkAacfg.Name = "chkAacfg";
      chkBACnetDAS.Location = new Point(370, 54);
      chkBACnetDAS.Size = new Size(220, 22);
      chkBACnetDAS.Name = "chkBACnetDAS";
      pnlInTouch.Controls.AddRange(new Control[] { lblPrefix, txtPrefix, chkDpPrefix, chkReduziert, lblKnoten, txtKnoten, chkGrafKon, chkAacfg, chkBACnetDAS });

      pnlWebTerm.Location = new Point(12, 90);
      pnlWebTerm.Size = new Size(600, 26);
      pnlWebTerm.Name = "pnlWebTerm";
      pnlWebTerm.Visible = false;
      lblWebTerm.Location = new Point(0, 5);
      lblWebTerm.Size = new Size(110, 20);
      lblWebTerm.Name = "lblWebTerm";
      cbWebTerm.DropDownStyle = ComboBoxStyle.DropDownList;
      cbWebTerm.Location = new Point(115, 2);
      cbWebTerm.Size = new Size(250, 21);
      cbWebTerm.Name = "cbWebTerm";
      pnlWebTerm.Controls.AddRange(new Control[] { lblWebTerm, cbWebTerm });

      lblMuster.Location = new Point(12, 11);
      lblMuster.Size = new Size(110, 20);
      lblMuster.Name = "lblMuster";
      txtMuster.Location = new Point(127, 8);
      txtMuster.Size = new Size(200, 20);
      txtMuster.Name = "txtMuster";
      btnWaehlen.Location = new Point(335, 7);
      btnWaehlen.Size = new Size(135, 24);
      btnWaehlen.Name = "btnWaehlen";
      btnWaehlen.Click += new EventHandler(btnWaehlen_Click);
      btnAbwaehlen.Location = new Point(477, 7);
      btnAbwaehlen.Size = new Size(135, 24);
      btnAbwaehlen.Name = "btnAbwaehlen";
      btnAbwaehlen.Click += new EventHandler(btnAbwaehlen_Click);

      cmsGrid.Location = new Point(12, 40);
      cmsGrid.Size = new Size(600, 330);
      cmsGrid.Name = "cmsGrid";
      cmsGrid.multiselect = false;
      cmsGrid.TabStop = false;
      cmsGrid.cellValueChanged += new System.ComponentModel.CancelEventHandler(cmsGrid_cellValueChanged);

      lblAnzahl.Location = new Point(12, 526);
      lblAnzahl.Size = new Size(230, 20);
      lblAnzahl.Name = "lblAnzahl";
      lblAnzahl.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;
      btnHilfe.Location = new Point(317, 522);
      btnHilfe.Size = new Size(85, 24);
      btnHilfe.Name = "btnHilfe";
      btnHilfe.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
      btnHilfe.Click += new EventHandler(btnHilfe_Click);
      btnOK.Location = new Point(432, 522);
      btnOK.Size = new Size(85, 24);
      btnOK.Name = "btnOK";
      btnOK.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
      btnOK.Click += new EventHandler(btnOK_Click);
      btnAbbrechen.Location = new Point(527, 522);
      btnAbbrechen.Size = new Size(85, 24);
      btnAbbrechen.Name = "btnAbbrechen";
      btnAbbrechen.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
      btnAbbrechen.Click += new EventHandler(btnAbbrechen_Click);

      CancelButton = btnAbbrechen;
      ClientSize = new Size(624, 556);
      Controls.AddRange(new Control[] { pnlInTouch, pnlWebTerm, lblMuster, txtMuster, btnWaehlen, btnAbwaehlen, cmsGrid,
                                        lblAnzahl, btnHilfe, btnOK, btnAbbrechen });
      FormBorderStyle = FormBorderStyle.FixedDialog;
      MaximizeBox = false;
      MinimizeBox = false;
      Name = "DlgExportDpkt";
      ShowIcon = false;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.CenterParent;
      Text = "";
      Load += new EventHandler(DlgExportDpkt_Load);
      ResumeLayout(false);
      PerformLayout();
    }
  }
}
