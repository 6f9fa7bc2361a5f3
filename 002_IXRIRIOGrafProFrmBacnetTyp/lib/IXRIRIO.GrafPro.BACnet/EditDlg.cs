using System;
using System.Collections.Generic;
using System.Windows.Forms;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.Datentypen;
using IXRIRIO.GrafPro.FrmBacnetTyp;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.GrafPro.Socket;
using SaPluginInterface;

namespace IXRIRIO.GrafPro.BACnet
{
  /// <summary>
  /// The dialog that edits the BACnet object of a data point or parameter of the plant (the object
  /// a SaBACnetGrafProContainer holds; IdGPro names the data point). Its sheets are the form of the
  /// object's type (FrmEditDlg.FrmTyp) and, for an external reference (the object has the property
  /// ExternRefErw), the sheet of its request data (FrmEditDlg.FrmExternTyp); above them the BACnet
  /// object's name. The sheets change a working copy of the data point; Apply and OK take it and
  /// the name into the plant, OK closes with
  /// DialogResult.Yes, Cancel drops what was not applied.
  /// </summary>
  public class EditDlg : Form, IDlgEditDP, IGoObjectInfo, IFbGraphDoc, IDpHelper
  {
    private SaBACnetGrafProContainer m_container;
    private CSaGPItemBACnetObject m_oBACnet;
    private CSaGPItemDP m_oDP;
    private CSaGPItemDP m_oWorkingCopy;
    private List<Form> m_listSheets = new List<Form>();
    private TabControl m_tab = new TabControl();
    private Button m_btnOK = new Button();
    private Button m_btnCancel = new Button();
    private Button m_btnApply = new Button();
    private TextBox m_tbObjectName = new TextBox();
    private Timer m_timerOnline;
    private AccessHandleDpManager m_dpManager;

    /// <summary>The modal dialog for the container's object; null when no sheet fits it.</summary>
    public static Form SelectModalDialog(SaInterface.IBACnetGrafPro iFGrafPro)
    {
      return Create(iFGrafPro, true);
    }

    internal static EditDlg Create(SaInterface.IBACnetGrafPro iFGrafPro, bool bModal)
    {
      SaBACnetGrafProContainer container = iFGrafPro as SaBACnetGrafProContainer;
      CSaGPItemBACnetObject oBACnet = container == null ? null : container.WorkingCopy as CSaGPItemBACnetObject;
      Anlage anlage = Daten.CurrentProjekt;
      if (oBACnet == null || anlage == null || oBACnet.IdGPro == 0) return null;
      CSaGPItemDP oDP = anlage.FbCfg.DP(oBACnet.IdGPro) as CSaGPItemDP;
      if (oDP == null) return null;
      EditDlg dlg = new EditDlg(container, oBACnet, oDP, bModal);
      if (dlg.m_listSheets.Count > 0) return dlg;
      dlg.Dispose();
      return null;
    }

