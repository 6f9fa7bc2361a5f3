/*
 * Edits the plant's units on a private copy, so that Cancel can drop every change by not writing
 * anything back. The constructor copies the global unit list into m_liste. Add and remove change
 * only that copy, and FillGrid redraws it after each change. OK empties the global list object,
 * fills it from the copy and saves the plant. A unit counts as part of the library when the XML
 * unit list holds its text; such units can't be removed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.MSGrid;

namespace IXRIRIO.GrafPro.FormUtils
{
  /// <summary>
  /// Extras: the units (dimensions) of the plant in work. The units of the library
  /// (data/XML/Vorgaben.xml) stay; the plant's own units can be added (with the next free BACnet
  /// number from <see cref="SaDimensionListe.FIRST_USER_BACNET_ID"/>) and removed. OK writes the
  /// units into the plant (table TabDimensionVorlage) as one undo step.
  /// </summary>
  public class DlgDimVerwaltung : Form
  {
    /// <summary>
    /// The working copy. Globals.DimensionList is written only in btnOK_Click.
    /// </summary>
    private SaDimensionListe m_liste = null;
    /// <summary>
    /// The plant that was open when the dialog was built. When it is null, Load disables all
    /// editing and OK.
    /// </summary>
    private Anlage m_Anlage = null;

    private CMSGrid cmsGrid;
    private Label lblEinheit;
    private TextBox txtEinheit;
    private Label lblBeschreibung;
    private TextBox txtBeschreibung;
    private Button btnHinzufuegen;
    private Button btnLoeschen;
    private Button btnOK;
    private Button btnAbbrechen;

    public DlgDimVerwaltung()
    {
      InitializeComponent();
      m_Anlage = Daten.CurrentProjekt;
      // Working on a copy is what makes Cancel free: nothing before OK touches the global list.
      m_liste = new SaDimensionListe(Globals.DimensionList as SaDimensionListe);
    }

    /// <summary>A unit of the library (it can't be removed).</summary>
    private static bool IstBibliothekseinheit(SaDimension dim)
    {
      SaDimensionListe bib = Globals.XML_DimensionList as SaDimensionListe;
      // A unit counts as part of the library by its text alone. When no library list exists this
      // returns false, so every unit is shown as the plant's own and may be removed.
      return bib != null && bib.FindText(dim.Text) != null;
    }

    private void DlgDimVerwaltung_Load(object sender, EventArgs e)
    {
      Text = LangUtils.Translate("DlgDimVerwaltung.Caption");
      lblEinheit.Text = LangUtils.Translate("DlgDimVerwaltung.Einheit");
      lblBeschreibung.Text = LangUtils.Translate("DlgDimVerwaltung.Beschreibung");
      btnHinzufuegen.Text = LangUtils.Translate("DlgVerwaltung.BtnHinzufuegen");
      btnLoeschen.Text = LangUtils.Translate("DlgVerwaltung.BtnLoeschen");
      btnOK.Text = LangUtils.Translate("m_ctrlOKButton");
      btnAbbrechen.Text = LangUtils.Translate("m_ctrlCancelButton");
      // Without a plant there is nothing the units could be kept in.
      bool bAnlage = m_Anlage != null && Globals.DimensionList is SaDimensionListe;
      // OK is disabled unless both the plant and a unit list of the expected type exist, which
      // btnOK_Click relies on for its cast and its use of m_Anlage.
      txtEinheit.Enabled = txtBeschreibung.Enabled = btnHinzufuegen.Enabled = btnLoeschen.Enabled = btnOK.Enabled = bAnlage;
      FillGrid();
    }

    /// <summary>One row per unit: its text, BACnet number, description and whether the plant added it.</summary>
    private void FillGrid()
    {
      // The grid is rebuilt from scratch, headers included, on every change to the copy.
      MsGridUtils.SetDefault(cmsGrid);
      MsGridUtils.Clear(cmsGrid);
      MsGridUtils.AddHeader(cmsGrid, LangUtils.Translate("DlgDimVerwaltung.Einheit"), 110);
      MsGridUtils.AddHeader(cmsGrid, LangUtils.Translate("DlgDimVerwaltung.BACnetID"), 80);
      MsGridUtils.AddHeader(cmsGrid, LangUtils.Translate("DlgDimVerwaltung.Beschreibung"), 160);
      MsGridUtils.AddHeader(cmsGrid, LangUtils.Translate("DlgVerwaltung.Herkunft"), 90);
      foreach (SaDimension dim in m_liste)
      {
        CGridRow row = new CGridRow("");
        // The row keeps the unit itself, so btnLoeschen_Click can get it back from the selected
        // row.
        row.tag = dim;
        foreach (string str in new string[] { dim.DisplayText, dim.BACnetID.ToString(), dim.Specification,
          LangUtils.Translate(IstBibliothekseinheit(dim) ? "DlgVerwaltung.Bibliothek" : "DlgVerwaltung.Anlage") })
        {
          CGridTextCell cell = new CGridTextCell();
          cell.Value = str;
          row.cells.Add(cell);
        }
        cmsGrid.rows.Add(row);
      }
      // A filler column in the grid's own colour, stretched to the right edge, so the rows span
      // the full width.
      cmsGrid.addDummyColumn(cmsGrid.BackColor);
      cmsGrid.extendLastColumn();
      cmsGrid.Invalidate();
    }

    private void btnHinzufuegen_Click(object sender, EventArgs e)
    {
      string strEinheit = txtEinheit.Text.Trim();
      // Blank input, or input that is only spaces, is ignored without a message.
      if (strEinheit.Length == 0)
        return;
      // Duplicates are checked against the working copy, so a unit added in this session is
      // refused too.
      if (m_liste.Find(strEinheit) != null)
      {
        MessageBoxSa.ShowError(LangUtils.Translate("DlgVerwaltung.Vorhanden", strEinheit));
        return;
      }
      SaDimension dim = m_liste.AddDim(strEinheit);
      dim.Specification = txtBeschreibung.Text.Trim();
      // The same ID the plant gives the unit when it is read again (see AnlageHwCfg.LoadDimensions).
      ISaIdMgr idMgr = Globals.IdMgr as ISaIdMgr;
      if (idMgr != null)
        dim.ID = idMgr.GetId(IDKenner.IDK_DIMENSION, dim.BACnetID);
      // Emptying the fields matters because Enter is the add button: a second Enter would only
      // raise the duplicate error.
      txtEinheit.Text = txtBeschreibung.Text = "";
      FillGrid();
    }

    private void btnLoeschen_Click(object sender, EventArgs e)
    {
      CGridRow row = cmsGrid.selectedRow;
      SaDimension dim = row != null ? row.tag as SaDimension : null;
      // Nothing happens when there is no selection or the row holds no unit.
      if (dim == null)
        return;
      if (IstBibliothekseinheit(dim))
      {
        MessageBoxSa.ShowError(LangUtils.Translate("DlgVerwaltung.NichtLoeschbar", dim.DisplayText));
        return;
      }
      m_liste.Remove(dim);
      FillGrid();
    }

    private void btnOK_Click(object sender, EventArgs e)
    {
      // The plant's list object stays (others hold it); its units are replaced.
      SaDimensionListe liste = (SaDimensionListe)Globals.DimensionList;
      // Clear and then AddRange, in that order, replace the contents while keeping the list object
      // itself.
      liste.Clear();
      liste.AddRange(m_liste);
      // First the list is written into the plant's table, then the plant is marked as changed, and
      // then the step is stored under the name "Dimensionen".
      m_Anlage.HwCfg.SaveDimensions();
      m_Anlage.Modified = true;
      m_Anlage.store("Dimensionen");
      DialogResult = DialogResult.OK;
      Close();
    }

    private void btnAbbrechen_Click(object sender, EventArgs e)
    {
      DialogResult = DialogResult.Cancel;
      Close();
    }

    /// <summary>
    /// AcceptButton is the add button, so Enter in a text box adds a unit rather than closing the
    /// dialog. Unit texts are limited to 32 characters.
    /// </summary>
    private void InitializeComponent()
    {
      cmsGrid = new CMSGrid();
      lblEinheit = new Label();
      txtEinheit = new TextBox();
      lblBeschreibung = new Label();
      txtBeschreibung = new TextBox();
      btnHinzufuegen = new Button();
      btnLoeschen = new Button();
      btnOK = new Button();
      btnAbbrechen = new Button();
      SuspendLayout();

      cmsGrid.Location = new Point(12, 12);
      cmsGrid.Name = "cmsGrid";
      cmsGrid.Size = new Size(480, 320);
      cmsGrid.multiselect = false;
      cmsGrid.TabStop = false;

      lblEinheit.Location = new Point(12, 343);
      lblEinheit.Name = "lblEinheit";
      lblEinheit.Size = new Size(100, 20);

      txtEinheit.Location = new Point(115, 340);
      txtEinheit.Name = "txtEinheit";
      txtEinheit.Size = new Size(150, 20);
      txtEinheit.MaxLength = 32;

      lblBeschreibung.Location = new Point(12, 371);
      lblBeschreibung.Name = "lblBeschreibung";
      lblBeschreibung.Size = new Size(100, 20);

      txtBeschreibung.Location = new Point(115, 368);
      txtBeschreibung.Name = "txtBeschreibung";
      txtBeschreibung.Size = new Size(150, 20);

      btnHinzufuegen.Location = new Point(282, 338);
      btnHinzufuegen.Name = "btnHinzufuegen";
      btnHinzufuegen.Size = new Size(100, 24);
      btnHinzufuegen.Click += new EventHandler(btnHinzufuegen_Click);

      btnLoeschen.Location = new Point(392, 338);
      btnLoeschen.Name = "btnLoeschen";
      btnLoeschen.Size = new Size(100, 24);
      btnLoeschen.Click += new EventHandler(btnLoeschen_Click);

      btnOK.Location = new Point(312, 408);
      btnOK.Name = "btnOK";
      btnOK.Size = new Size(85, 24);
      btnOK.Click += new EventHandler(btnOK_Click);

      btnAbbrechen.Location = new Point(407, 408);
      btnAbbrechen.Name = "btnAbbrechen";
      btnAbbrechen.Size = new Size(85, 24);
      btnAbbrechen.Click += new EventHandler(btnAbbrechen_Click);

      AcceptButton = btnHinzufuegen;
      CancelButton = btnAbbrechen;
      ClientSize = new Size(504, 444);
      Controls.AddRange(new Control[] { cmsGrid, lblEinheit, txtEinheit, lblBeschreibung, txtBeschreibung, btnHinzufuegen, btnLoeschen, btnOK, btnAbbrechen });
      FormBorderStyle = FormBorderStyle.FixedDialog;
      MaximizeBox = false;
      MinimizeBox = false;
      Name = "DlgDimVerwaltung";
      ShowIcon = false;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.CenterParent;
      Load += new EventHandler(DlgDimVerwaltung_Load);
      ResumeLayout(false);
      PerformLayout();
    }
  }
}
