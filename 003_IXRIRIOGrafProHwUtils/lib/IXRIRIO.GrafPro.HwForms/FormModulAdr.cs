/*
 * Lets the user give each configured module of one station a hardware bus address, and shows next
 * to it what the station reported at that address. Load copies the station's reported modules into
 * a local list while holding that list's lock. It then builds one grid row per configured device,
 * with an editable address cell, and fills the online column through ZeigeOnline. Address edits
 * must be unsigned numbers, and the row is re-evaluated on every change. The take-over button
 * fills addresses by matching module numbers. OK rejects duplicate addresses, writes changed ones
 * into the device property and the station status, and saves the project once if anything changed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.MSGrid;

namespace IXRIRIO.GrafPro.HwForms
{
  /// <summary>
  /// System start, "module addressing" of a station: each module of the station in the plant (the
  /// controller "0" and its I/O modules, by logical address) gets the hardware (I/O) address of
  /// the module on the station's bus that it is. The modules the station reports (its status
  /// answer while online: number and hardware address of each module it found) are offered and
  /// can be taken over by their number at once. OK writes the addresses into the plant's devices
  /// (property Io_Adr) and into the station's status, so the next system start compares with them.
  /// </summary>
  public class FormModulAdr : Form
  {
    /// <summary>
    /// Indexes into each row's cells, following the order the load handler adds them: 0 is the
    /// logical number, 1 the name, 2 the editable address and 3 the online display.
    /// </summary>
    private const int COL_IOADR = 2;
    private const int COL_ONLINE = 3;

    /// <summary>
    /// Set by the constructor; m_Status stays null when HwStatus has no status for the station, and
    /// every later use checks for that.
    /// </summary>
    private CpuInfo m_Cpu = null;
    private HwStationStatus m_Status = null;
    /// <summary>
    /// A snapshot of the reported modules, taken once at load, so lookups during editing read this
    /// list and not the status's own list.
    /// </summary>
    private ModulInfoList m_listOnline = new ModulInfoList();

    private Label lblInfo;
    private CMSGrid cmsGrid;
    private Button btnUebernehmen;
    private Button btnOK;
    private Button btnAbbrechen;

    public FormModulAdr(CpuInfo cpu)
    {
      m_Cpu = cpu;
      InitializeComponent();
    }

    private void FormModulAdr_Load(object sender, EventArgs e)
    {
      Text = LangUtils.Translate("FormModulAdr.Caption", m_Cpu.Station);
      btnUebernehmen.Text = LangUtils.Translate("FormModulAdr.BtnOnline");
      btnOK.Text = LangUtils.Translate("m_ctrlOKButton");
      btnAbbrechen.Text = LangUtils.Translate("m_ctrlCancelButton");

      // The copy is taken under the lock on the status's module list; with no status or no
      // reported list, m_listOnline stays empty and the form works offline.
      m_Status = HwStatus.GetModulStatus(m_Cpu.Station);
      if (m_Status != null && m_Status.m_OnlineModule != null)
        lock (m_Status.m_OnlineModule)
          m_listOnline.AddRange(m_Status.m_OnlineModule);
      // One entry per reported module as "address: number", for example "17: 3", joined with
      // commas into the info text.
      List<string> gemeldet = new List<string>();
      foreach (ModulInfo mi in m_listOnline)
        gemeldet.Add(mi.io_addr + ": " + mi.nr);
      // The text key depends on whether anything was reported; the count and the joined list are
      // passed as format arguments.
      lblInfo.Text = LangUtils.Translate(m_listOnline.Count > 0 ? "FormModulAdr.InfoOnline" : "FormModulAdr.InfoOffline", m_listOnline.Count, string.Join(", ", gemeldet));
      // Take-over has nothing to match against without reported modules.
      btnUebernehmen.Enabled = m_listOnline.Count > 0;

      MsGridUtils.SetDefault(cmsGrid);
      MsGridUtils.Clear(cmsGrid);
      MsGridUtils.AddHeader(cmsGrid, LangUtils.Translate("FormModulAdr.LogAdr"), 70);
      MsGridUtils.AddHeader(cmsGrid, LangUtils.Translate("FormModulAdr.Modul"), 150);
      MsGridUtils.AddHeader(cmsGrid, LangUtils.Translate("FormModulAdr.IoAdr"), 100);
      MsGridUtils.AddHeader(cmsGrid, LangUtils.Translate("FormModulAdr.Online"), 150);
      // The modules of the station in the plant, the controller ("0") first.
      ModulStatusList module = new HwStationStatus(m_Cpu).m_ProjektModule;
      foreach (ModulStatus mi in module)
      {
        // Rows are made only for modules that have a device and whose IsBedienGeraet is false, so
        // the other modules never get an address here.
        if (mi.geraet == null || mi.geraet.IsBedienGeraet)
          continue;
        CGridRow row = new CGridRow("");
        // The tag holds the device; take-over and OK act only on rows whose tag is an XML_Geraet.
        row.tag = mi.geraet;
        AddText(row, mi.nr);
        AddText(row, mi.geraet.Name);
        CGridTextBoxCell tb = new CGridTextBoxCell();
        // An address of 0 is shown as an empty cell, so empty and 0 both mean no address.
        tb.Value = mi.geraet.io_addr_UI != 0 ? mi.geraet.io_addr_UI.ToString() : "";
        tb.tag = mi.nr;
        MsGridUtils.MakeCellReadOnly(tb, false);
        row.cells.Add(tb);
        // Placeholder for the online column; ZeigeOnline sets its text and color.
        AddText(row, "");
        cmsGrid.rows.Add(row);
        // Called only after all four cells exist, because ZeigeOnline indexes columns 2 and 3.
        ZeigeOnline(row);
      }
      cmsGrid.addDummyColumn(cmsGrid.BackColor);
      cmsGrid.extendLastColumn();
    }

    private static void AddText(CGridRow row, string strText)
    {
      CGridTextCell cell = new CGridTextCell();
      cell.Value = strText;
      row.cells.Add(cell);
    }

    /// <summary>What the station reports at the row's address: the module's number and type.</summary>
    private void ZeigeOnline(CGridRow row)
    {
      // Address 0 means none and is never looked up in the reported list.
      uint uiAdr = GpConvert.ToUInt(MsGridUtils.GetValue(row.cells[COL_IOADR]));
      ModulInfo mi = uiAdr != 0 ? m_listOnline.FindHw(uiAdr) : null;
      ((CGridTextCell)row.cells[COL_ONLINE]).Value = mi != null ? mi.nr + " / " + mi.type : (m_listOnline.Count > 0 && uiAdr != 0 ? "---" : "");
      // The match compares the reported module number with the logical number in column 0, both
      // read as integers.
      bool bPasst = mi != null && GpConvert.ToInt(mi.nr) == GpConvert.ToInt(MsGridUtils.GetValue(row.cells[0]));
      // Example: row 2 with address 17, where the station reports module 3 at 17, shows "3 / type"
      // in the warning color; module 2 at 17 would give the active color; nothing at 17 keeps the
      // read-only color.
      MsGridUtils.SetBackColor(row.cells[COL_ONLINE], mi == null ? MsGridUtils.CELL_COLOR_ReadOnly : (bPasst ? MsGridUtils.ROW_COLOR_Active : MsGridUtils.ROW_COLOR_Warning));
    }

    /// <summary>An address is a number; empty means none (0).</summary>
    private void cmsGrid_endCellEdit(object sender, CancelEventArgs e)
    {
      CGridCell cell = sender as CGridCell;
      // An edit that is already cancelled, or a cell outside a row, is left untouched.
      if (e.Cancel || cell == null || cell.parentRow == null)
        return;
      string str = MsGridUtils.GetValue(cell).Trim();
      uint ui;
      // Empty text is allowed. Anything uint.TryParse rejects, such as "-1", "abc" or
      // "4294967296", sets Cancel.
      if (str.Length > 0 && !uint.TryParse(str, out ui))
        e.Cancel = true;
    }

    private void cmsGrid_cellValueChanged(object sender, CancelEventArgs e)
    {
      // Keeps the online column and its color in step with the address being typed.
      CGridCell cell = sender as CGridCell;
      if (cell != null && cell.parentRow != null)
        ZeigeOnline(cell.parentRow);
    }

    /// <summary>Each module takes the hardware address of the reported module with its number.</summary>
    private void btnUebernehmen_Click(object sender, EventArgs e)
    {
      foreach (CGridRow row in cmsGrid.rows)
      {
        // Only rows that carry a device are filled.
        if (!(row.tag is XML_Geraet))
          continue;
        int iNr = GpConvert.ToInt(MsGridUtils.GetValue(row.cells[0]));
        // Takes the first reported module with a nonzero address whose number equals the row's
        // logical number; rows without such a module keep their current address.
        ModulInfo mi = m_listOnline.Find(m => m.io_addr_UI != 0 && GpConvert.ToInt(m.nr) == iNr);
        if (mi != null)
          MsGridUtils.SetValue(row.cells[COL_IOADR], mi.io_addr_UI.ToString());
        // Every row is re-evaluated here, whether or not its address changed.
        ZeigeOnline(row);
      }
      cmsGrid.Invalidate();
    }

    private void btnOK_Click(object sender, EventArgs e)
    {
      // Ends any open cell edit before the address cells are read below.
      cmsGrid.endEdit(true);
      // Two modules can't be one module on the bus.
      Dictionary<uint, string> belegt = new Dictionary<uint, string>();
      foreach (CGridRow row in cmsGrid.rows)
      {
        uint uiAdr = GpConvert.ToUInt(MsGridUtils.GetValue(row.cells[COL_IOADR]));
        // Address 0 is skipped, so any number of modules may have no address.
        if (uiAdr == 0 || !(row.tag is XML_Geraet))
          continue;
        if (belegt.ContainsKey(uiAdr))
        {
          // The error names the address and both logical numbers. Returning here writes nothing
          // and leaves the dialog open.
          MessageBoxSa.ShowError(LangUtils.Translate("FormModulAdr.Doppelt", uiAdr, belegt[uiAdr], MsGridUtils.GetValue(row.cells[0])));
          return;
        }
        belegt.Add(uiAdr, MsGridUtils.GetValue(row.cells[0]));
      }

      bool bGeaendert = false;
      foreach (CGridRow row in cmsGrid.rows)
      {
        XML_Geraet geraet = row.tag as XML_Geraet;
        if (geraet == null)
          continue;
        // Both sides of the comparison below are uint values formatted the same way, so rows whose
        // address did not change are skipped.
        string strAdr = GpConvert.ToUInt(MsGridUtils.GetValue(row.cells[COL_IOADR])).ToString();
        if (geraet.io_addr_UI.ToString() == strAdr)
          continue;
        // A cleared address is written as "0".
        geraet.m_PropListStd["Io_Adr"].Wert = strAdr;
        bGeaendert = true;
        // The station's status entry for the same device takes the new address, or " --- " when
        // cleared, so the next system start compares with it; this is skipped when there is no
        // status.
        if (m_Status != null)
          foreach (ModulStatus mi in m_Status.m_ProjektModule)
            if (mi.geraet == geraet)
              mi.io_addr = strAdr != "0" ? strAdr : " --- ";
      }

      Anlage anlage = Daten.CurrentProjekt;
      // The project is marked modified and saved only when at least one address changed and a
      // project is open.
      if (bGeaendert && anlage != null)
      {
        anlage.Modified = true;
        anlage.HwCfg.SaveHardwaremodell(true);
        anlage.store("Modul-Adressierung");
      }
      // Reached only after the duplicate check passed.
      DialogResult = DialogResult.OK;
      Close();
    }

    private void btnAbbrechen_Click(object sender, EventArgs e)
    {
      // Nothing is written; grid edits are discarded with the form.
      DialogResult = DialogResult.Cancel;
      Close();
    }

    /// <summary>
    /// Builds the controls by hand and wires the grid's edit events, the button handlers and Load,
    /// so FormModulAdr_Load fills the grid when the form is first shown.
    /// </summary>
    private void InitializeComponent()
    {
      lblInfo = new Label();
      cmsGrid = new CMSGrid();
      btnUebernehmen = new Button();
      btnOK = new Button();
      btnAbbrechen = new Button();
      SuspendLayout();

      lblInfo.Location = new Point(12, 9);
      lblInfo.Name = "lblInfo";
      lblInfo.Size = new Size(480, 30);

      cmsGrid.Location = new Point(12, 42);
      cmsGrid.Name = "cmsGrid";
      cmsGrid.Size = new Size(480, 300);
      cmsGrid.multiselect = false;
      cmsGrid.TabStop = false;
      cmsGrid.endCellEdit += new CancelEventHandler(cmsGrid_endCellEdit);
      cmsGrid.cellValueChanged += new CancelEventHandler(cmsGrid_cellValueChanged);

      btnUebernehmen.Location = new Point(12, 352);
      btnUebernehmen.Name = "btnUebernehmen";
      btnUebernehmen.Size = new Size(200, 24);
      btnUebernehmen.Click += new EventHandler(btnUebernehmen_Click);

      btnOK.Location = new Point(312, 352);
      btnOK.Name = "btnOK";
      btnOK.Size = new Size(85, 24);
      btnOK.Click += new EventHandler(btnOK_Click);

      btnAbbrechen.Location = new Point(407, 352);
      btnAbbrechen.Name = "btnAbbrechen";
      btnAbbrechen.Size = new Size(85, 24);
      btnAbbrechen.Click += new EventHandler(btnAbbrechen_Click);

      CancelButton = btnAbbrechen;
      ClientSize = new Size(504, 388);
      Controls.AddRange(new Control[] { lblInfo, cmsGrid, btnUebernehmen, btnOK, btnAbbrechen });
      FormBorderStyle = FormBorderStyle.FixedDialog;
      MaximizeBox = false;
      MinimizeBox = false;
      Name = "FormModulAdr";
      ShowIcon = false;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.CenterParent;
      Load += new EventHandler(FormModulAdr_Load);
      ResumeLayout(false);
      PerformLayout();
    }
  }
}
