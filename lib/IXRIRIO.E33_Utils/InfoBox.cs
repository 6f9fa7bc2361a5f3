using System;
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

    /// <summary>
    /// Shows the box for some seconds with a Cancel button: Cancel when the user pressed it, OK
    /// when the time ran out.
    /// </summary>
    public DialogResult Show(string strTitle, string strText, int iSeconds)
    {
      Text = strTitle;
      m_label.Text = strText;
      Button btnCancel = new Button();
      btnCancel.Text = IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("m_ctrlCancelButton");
      btnCancel.DialogResult = DialogResult.Cancel;
      btnCancel.Dock = DockStyle.Bottom;
      Controls.Add(btnCancel);
      CancelButton = btnCancel;
      ClientSize = new Size(ClientSize.Width, ClientSize.Height + btnCancel.Height);
      System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
      timer.Interval = Math.Max(1, iSeconds) * 1000;
      timer.Tick += delegate { timer.Stop(); DialogResult = DialogResult.OK; };
      timer.Start();
      DialogResult res = ShowDialog();
      timer.Dispose();
      return res;
    }
  }
}
