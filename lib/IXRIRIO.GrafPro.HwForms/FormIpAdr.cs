/*
 * Shows a small dialog to edit an IP address. DlgResult becomes OK only when the OK button closes
 * it with text that IPAddress.TryParse accepts.
 */
using System.Drawing;
using System.Net;
using System.Windows.Forms;

namespace IXRIRIO.GrafPro.HwForms
{
  /// <summary>Asks for the IP address of a controller (IpAdresse; DlgResult: OK or Cancel).</summary>
  public class FormIpAdr : Form
  {
    private readonly TextBox m_txtIp = new TextBox();

    /// <summary>
    /// DlgResult stays Cancel when the dialog is closed by Cancel, Escape or the window's close
    /// box.
    /// </summary>
    public DialogResult DlgResult = DialogResult.Cancel;

    public string IpAdresse
    {
      get { return m_txtIp.Text.Trim(); }
    }

    public FormIpAdr(string strIpAdr)
    {
      FormBorderStyle = FormBorderStyle.FixedDialog;
      StartPosition = FormStartPosition.CenterParent;
      MinimizeBox = MaximizeBox = false;
      ShowInTaskbar = false;
      ClientSize = new Size(260, 70);
      m_txtIp.Text = strIpAdr ?? "";
      m_txtIp.SetBounds(10, 10, 240, 20);
      Button ok = new Button { Text = "OK" };
      ok.SetBounds(90, 40, 75, 23);
      ok.Click += delegate
      {
        IPAddress ip;
        // Invalid text leaves the dialog open without a message; TryParse also accepts IPv6 and
        // short forms such as a lone number.
        if (!IPAddress.TryParse(IpAdresse, out ip)) return;
        DlgResult = DialogResult.OK;
        Close();
      };
      Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
      cancel.SetBounds(175, 40, 75, 23);
      Controls.AddRange(new Control[] { m_txtIp, ok, cancel });
      AcceptButton = ok;
      CancelButton = cancel;
    }
  }
}
