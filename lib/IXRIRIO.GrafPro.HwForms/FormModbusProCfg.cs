/*
 * Edits the plant's Modbus device files and offers the library's Modbus device files as templates
 * for new ones. The Load handler reads both folders into XmlDocuments. Choosing a device in
 * cbProfil fills the name box and the grid. Every edit in the grid or name box is written straight
 * into that device's XML elements. New devices are clones of a template under the next free ID,
 * and removing a device only records its file path. Disk is touched only on OK, which first
 * deletes the removed files and then saves every kept document; Cancel drops every change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.MSGrid;

namespace IXRIRIO.GrafPro.HwForms
{
  /// <summary>
  /// Extras: the Modbus devices of the plant in work (its own device files in the folder Modbus of
  /// the plant, same form as the library's HW*.xml, see <see cref="CSaHwBibliothek.LoadModbusPro"/>).
  /// A device is made from a Modbus device of the library (a copy under a free library ID); its name
  /// and its registers (number, text, format, unit, decimals) are edited, registers added and
  /// removed, devices removed. OK writes the files; the caller reloads them into the library.
  /// </summary>
  public class FormModbusProCfg : Form
  {
    /// <summary>
    /// Choices offered in each row's Format combo cell; a register added with the button gets
    /// UINT16 from this list.
    /// </summary>
    private static readonly List<string> FORMATE = new List<string> { "BIT", "INT16", "UINT16", "INT32", "UINT32", "FLOAT32" };

    /// <summary>A device file of the plant and its content while it is edited.</summary>
    private class Profil
    {
      /// <summary>
      /// Full path the document is saved to on OK; for a device made in this session it names a
      /// file in the plant folder that does not exist yet.
      /// </summary>
      public string Datei;
      public XmlDocument Doc;

      /// <summary>
      /// Root element of the device file; its ID and Name attributes are what this form edits and
      /// shows.
      /// </summary>
      public XmlElement Geraet { get { return Doc.DocumentElement; } }

      /// <summary>
      /// Returns the Register child, creating and appending an empty one when it is missing, so
      /// just showing a device without registers adds that element to its document.
      /// </summary>
      public XmlElement Register
      {
        get
        {
          XmlElement reg = Geraet["Register"];
          if (reg == null)
            reg = (XmlElement)Geraet.AppendChild(Doc.CreateElement("Register"));
          return reg;
        }
      }

      public override string ToString()
      {
        // Text the combo boxes show, e.g. "1008 - Pump 1008".
        return Geraet.GetAttribute("ID") + " - " + Geraet.GetAttribute("Name");
      }
    }

    /// <summary>
    /// Stays empty without a plant path; then no new device can be made and the Load handler
    /// disables the template controls.
    /// </summary>
    private string m_strPfad = "";
    /// <summary>
    /// Devices that are kept and saved on OK: first the files found on disk in GetFiles order, then
    /// the ones made here in creation order.
    /// </summary>
    private List<Profil> m_listProfile = new List<Profil>();
    /// <summary>
    /// Paths of removed devices, deleted on OK; FreieId also counts their IDs, so a removed ID is
    /// not given out again before OK.
    /// </summary>
    private List<string> m_listGeloescht = new List<string>();

    private Label lblVorlage;
    private ComboBox cbVorlage;
    private Button btnNeu;
    private Label lblProfil;
    private ComboBox cbProfil;
    private Button btnLoeschen;
    private Label lblName;
    private TextBox txtName;
    private CMSGrid cmsGrid;
    private Button btnRegNeu;
    private Button btnRegLoeschen;
    private Button btnOK;
    private Button btnAbbrechen;

    public FormModbusProCfg()
    {
      InitializeComponent();
      if (!string.IsNullOrEmpty(Globals.ProjektPfad))
        m_strPfad = Path.Combine(Globals.ProjektPfad, "Modbus");
    }

    private static XmlDocument Lesen(string strDatei)
    {
      XmlDocument doc = new XmlDocument();
      // Without a resolver, loading fetches no external DTDs or entities referenced by the file.
      doc.XmlResolver = null;
      doc.Load(strDatei);
      return doc;
    }

    private static bool IstModbusGeraet(XmlDocument doc)
    {
      // Only files whose root element carries the Modbus device Typ count; other HW*.xml files and
      // documents without a root element give false.
      return doc.DocumentElement != null && doc.DocumentElement.GetAttribute("Typ") == XML_Geraet.TYP_MODBUSGERAET;
    }

    private void FormModbusProCfg_Load(object sender, EventArgs e)
    {
      Text = LangUtils.Translate("FormModbusProCfg.Caption");
      lblVorlage.Text = LangUtils.Translate("FormModbusProCfg.Vorlage");
      btnNeu.Text = LangUtils.Translate("FormModbusProCfg.BtnNeu");
      lblProfil.Text = LangUtils.Translate("FormModbusProCfg.Geraet");
      btnLoeschen.Text = LangUtils.Translate("DlgVerwaltung.BtnLoeschen");
      lblName.Text = LangUtils.Translate("FormModbusProCfg.Name");
      btnRegNeu.Text = LangUtils.Translate("FormModbusProCfg.BtnRegNeu");
      btnRegLoeschen.Text = LangUtils.Translate("FormModbusProCfg.BtnRegLoeschen");
      btnOK.Text = LangUtils.Translate("m_ctrlOKButton");
      btnAbbrechen.Text = LangUtils.Translate("m_ctrlCancelButton");

      // The Modbus devices of the library are the templates.
      string strBib = CSaHwBibliothek.BibliothekPfad();
      if (Directory.Exists(strBib))
      {
        string[] files = Directory.GetFiles(strBib, "HW*.xml");
        // Ordinal sort keeps the template list in file-name order whatever order the file system
        // returns, e.g. HW0100.xml before HW1000.xml.
        Array.Sort(files, StringComparer.Ordinal);
        foreach (string strDatei in files)
        {
          XmlDocument doc = Lesen(strDatei);
          if (IstModbusGeraet(doc))
            cbVorlage.Items.Add(new Profil { Datei = strDatei, Doc = doc });
        }
      }
      if (cbVorlage.Items.Count > 0)
        cbVorlage.SelectedIndex = 0;

      if (m_strPfad.Length > 0 && Directory.Exists(m_strPfad))
      {
        foreach (string strDatei in Directory.GetFiles(m_strPfad, "HW*.xml"))
        {
          XmlDocument doc = Lesen(strDatei);
          if (IstModbusGeraet(doc))
            m_listProfile.Add(new Profil { Datei = strDatei, Doc = doc });
        }
      }
      // Without a plant there is nowhere to keep devices.
      cbVorlage.Enabled = btnNeu.Enabled = m_strPfad.Length > 0;
      // The first device is selected, or null, which clears the name box and grid.
      FillProfile(m_listProfile.Count > 0 ? m_listProfile[0] : null);
    }

    private Profil AktProfil { get { return cbProfil.SelectedItem as Profil; } }

    private void FillProfile(Profil sel)
    {
      // After Clear the index is -1, so setting a non-null item changes the index and raises
      // SelectedIndexChanged. Setting null changes nothing, so the handler is called by hand to
      // clear the editor.
      cbProfil.Items.Clear();
      foreach (Profil p in m_listProfile)
        cbProfil.Items.Add(p);
      cbProfil.SelectedItem = sel;
      if (sel == null)
        cbProfil_SelectedIndexChanged(null, null);
    }

    private void cbProfil_SelectedIndexChanged(object sender, EventArgs e)
    {
      Profil p = AktProfil;
      // Setting the text raises txtName_TextChanged, which writes the trimmed text back into Name;
      // a name with spaces at its ends is trimmed just by being shown.
      txtName.Text = p != null ? p.Geraet.GetAttribute("Name") : "";
      txtName.Enabled = btnLoeschen.Enabled = btnRegNeu.Enabled = btnRegLoeschen.Enabled = p != null;
      FillGrid();
    }

    /// <summary>One row per register of the device; its cells name the attribute they edit.</summary>
    private void FillGrid()
    {
      // The grid is rebuilt from scratch each time, headers included; the cells of each row must
      // be added in the same order as these headers.
      MsGridUtils.SetDefault(cmsGrid);
      MsGridUtils.Clear(cmsGrid);
      MsGridUtils.AddHeader(cmsGrid, LangUtils.Translate("FormModbusProCfg.Register"), 70);
      MsGridUtils.AddHeader(cmsGrid, LangUtils.Translate("FormModbusProCfg.Bezeichnung"), 150);
      MsGridUtils.AddHeader(cmsGrid, LangUtils.Translate("FormModbusProCfg.Format"), 80);
      MsGridUtils.AddHeader(cmsGrid, LangUtils.Translate("FormModbusProCfg.Dim"), 60);
      MsGridUtils.AddHeader(cmsGrid, LangUtils.Translate("FormModbusProCfg.NkStelle"), 70);
      Profil p = AktProfil;
      if (p != null)
      {
        // Each element child of Register is one row; its element name (e.g. Reg3) is the row
        // caption, and row.tag keeps the element so edits go straight into the XML.
        foreach (XmlNode node in p.Register.ChildNodes)
        {
          XmlElement reg = node as XmlElement;
          if (reg == null)
            continue;
          CGridRow row = new CGridRow(reg.Name);
          row.tag = reg;
          AddTextCell(row, "Register", reg);
          AddTextCell(row, "Bezeichnung", reg);
          CGridComboBoxCell cb = new CGridComboBoxCell();
          cb.items.AddRange(FORMATE);
          cb.Value = reg.GetAttribute("Format");
          // The tag names the attribute the endCellEdit handler writes.
          cb.tag = "Format";
          MsGridUtils.MakeCellReadOnly(cb, false);
          row.cells.Add(cb);
          AddTextCell(row, "Dim", reg);
          AddTextCell(row, "NkStelle", reg);
          cmsGrid.rows.Add(row);
        }
      }
      // The dummy column in the grid's back colour fills the space right of the real columns, and
      // extendLastColumn stretches it to the right edge.
      cmsGrid.addDummyColumn(cmsGrid.BackColor);
      cmsGrid.extendLastColumn();
      cmsGrid.Invalidate();
    }

    private static void AddTextCell(CGridRow row, string strAttr, XmlElement reg)
    {
      CGridTextBoxCell cell = new CGridTextBoxCell();
      // A missing attribute shows as an empty cell, since GetAttribute returns an empty string for
      // it.
      cell.Value = reg.GetAttribute(strAttr);
      cell.tag = strAttr;
      MsGridUtils.MakeCellReadOnly(cell, false);
      row.cells.Add(cell);
    }

    /// <summary>
    /// Takes an edited value into the register; a register number must be 1..65535 and not be
    /// used by another register of the device, decimals 0..9.
    /// </summary>
    private void cmsGrid_endCellEdit(object sender, CancelEventArgs e)
    {
      CGridCell cell = sender as CGridCell;
      // The grid raises this with the cell as sender; rows not built by FillGrid carry no
      // XmlElement tag and are ignored.
      if (e.Cancel || cell == null || cell.parentRow == null || !(cell.parentRow.tag is XmlElement))
        return;
      XmlElement reg = (XmlElement)cell.parentRow.tag;
      string strAttr = cell.tag as string;
      string strWert = MsGridUtils.GetValue(cell).Trim();
      if (strAttr == "Register")
      {
        uint ui;
        // "0", "70000", "x" or a number another register of this device already has are refused;
        // Cancel makes the grid put the old cell value back and the XML stays unchanged.
        if (!uint.TryParse(strWert, out ui) || ui < 1 || ui > 65535 || RegisterBelegt(reg, ui))
        {
          e.Cancel = true;
          return;
        }
      }
      else if (strAttr == "NkStelle" && strWert.Length > 0)
      {
        uint ui;
        if (!uint.TryParse(strWert, out ui) || ui > 9)
        {
          e.Cancel = true;
          return;
        }
      }
      // Bezeichnung, Format and Dim are stored without checks, trimmed like the others.
      reg.SetAttribute(strAttr, strWert);
    }

    private bool RegisterBelegt(XmlElement regSelbst, uint uiRegister)
    {
      // The edited register itself is skipped, so committing its own unchanged number is no clash.
      foreach (XmlNode node in AktProfil.Register.ChildNodes)
      {
        XmlElement reg = node as XmlElement;
        if (reg != null && reg != regSelbst && GpConvert.ToUInt(reg.GetAttribute("Register")) == uiRegister)
          return true;
      }
      return false;
    }

    private void txtName_TextChanged(object sender, EventArgs e)
    {
      Profil p = AktProfil;
      // Runs on every keystroke, so the name is in the XML before OK without further steps.
      if (p != null)
        p.Geraet.SetAttribute("Name", txtName.Text.Trim());
    }

    /// <summary>A free library ID: above every ID of the library and of the plant's devices.</summary>
    private int FreieId()
    {
      // Starting at 1000 makes every ID given out at least 1001.
      int iMax = 1000;
      List<Profil> alle = new List<Profil>(m_listProfile);
      foreach (Profil p in cbVorlage.Items)
        alle.Add(p);
      foreach (Profil p in alle)
        iMax = Math.Max(iMax, GpConvert.ToInt(p.Geraet.GetAttribute("ID")));
      foreach (string strDatei in m_listGeloescht)
        iMax = Math.Max(iMax, GpConvert.ToInt(Path.GetFileNameWithoutExtension(strDatei).Substring(2)));
      return iMax + 1;
    }

    private void btnNeu_Click(object sender, EventArgs e)
    {
      Profil vorlage = cbVorlage.SelectedItem as Profil;
      if (vorlage == null)
        return;
      string strId = FreieId().ToString("D4");
      // Deep copy, so later edits leave the template document and the library file untouched.
      XmlDocument doc = (XmlDocument)vorlage.Doc.Clone();
      doc.DocumentElement.SetAttribute("ID", strId);
      doc.DocumentElement.SetAttribute("Name", vorlage.Geraet.GetAttribute("Name") + " " + strId);
      // The file name follows the HW*.xml pattern the Load handler searches, so the saved device
      // is found next time.
      Profil p = new Profil { Datei = Path.Combine(m_strPfad, "HW" + strId + ".xml"), Doc = doc };
      m_listProfile.Add(p);
      FillProfile(p);
    }

    private void btnLoeschen_Click(object sender, EventArgs e)
    {
      Profil p = AktProfil;
      if (p == null)
        return;
      m_listProfile.Remove(p);
      // A device made in this session has no file yet; OK skips paths that do not exist.
      m_listGeloescht.Add(p.Datei);
      FillProfile(m_listProfile.Count > 0 ? m_listProfile[0] : null);
    }

    private void btnRegNeu_Click(object sender, EventArgs e)
    {
      Profil p = AktProfil;
      if (p == null)
        return;
      // uiReg ends one above the highest register number, at least 1; n ends at the number of
      // registers plus one. Example: Reg1 = 10 and Reg2 = 20 → register 21 named Reg3.
      uint uiReg = 1;
      int n = 1;
      foreach (XmlNode node in p.Register.ChildNodes)
        if (node is XmlElement)
        {
          uiReg = Math.Max(uiReg, GpConvert.ToUInt(((XmlElement)node).GetAttribute("Register")) + 1);
          n++;
        }
      // Element names need not match the count after removals: with Reg2 and Reg3 left, n is 3,
      // which is taken, so the new one is Reg4.
      while (p.Register["Reg" + n] != null)
        n++;
      XmlElement reg = p.Doc.CreateElement("Reg" + n);
      reg.SetAttribute("Bezeichnung", "Register " + uiReg);
      reg.SetAttribute("Register", uiReg.ToString());
      reg.SetAttribute("Format", "UINT16");
      p.Register.AppendChild(reg);
      FillGrid();
    }

    private void btnRegLoeschen_Click(object sender, EventArgs e)
    {
      // Only a row-header click selects a row; a left click on a cell clears the selection, so the
      // button then does nothing.
      CGridRow row = cmsGrid.selectedRow;
      XmlElement reg = row != null ? row.tag as XmlElement : null;
      if (reg == null)
        return;
      reg.ParentNode.RemoveChild(reg);
      FillGrid();
    }

    private void btnOK_Click(object sender, EventArgs e)
    {
      // Commits a cell still being edited, so its checked value is in the XML before the files are
      // written.
      cmsGrid.endEdit(true);
      try
      {
        // Deletes come first; FreieId never reuses a removed ID, so no save below writes a file
        // that is then deleted.
        foreach (string strDatei in m_listGeloescht)
          if (File.Exists(strDatei))
            File.Delete(strDatei);
        if (m_listProfile.Count > 0)
          DriveUtil.CreateDirectoryGP(m_strPfad);
        foreach (Profil p in m_listProfile)
          p.Doc.Save(p.Datei);
      }
      catch (Exception ex)
      {
        // On any failure the message is shown and the dialog stays open; files already deleted or
        // saved before the failure stay that way.
        MessageBoxSa.ShowError(ex.Message);
        return;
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
    /// Lays out the controls and wires their events; CancelButton lets Escape close the dialog
    /// unless the grid is editing a cell, where Escape only drops the edit.
    /// </summary>
    private void InitializeComponent()
    {
      lblVorlage = new Label();
      cbVorlage = new ComboBox();
      btnNeu = new Button();
      lblProfil = new Label();
      cbProfil = new ComboBox();
      btnLoeschen = new Button();
      lblName = new Label();
      txtName = new TextBox();
      cmsGrid = new CMSGrid();
      btnRegNeu = new Button();
      btnRegLoeschen = new Button();
      btnOK = new Button();
      btnAbbrechen = new Button();
      SuspendLayout();

      lblVorlage.Location = new Point(12, 15);
      lblVorlage.Size = new Size(110, 20);
      lblVorlage.Name = "lblVorlage";
      cbVorlage.DropDownStyle = ComboBoxStyle.DropDownList;
      cbVorlage.Location = new Point(125, 12);
      cbVorlage.Size = new Size(250, 21);
      cbVorlage.Name = "cbVorlage";
      btnNeu.Location = new Point(382, 10);
      btnNeu.Size = new Size(110, 24);
      btnNeu.Name = "btnNeu";
      btnNeu.Click += new EventHandler(btnNeu_Click);

      lblProfil.Location = new Point(12, 47);
      lblProfil.Size = new Size(110, 20);
      lblProfil.Name = "lblProfil";
      cbProfil.DropDownStyle = ComboBoxStyle.DropDownList;
      cbProfil.Location = new Point(125, 44);
      cbProfil.Size = new Size(250, 21);
      cbProfil.Name = "cbProfil";
      cbProfil.SelectedIndexChanged += new EventHandler(cbProfil_SelectedIndexChanged);
      btnLoeschen.Location = new Point(382, 42);
      btnLoeschen.Size = new Size(110, 24);
      btnLoeschen.Name = "btnLoeschen";
      btnLoeschen.Click += new EventHandler(btnLoeschen_Click);

      lblName.Location = new Point(12, 79);
      lblName.Size = new Size(110, 20);
      lblName.Name = "lblName";
      txtName.Location = new Point(125, 76);
      txtName.Size = new Size(250, 20);
      txtName.Name = "txtName";
      txtName.TextChanged += new EventHandler(txtName_TextChanged);

      cmsGrid.Location = new Point(12, 108);
      cmsGrid.Size = new Size(480, 260);
      cmsGrid.Name = "cmsGrid";
      cmsGrid.multiselect = false;
      cmsGrid.TabStop = false;
      cmsGrid.endCellEdit += new CancelEventHandler(cmsGrid_endCellEdit);

      btnRegNeu.Location = new Point(12, 376);
      btnRegNeu.Size = new Size(120, 24);
      btnRegNeu.Name = "btnRegNeu";
      btnRegNeu.Click += new EventHandler(btnRegNeu_Click);
      btnRegLoeschen.Location = new Point(138, 376);
      btnRegLoeschen.Size = new Size(120, 24);
      btnRegLoeschen.Name = "btnRegLoeschen";
      btnRegLoeschen.Click += new EventHandler(btnRegLoeschen_Click);

      btnOK.Location = new Point(312, 416);
      btnOK.Size = new Size(85, 24);
      btnOK.Name = "btnOK";
      btnOK.Click += new EventHandler(btnOK_Click);
      btnAbbrechen.Location = new Point(407, 416);
      btnAbbrechen.Size = new Size(85, 24);
      btnAbbrechen.Name = "btnAbbrechen";
      btnAbbrechen.Click += new EventHandler(btnAbbrechen_Click);

      CancelButton = btnAbbrechen;
      ClientSize = new Size(504, 452);
      Controls.AddRange(new Control[] { lblVorlage, cbVorlage, btnNeu, lblProfil, cbProfil, btnLoeschen, lblName, txtName,
                                        cmsGrid, btnRegNeu, btnRegLoeschen, btnOK, btnAbbrechen });
      FormBorderStyle = FormBorderStyle.FixedDialog;
      MaximizeBox = false;
      MinimizeBox = false;
      Name = "FormModbusProCfg";
      ShowIcon = false;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.CenterParent;
      Load += new EventHandler(FormModbusProCfg_Load);
      ResumeLayout(false);
      PerformLayout();
    }
  }
}
