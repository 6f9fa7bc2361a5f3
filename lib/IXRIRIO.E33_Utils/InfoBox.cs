using System.Drawing;
using System.Windows.Forms;

namespace IXRIRIO.E33_Utils
{
  /// <summary>
  /// A small window without buttons that tells the user what runs; it stays until disposed.
  /// </summary>
  public class InfoBox : Form
  {
    private Label m_label = new Label();

    public InfoBox()
    {
      FormBorderStyle = FormBorderStyle.FixedToolWindow;
      StartPosition = FormStartPosition.CenterScreen;
      ShowInTaskbar = false;
      ControlBox = false;
      ClientSize = new Size(360, 70);
      m_label.Dock = DockStyle.Fill;
      m_label.TextAlign = ContentAlignment.MiddleCenter;
      Controls.Add(m_label);
    }

    public void Show(string strTitle, string strText)
    {
      Text = strTitle;
      m_label.Text = strText;
      Show();
      Refresh();
    }
  }
}
