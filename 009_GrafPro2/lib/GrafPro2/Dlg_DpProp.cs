using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.Socket;
using SaPluginInterface;

namespace GrafPro2
{
  /// <summary>
  /// The properties dialog of a data point or parameter: it edits a working copy of the object on
  /// the pages the BACnet object editor (GProFrmBacnetTypSil.dll in the plug-in folder) makes for
  /// its kind (its own page and, where it has one, the page of its external references). Apply
  /// hands the working copy to its owner (<see cref="IEditDpProp.UpdateWithObject"/>); after OK the
  /// caller takes <see cref="WorkingCopy"/>. While online the pages show the values the controller
  /// has. Without the right to change (bAuthorized false) the dialog only shows.
  /// </summary>
  public class Dlg_DpProp : Form, IDlgEditDP
  {
    private GoObjectInfo m_Info;
    private IBACnet_Object m_WorkingCopy;
    private bool m_bAuthorized;
    private List<Form> m_listSeiten = new List<Form>();
    private Timer m_timerOnline = null;
    private AccessHandleDpManager m_dpManager = null;

    private TabControl tabSeiten;
    private Button btnOK;
    private Button btnAbbrechen;
    private Button btnUebernehmen;

    public Dlg_DpProp(GoObjectInfo info, IBACnet_Object obj, bool bAuthorized)
    {
      m_Info = info;
      m_WorkingCopy = obj.CreateWorkingCopy();
      m_bAuthorized = bAuthorized;
      InitializeComponent();
    }

    /// <summary>The edited copy of the object.</summary>
    public IBACnet_Object WorkingCopy
    {
      get { return m_WorkingCopy; }
    }

    private void Dlg_DpProp_Load(object sender, EventArgs e)
    {
      Text = LangUtils.Translate("Dlg_DpProp.Caption", m_WorkingCopy.Object_Name);
      btnOK.Text = LangUtils.Translate("m_ctrlOKButton");
      btnAbbrechen.Text = LangUtils.Translate("m_ctrlCancelButton");
      btnUebernehmen.Text = LangUtils.Translate("m_ctrlApplyButton");
      btnOK.Enabled = m_bAuthorized;
      btnUebernehmen.Enabled = false;

      IFfrmTypBacnet editor = SFU.GetInterfaceFromDLL("SaPluginInterface.IFfrmTypBacnet", DriveUtil.PluginPfad(), "GProFrmBacnetTypSil.dll") as IFfrmTypBacnet;
      if (editor != null)
      {
        AddSeite(editor.FrmTyp(m_WorkingCopy, this, m_Info), "GrafPro.EditDlg_Allgemein");
        // The page of the request data only for an external reference.
        if (ExternReferenceFunc.GetExternalReferenceData(m_WorkingCopy.Properties) != null)
          AddSeite(editor.FrmExternTyp(m_WorkingCopy, this, m_Info), "GrafPro.EditDlg_Extern");
      }
      if (m_listSeiten.Count == 0)
      {
        btnOK.Enabled = false;
        Label lbl = new Label();
        lbl.Dock = DockStyle.Fill;
        lbl.TextAlign = ContentAlignment.MiddleCenter;
        lbl.Text = LangUtils.Translate("Dlg_DpProp.KeinEditor");
        TabPage page = new TabPage(LangUtils.Translate("GrafPro.EditDlg_Allgemein"));
        page.Controls.Add(lbl);
        tabSeiten.TabPages.Add(page);
      }
    }

    /// <summary>Shows the editor's page inside a tab.</summary>
    private void AddSeite(Form seite, string strKey)
    {
      if (seite == null)
        return;
      TabPage page = new TabPage(LangUtils.Translate(strKey));
      seite.TopLevel = false;
      seite.FormBorderStyle = FormBorderStyle.None;
      seite.Dock = DockStyle.Fill;
      page.Controls.Add(seite);
      tabSeiten.TabPages.Add(page);
      seite.Show();
      m_listSeiten.Add(seite);
    }

    #region IDlgEditDP

    public void ApplyButton(bool bEnable)
    {
      btnUebernehmen.Enabled = bEnable && m_bAuthorized && m_Info != null && m_Info.Owner != null;
    }

    public void OKButton(bool bEnable)
    {
      btnOK.Enabled = bEnable && m_bAuthorized;
    }