    private EditDlg(SaBACnetGrafProContainer container, CSaGPItemBACnetObject oBACnet, CSaGPItemDP oDP, bool bModal)
    {
      m_container = container;
      m_oBACnet = oBACnet;
      m_oDP = oDP;
      m_oWorkingCopy = (CSaGPItemDP)oDP.CreateWorkingCopy();

      FrmEditDlg frmTyp = new FrmEditDlg();
      AddSheet(frmTyp.FrmTyp(m_oWorkingCopy, this, this), LangUtils.Translate("GrafPro.EditDlg_Allgemein"));
      if (ExternReferenceFunc.GetExternalReferenceData(m_oWorkingCopy.Properties) != null)
        AddSheet(frmTyp.FrmExternTyp(m_oWorkingCopy, this, this), LangUtils.Translate("GrafPro.EditDlg_Extern"));

      Text = m_oWorkingCopy.Object_Name + " (" + m_oWorkingCopy.Object_Type + ")";
      ClientSize = new System.Drawing.Size(800, 460);
      MinimizeBox = false;
      ShowInTaskbar = false;
      m_tab.Dock = DockStyle.Fill;
      FlowLayoutPanel panel = new FlowLayoutPanel();
      panel.Dock = DockStyle.Bottom;
      panel.FlowDirection = FlowDirection.RightToLeft;
      panel.Height = 34;
      m_btnOK.Text = LangUtils.Translate("m_ctrlOKButton");
      m_btnCancel.Text = LangUtils.Translate("m_ctrlCancelButton");
      m_btnApply.Text = LangUtils.Translate("m_ctrlApplyButton");
      m_btnApply.Enabled = false;
      m_btnOK.AutoSize = m_btnCancel.AutoSize = m_btnApply.AutoSize = true;
      m_btnOK.Click += delegate { Apply(); DialogResult = DialogResult.Yes; };
      m_btnCancel.Click += delegate { DialogResult = DialogResult.Cancel; };
      m_btnApply.Click += delegate { Apply(); };
      if (bModal)
      {
        panel.Controls.Add(m_btnCancel);
        panel.Controls.Add(m_btnOK);
        AcceptButton = m_btnOK;
        CancelButton = m_btnCancel;
      }
      panel.Controls.Add(m_btnApply);
      Label lblObjectName = new Label { Text = LangUtils.Translate("GrafPro.EditDlg_ObjectName"), AutoSize = true, Location = new System.Drawing.Point(6, 9) };
      m_tbObjectName.Text = m_oBACnet.ObjectName;
      m_tbObjectName.SetBounds(160, 6, 300, 20);
      m_tbObjectName.TextChanged += delegate { m_btnApply.Enabled = true; };
      Panel panelName = new Panel { Dock = DockStyle.Top, Height = 32 };
      panelName.Controls.Add(lblObjectName);
      panelName.Controls.Add(m_tbObjectName);
      Controls.Add(m_tab);
      Controls.Add(panelName);
      Controls.Add(panel);
      FormClosed += delegate { StopOnline(); };
    }

    private void AddSheet(Form sheet, string strText)
    {
      if (sheet == null) return;
      sheet.TopLevel = false;
      sheet.FormBorderStyle = FormBorderStyle.None;
      sheet.Dock = DockStyle.Fill;
      TabPage page = new TabPage(strText);
      page.Controls.Add(sheet);
      m_tab.TabPages.Add(page);
      m_listSheets.Add(sheet);
      sheet.Show();
    }

    /// <summary>The sheets (the form of the object's type first).</summary>
    public List<Form> Sheets { get { return m_listSheets; } }

    /// <summary>The data point as the sheets change it.</summary>
    public IBACnet_Object WorkingCopy { get { return m_oWorkingCopy; } }

    /// <summary>
    /// Takes the working copy into the plant (a step of the plant's undo list) and tells the
    /// sheets; the controller's Modbus slave registers follow the data point.
    /// </summary>
    private void Apply()
    {
      Validate();
      if (m_oDP.UpdateWithWorkingCopy(m_oWorkingCopy) > 0)
      {
        HwInfo.UpdateModDpkt(IdCPU, (object)m_oDP);
        Daten.CurrentProjekt.store("EditBACnetObject");
      }
      if (m_oBACnet.ObjectName != m_tbObjectName.Text)
      {
        m_oBACnet.ObjectName = m_tbObjectName.Text;
        m_container.ApplyButtonUpdate();
      }
      foreach (Form sheet in m_listSheets)
        ((ISheetEditDP)sheet).DoPostApplyButtonClick();
      m_btnApply.Enabled = false;
      m_btnOK.AutoSize = m_btnCancel.AutoSize = m_btnApply.AutoSize = true;
    }

    #region IDlgEditDP

    public void ApplyButton(bool bEnable)
    {
      m_btnApply.Enabled = bEnable;
    }

