using System.Drawing;
using System.Windows.Forms;
using IXRIRIO.E33_Utils.GrafPro;

namespace IXRIRIO.E33_Utils
{
  /// <summary>
  /// The start window: the program's title and a line telling what is loaded (<see cref="SplashText"/>).
  /// </summary>
  public class SplashFrm : Form
  {
    private Label m_lblTitle = new Label();
    private Label m_lblText = new Label();

    public SplashFrm()
    {
      FormBorderStyle = FormBorderStyle.None;
      StartPosition = FormStartPosition.CenterScreen;
      ShowInTaskbar = false;
      BackColor = Color.White;
      ClientSize = new Size(420, 120);
      m_lblTitle.Dock = DockStyle.Fill;
      m_lblTitle.TextAlign = ContentAlignment.MiddleCenter;
      m_lblTitle.Font = new Font(Font.FontFamily, 14f, FontStyle.Bold);
      m_lblTitle.Text = LangUtils.Translate("GrafPro.FullTitle");
      m_lblText.Dock = DockStyle.Bottom;
      m_lblText.Height = 30;
      m_lblText.TextAlign = ContentAlignment.MiddleCenter;
      Controls.Add(m_lblTitle);
      Controls.Add(m_lblText);
    }

    /// <summary>The line below the title; it is drawn at once.</summary>
    public string SplashText
    {
      get { return m_lblText.Text; }
      set
      {
        m_lblText.Text = value ?? "";
        m_lblText.Refresh();
      }
    }
  }
}
