/*
 * Edits the plant's three replacement-text lists on private copies, so that Cancel drops every
 * change. The constructor copies each global list Globals.Ersatztexte(i) into m_listen[i]. The
 * combo box picks which copy the grid shows and which copy add and remove act on. OK clears each
 * global list and refills it from its copy in the same order, then saves the plant. A text counts
 * as part of the library only when the library list with the same index holds it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.MSGrid;

namespace IXRIRIO.GrafPro.FormUtils
{
  /// <summary>
  /// Extras: the replacement texts of the plant in work, one list per state (list 0 = the texts of
  /// state 0 of binary values, list 1 = of state 1, list 2 = of the further states). The texts of
  /// the library (data/XML/Vorgaben.xml) stay; the plant's own texts can be added and removed. OK
  /// writes the lists into the plant (table TabErsatztextVorlage) as one undo step.
  /// </summary>
  public class DlgErsatztextVerwaltung : Form
  {
    /// <summary>
    /// The number of lists. It sizes m_listen and the combo box, and it bounds every loop over the
    /// lists. Valid indexes are 0 to 2.
    /// </summary>
    private const int ANZAHL_LISTEN = 3;

    /// <summary>
    /// The copies, one per state list. They are indexed in step with cbListe.SelectedIndex.
    /// </summary>
    private List<string>[] m_listen = new List<string>[ANZAHL_LISTEN];
    private Anlage m_Anlage = null;

    private ComboBox cbListe;
    private CMSGrid cmsGrid;
    private Label lblNeu;
    private TextBox txtNeu;
    private Button btnHinzufuegen;
    private Button btnLoeschen;
    private Button btnOK;
    private Button btnAbbrechen;

    public DlgErsatztextVerwaltung()
    {
      InitializeComponent();
      m_Anlage = Daten.CurrentProjekt;
      for (int i = 0; i < ANZAHL_LISTEN; i++)
      {
        m_listen[i] = new List<string>();
        Ersatztexte et = Globals.Ersatztexte(i) as Ersatztexte;
        // When a global list is missing, its copy stays empty.
        if (et != null)
          m_listen[i].AddRange(et);
      }
    }

    /// <summary>A text of the library's list (it can't be removed).</summary>
    private static bool IstBibliothekstext(int iListe, string strText)
    {
      Ersatztexte et = Globals.XML_Ersatztexte(iListe) as Ersatztexte;
      // The check is per list: a text that the library holds only in list 1 is not protected in
      // list 0.
      return et != null && et.Contains(strText);
    }

    private void DlgErsatztextVerwaltung_Load(object sender, EventArgs e)
    {
      Text = LangUtils.Translate("DlgErsatztextVerwaltung.Caption");
      lblNeu.Text = LangUtils.Translate("DlgErsatztextVerwaltung.NeuerText");
      btnHinzufuegen.Text = LangUtils.Translate("DlgVerwaltung.BtnHinzufuegen");
      btnLoeschen.Text = LangUtils.Translate("DlgVerwaltung.BtnLoeschen");
      btnOK.Text = LangUtils.Translate("m_ctrlOKButton");
      btnAbbrechen.Text = LangUtils.Translate("m_ctrlCancelButton");
      for (int i = 0; i < ANZAHL_LISTEN; i++)
        cbListe.Items.Add(LangUtils.Translate("DlgErsatztextVerwaltung.Liste", i));
      // Setting the index raises SelectedIndexChanged, which fills the grid, so Load needs no
      // FillGrid call of its own. It has to come after the items are added, or index 0 would be
      // out of range.
      cbListe.SelectedIndex = 0;
      // Without a plant there is nothing the texts could be kept in.
      bool bAnlage = m_Anlage != null;
      // Unlike the units dialog, only the plant is checked here, because each missing global list
      // is skipped later.
      txtNeu.Enabled = btnHinzufuegen.Enabled = btnLoeschen.Enabled = btnOK.Enabled = bAnlage;
    }

    /// <summary>One row per text: the text as kept, as shown, and whether the plant added it.</summary>
    private void FillGrid()
    {
      MsGridUtils.SetDefault(cmsGrid);
      MsGridUtils.Clear(cmsGrid);
      MsGridUtils.AddHeader(cmsGrid, LangUtils.Translate("DlgErsatztextVerwaltung.Text"), 160);
      MsGridUtils.AddHeader(cmsGrid, LangUtils.Translate("DlgErsatztextVerwaltung.Anzeige"), 160);
      MsGridUtils.AddHeader(cmsGrid, LangUtils.Translate("DlgVerwaltung.Herkunft"), 90);
      int iListe = cbListe.SelectedIndex;
      int n = 0;
      foreach (string strText in m_listen[iListe])
      {
        // The row header shows a running number from 1, so the first text reads 1 and the third
        // reads 3.
        CGridRow row = new CGridRow((++n).ToString());
        row.tag = strText;
        // The second column shows the text as it is translated for display. The first shows it as
        // stored.
        foreach (string str in new string[] { strText, LangUtils.TranslateCond(strText),
          LangUtils.Translate(IstBibliothekstext(iListe, strText) ? "DlgVerwaltung.Bibliothek" : "DlgVerwaltung.Anlage") })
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
    }

    private void cbListe_SelectedIndexChanged(object sender, EventArgs e)
    {
      FillGrid();
    }

    private void btnHinzufuegen_Click(object sender, EventArgs e)
    {
      string strText = txtNeu.Text.Trim();
      // Add always goes to the list that the combo box currently shows.
      List<string> liste = m_listen[cbListe.SelectedIndex];
      if (strText.Length == 0)
        return;
      // List.Contains compares strings exactly, so "Ein" and "ein" can both be added.
      if (liste.Contains(strText))
      {
        MessageBoxSa.ShowError(LangUtils.Translate("DlgVerwaltung.Vorhanden", strText));
        return;
      }
      liste.Add(strText);
      txtNeu.Text = "";
      FillGrid();
    }

    private void btnLoeschen_Click(object sender, EventArgs e)
    {
      CGridRow row = cmsGrid.selectedRow;
      // The row's tag is the stored text, not the translated one, so the library check and Remove
      // compare the stored form.
      string strText = row != null ? row.tag as string : null;
      if (strText == null)
        return;
      if (IstBibliothekstext(cbListe.SelectedIndex, strText))
      {
        MessageBoxSa.ShowError(LangUtils.Translate("DlgVerwaltung.NichtLoeschbar", strText));
        return;
      }
      // Remove takes the first equal entry. Add keeps duplicates out, so that entry is the
      // selected one.
      m_listen[cbListe.SelectedIndex].Remove(strText);
      FillGrid();
    }

    private void btnOK_Click(object sender, EventArgs e)
    {
      for (int i = 0; i < ANZAHL_LISTEN; i++)
      {
        Ersatztexte et = Globals.Ersatztexte(i) as Ersatztexte;
        // A list with no global object is skipped.
        if (et == null)
          continue;
        // The multilingual texts of an ErsatztexteExt are kept by text, so a kept text keeps its own.
        et.Clear();
        // The texts go back in the order of the copy, so added texts come after the kept ones.
        foreach (string strText in m_listen[i])
          et.AddValue(strText);
      }
      // First the lists are written into the plant, then the plant is marked as changed, and then
      // the step is stored under "Ersatztexte".
      m_Anlage.HwCfg.SaveErsatztexte();
      m_Anlage.Modified = true;
      m_Anlage.store("Ersatztexte");
      DialogResult = DialogResult.OK;
      Close();
    }

    private void btnAbbrechen_Click(object sender, EventArgs e)
    {
      DialogResult = DialogResult.Cancel;
      Close();
    }

    /// <summary>
    /// The new-text box takes its length limit from the ZS_ERSATZTEXT character set, but only when
    /// that set exists and gives a positive limit. Enter adds a text because the add button is the
    /// AcceptButton.
    /// </summary>
    private void InitializeComponent()
    {
      cbListe = new ComboBox();
      cmsGrid = new CMSGrid();
      lblNeu = new Label();
      txtNeu = new TextBox();
      btnHinzufuegen = new Button();
      btnLoeschen = new Button();
      btnOK = new Button();
      btnAbbrechen = new Button();
      SuspendLayout();

      cbListe.DropDownStyle = ComboBoxStyle.DropDownList;
      cbListe.Location = new Point(12, 12);
      cbListe.Name = "cbListe";
      cbListe.Size = new Size(250, 21);
      cbListe.SelectedIndexChanged += new EventHandler(cbListe_SelectedIndexChanged);

      cmsGrid.Location = new Point(12, 42);
      cmsGrid.Name = "cmsGrid";
      cmsGrid.Size = new Size(460, 300);
      cmsGrid.multiselect = false;
      cmsGrid.TabStop = false;

      lblNeu.Location = new Point(12, 353);
      lblNeu.Name = "lblNeu";
      lblNeu.Size = new Size(100, 20);

      txtNeu.Location = new Point(115, 350);
      txtNeu.Name = "txtNeu";
      txtNeu.Size = new Size(150, 20);
      SaZeichensatz zs = Globals.Zeichensaetze["ZS_ERSATZTEXT"];
      if (zs != null && zs.MaxLen > 0)
        txtNeu.MaxLength = zs.MaxLen;

      btnHinzufuegen.Location = new Point(272, 348);
      btnHinzufuegen.Name = "btnHinzufuegen";
      btnHinzufuegen.Size = new Size(100, 24);
      btnHinzufuegen.Click += new EventHandler(btnHinzufuegen_Click);

      btnLoeschen.Location = new Point(372, 348);
      btnLoeschen.Name = "btnLoeschen";
      btnLoeschen.Size = new Size(100, 24);
      btnLoeschen.Click += new EventHandler(btnLoeschen_Click);

      btnOK.Location = new Point(292, 390);
      btnOK.Name = "btnOK";
      btnOK.Size = new Size(85, 24);
      btnOK.Click += new EventHandler(btnOK_Click);

      btnAbbrechen.Location = new Point(387, 390);
      btnAbbrechen.Name = "btnAbbrechen";
      btnAbbrechen.Size = new Size(85, 24);
      btnAbbrechen.Click += new EventHandler(btnAbbrechen_Click);

      AcceptButton = btnHinzufuegen;
      CancelButton = btnAbbrechen;
      ClientSize = new Size(484, 426);
      Controls.AddRange(new Control[] { cbListe, cmsGrid, lblNeu, txtNeu, btnHinzufuegen, btnLoeschen, btnOK, btnAbbrechen });
      FormBorderStyle = FormBorderStyle.FixedDialog;
      MaximizeBox = false;
      MinimizeBox = false;
      Name = "DlgErsatztextVerwaltung";
      ShowIcon = false;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.CenterParent;
      Load += new EventHandler(DlgErsatztextVerwaltung_Load);
      ResumeLayout(false);
      PerformLayout();
    }
  }
}
