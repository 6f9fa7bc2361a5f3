using System.Drawing;
using System.Windows.Forms;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.Socket;

namespace IXRIRIO.GrafPro.HwForms
{
  /// <summary>
  /// The state of the program's connections to the controllers (the connection manager's
  /// statistics), opened for one station from the test functions of the system start.
  /// </summary>
  public class HwKommunikation : Form
  {
    public readonly uint Station;

    public HwKommunikation(uint uiStation)
    {
      Station = uiStation;
      Text = LangUtils.Translate("GrafPro.FullTitle") + " - Station " + uiStation;
      Size = new Size(600, 400);
      StartPosition = FormStartPosition.CenterParent;
      ShowInTaskbar = false;
      ModulConnectionManager mgr = Globals.ModulConnectionManager as ModulConnectionManager;
      TextBox txt = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill, Font = new Font(FontFamily.GenericMonospace, 9f) };
      txt.Text = mgr == null ? "" : mgr.CreateStatistik().Replace("\n", "\r\n");
      Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
      Controls.Add(txt);
      Controls.Add(ok);
      AcceptButton = ok;
      CancelButton = ok;
    }
  }
}