    public void OKButton(bool bEnable)
    {
      m_btnOK.Enabled = bEnable;
    }

    /// <summary>The sheet being edited changed the working copy: the others show it.</summary>
    public void UpdateBACnetEditFrm()
    {
      Text = m_oWorkingCopy.Object_Name + " (" + m_oWorkingCopy.Object_Type + ")";
      for (int i = 0; i < m_listSheets.Count; i++)
        if (i != m_tab.SelectedIndex)
          ((ISheetEditDP)m_listSheets[i]).UpdateDlgValue();
    }

    /// <summary>While online the sheets get the data point's values from its controller every second.</summary>
    public void AdviseDP(uint uiIdDP)
    {
      CpuConnectionManager mgr = CpuConnectionManager.ModulConnectionManager;
      if (m_timerOnline != null || mgr == null || !OnlineBetrieb()) return;
      m_dpManager = mgr.CreateAccessDpManager(this);
      m_timerOnline = new Timer();
      m_timerOnline.Interval = 1000;
      m_timerOnline.Tick += delegate
      {
        foreach (Form sheet in m_listSheets)
          ((ISheetEditDP)sheet).UpdateOnlineValue(m_dpManager);
      };
      m_timerOnline.Start();
    }

    private void StopOnline()
    {
      if (m_timerOnline != null) m_timerOnline.Dispose();
      m_timerOnline = null;
      if (m_dpManager != null && CpuConnectionManager.ModulConnectionManager != null)
        CpuConnectionManager.ModulConnectionManager.DeleteAccessManager(m_dpManager);
      m_dpManager = null;
    }

    #endregion

    #region IGoObjectInfo, IFbGraphDoc, IDpHelper: the object's plant, controller and plan

    public IFbGraphDoc View { get { return this; } }
    public IDpHelper GetHelperInstance { get { return this; } }
    public IFbGraphDoc IFDoc { get { return this; } }
    public string NameAnlage { get { return Daten.CurrentProjekt.Name; } }

    /// <summary>The controller the BACnet object lies in.</summary>
    public uint IdCPU { get { return m_oBACnet.IdDevice; } }
    public int IdPlanPM { get { return (int)GetPlanId(this, m_oWorkingCopy.Object_Identifier); } }

    public bool OnlineBetrieb()
    {
      return m_container.OnlineBetrieb;
    }

    public uint AssocByAdmin(uint uiId)
    {
      return Daten.CurrentProjekt.FbCfg.AdminObj.AssocBy(uiId);
    }

    public uint GetIdCPU(IFbGraphDoc doc, uint uiIdDP)
    {
      return IdCPU;
    }

    /// <summary>A plan that runs on the object's controller (its station is read for the object).</summary>
    public uint GetPlanId(IFbGraphDoc doc, uint uiIdDP)
    {
      foreach (System.Collections.DictionaryEntry de in Daten.CurrentProjekt.FbCfg.PM.CreateTabPlanIDtoCpuID())
      {
        CSaGProFbProzessModell.ItemTabPlanIDtoCpuID item = de.Value as CSaGProFbProzessModell.ItemTabPlanIDtoCpuID;
        if (item != null && item.DpsID == IdCPU) return item.IdPlan;
      }
      return 0;
    }

    public bool? IsModbusSlaveCPU(IFbGraphDoc doc, uint uiIdDP)
    {
      uint uiCpu = GetIdCPU(doc, uiIdDP);
      if (uiCpu == 0) return null;
      return new HwInfo().IsModbusSlaveCPU(uiCpu);
    }

    #endregion
  }

  /// <summary>
  /// The BACnet object's editor as a window of its own (not modal): the sheets with Apply only.
  /// </summary>
  public static class EditForm
  {
    public static Form Select(SaInterface.IBACnetGrafPro iFGrafPro)
    {
      return EditDlg.Create(iFGrafPro, false);
    }
  }
}
