using System.Collections.Generic;
using System.Windows.Forms;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.WmBibliothek;

namespace IXRIRIO.GrafPro.HwForms
{
  /// <summary>
  /// Chooses the Modbus data point (a register of a Modbus device at the controller's automation
  /// station) an admin object is linked to. Yes: the choice is in <see cref="ModbusDpktID"/> (the
  /// data point's ID, the number of its registers).
  /// </summary>
  public class FormSelectModbus : Form
  {
    private ListBox m_list = new ListBox();
    private List<ModbusDpkt> m_listDpkt = new List<ModbusDpkt>();

    public uiUnion ModbusDpktID = new uiUnion();

    /// <summary>
    /// uiObjectIdentifier: the admin object (data points linked to other objects are not offered);
    /// uiCPU: the controller; strBACnetName: the kind of the object, shown in the title.
    /// </summary>
    public FormSelectModbus(uint uiObjectIdentifier, uint uiCPU, string strBACnetName)
    {
      Text = LangUtils.Translate("GrafPro.MenueFrmModbusConfig") + " - " + strBACnetName;
      StartPosition = FormStartPosition.CenterParent;
      ClientSize = new System.Drawing.Size(420, 320);
      XML_Geraet cpu = SaHwTabUtils.FindXmlGeraet(uiCPU);
      foreach (ModbusDpkt dp in SaHwTabUtils.ModbusListe())
      {
        XML_Geraet geraet = SaHwTabUtils.FindXmlGeraet(dp.IDGeraet);
        if (cpu == null || geraet == null || geraet.IdAS != cpu.IdAS) continue;
        if (dp.IDLink != 0 && dp.IDLink != uiObjectIdentifier) continue;
        m_listDpkt.Add(dp);
        m_list.Items.Add(dp.ModulName + ": " + dp.Bezeichnung + " (" + dp.Register + ")");
        if (dp.IDLink == uiObjectIdentifier) m_list.SelectedIndex = m_list.Items.Count - 1;
      }
      m_list.Dock = DockStyle.Fill;
      m_list.DoubleClick += delegate { Take(); };
      Button btnOk = new Button() { Text = LangUtils.Translate("m_ctrlOKButton"), Dock = DockStyle.Right };
      Button btnCancel = new Button() { Text = LangUtils.Translate("m_ctrlCancelButton"), Dock = DockStyle.Right, DialogResult = DialogResult.Cancel };
      btnOk.Click += delegate { Take(); };
      Panel panel = new Panel() { Dock = DockStyle.Bottom, Height = 30 };
      panel.Controls.Add(btnOk);
      panel.Controls.Add(btnCancel);
      Controls.Add(m_list);
      Controls.Add(panel);
      CancelButton = btnCancel;
    }

    private void Take()
    {
      if (m_list.SelectedIndex < 0) return;
      ModbusDpkt dp = m_listDpkt[m_list.SelectedIndex];
      uint uiLen = dp.Options != null ? dp.Options.GetItemUInt("Len") : 0;
      ModbusDpktID = new uiUnion(dp.ID, uiLen == 0 ? 1 : uiLen);
      DialogResult = DialogResult.Yes;
    }
  }
}