    /// <summary>The pages show the working copy anew once the page that changed it is done.</summary>
    public void UpdateBACnetEditFrm()
    {
      MethodInvoker update = delegate
      {
        foreach (Form seite in m_listSeiten)
          if (seite is ISheetEditDP && !seite.IsDisposed)
            ((ISheetEditDP)seite).UpdateDlgValue();
      };
      if (IsHandleCreated)
        BeginInvoke(update);
      else
        update();
    }

    /// <summary>
    /// While online the pages read the values of their object from its controller every second
    /// (through an access manager of the controller connection).
    /// </summary>
    public void AdviseDP(uint uiId)
    {
      CpuConnectionManager mgr = CpuConnectionManager.ModulConnectionManager;
      if (m_timerOnline != null || mgr == null || !Globals.OnlineBetrieb)
        return;
      m_dpManager = mgr.CreateAccessDpManager(this);
      m_timerOnline = new Timer();
      m_timerOnline.Interval = 1000;
      m_timerOnline.Tick += delegate
      {
        foreach (Form seite in m_listSeiten)
          if (seite is ISheetEditDP && !seite.IsDisposed)
            ((ISheetEditDP)seite).UpdateOnlineValue(m_dpManager);
      };
      m_timerOnline.Start();
    }

    private void StopOnline()
    {
      if (m_timerOnline != null)
        m_timerOnline.Dispose();
      m_timerOnline = null;
      if (m_dpManager != null && CpuConnectionManager.ModulConnectionManager != null)
        CpuConnectionManager.ModulConnectionManager.DeleteAccessManager(m_dpManager);
      m_dpManager = null;
    }

    #endregion

    private void btnUebernehmen_Click(object sender, EventArgs e)
    {
      if (m_Info == null || m_Info.Owner == null)
        return;
      m_Info.Owner.UpdateWithObject(m_WorkingCopy);
      if (m_Info.GoObject != null && !ReferenceEquals(m_Info.GoObject, m_Info.Owner))
        m_Info.GoObject.UpdateWithObject(m_WorkingCopy);
      foreach (Form seite in m_listSeiten)
        if (seite is ISheetEditDP)
          ((ISheetEditDP)seite).DoPostApplyButtonClick();
      btnUebernehmen.Enabled = false;
    }

    private void btnOK_Click(object sender, EventArgs e)
    {
      DialogResult = DialogResult.OK;
      Close();
    }

    private void btnAbbrechen_Click(object sender, EventArgs e)
    {
      DialogResult = DialogResult.Cancel;
      Close();
    }

    protected override void Dispose(bool disposing)
    {
      StopOnline();
      if (disposing)
        foreach (Form seite in m_listSeiten)
          seite.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      tabSeiten = new TabControl();
      btnOK = new Button();
      btnAbbrechen = new Button();
      btnUebernehmen = new Button();
      SuspendLayout();

      tabSeiten.Location = new Point(8, 8);
      tabSeiten.Size = new Size(568, 470);
      tabSeiten.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      tabSeiten.Name = "tabSeiten";

      btnOK.Location = new Point(301, 486);
      btnOK.Size = new Size(85, 24);
      btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      btnOK.Name = "btnOK";
      btnOK.Click += new EventHandler(btnOK_Click);
      btnAbbrechen.Location = new Point(396, 486);
      btnAbbrechen.Size = new Size(85, 24);
      btnAbbrechen.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      btnAbbrechen.Name = "btnAbbrechen";
      btnAbbrechen.Click += new EventHandler(btnAbbrechen_Click);
      btnUebernehmen.Location = new Point(491, 486);
      btnUebernehmen.Size = new Size(85, 24);
      btnUebernehmen.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      btnUebernehmen.Name = "btnUebernehmen";
      btnUebernehmen.Click += new EventHandler(btnUebernehmen_Click);

      CancelButton = btnAbbrechen;
      ClientSize = new Size(584, 518);
      Controls.AddRange(new Control[] { tabSeiten, btnOK, btnAbbrechen, btnUebernehmen });
      MinimizeBox = false;
      Name = "Dlg_DpProp";
      ShowIcon = false;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.CenterParent;
      Load += new EventHandler(Dlg_DpProp_Load);
      ResumeLayout(false);
      PerformLayout();
    }
  }
}
