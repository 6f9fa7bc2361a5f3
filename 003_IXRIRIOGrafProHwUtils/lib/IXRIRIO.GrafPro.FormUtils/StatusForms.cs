using System.Drawing;
using System.Windows.Forms;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.HwUtils;

namespace IXRIRIO.GrafPro.FormUtils
{
  /// <summary>
  /// The section FEHLER of a controller's status: one item per error it holds; the item SPERRE
  /// (not 0) says the controller blocks changes.
  /// </summary>
  public class StatusErrorSection
  {
    private readonly SaProperty m_section;

    public StatusErrorSection(SaProperty section)
    {
      m_section = section;
    }

    /// <summary>The number of errors the section holds.</summary>
    public int CountError()
    {
      if (m_section == null) return 0;
      return m_section.Items.FindAll(item => item.Bezeichnung != "SPERRE").Count;
    }

    /// <summary>True when the controller blocks changes.</summary>
    public bool IsCpuBlocked
    {
      get { return m_section != null && GpConvert.ToBool(m_section.GetItemString("SPERRE")); }
    }
  }

  /// <summary>Shows the status a controller reported (every section with its items).</summary>
  public class FrmDetailStatus : Form
  {
    public FrmDetailStatus(HwStationStatus status)
    {
      Text = LangUtils.Translate("GrafPro.FullTitle") + " - Station " + (status.m_Cpu != null ? status.m_Cpu.Station.ToString() : "");
      Size = new Size(560, 520);
      StartPosition = FormStartPosition.CenterParent;
      ShowInTaskbar = false;
      TextBox txt = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill, Font = new Font(FontFamily.GenericMonospace, 9f) };
      StrList list = status.PropList != null ? status.PropList.ToStrList_WithExtraLineAfterSection() : new StrList();
      list.Trenner = "\r\n";
      txt.Text = list.ToString();
      Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
      Controls.Add(txt);
      Controls.Add(ok);
      AcceptButton = ok;
      CancelButton = ok;
    }
  }
}
