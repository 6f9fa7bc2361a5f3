using System;
using System.Drawing;
using System.Windows.Forms;

namespace IXRIRIO.E33_Utils
{
  /// <summary>
  /// A window that asks the user to wait while a longer task runs; it is shown at once and stays
  /// until <see cref="Stop"/>. The window that was active before can be activated again.
  /// </summary>
  public class WaitWindowEx
  {
    private Form m_frm = new Form();
    private Label m_lblText = new Label();
    private IntPtr? m_hndWndCaller;

    /// <param name="strImage">Name of an image shown beside the text ("" for none)</param>
    /// <param name="strTitle">Title of the window</param>
    /// <param name="strText">Text telling what runs</param>
    /// <param name="hndWndCaller">The window to activate again when the wait is over</param>
    public WaitWindowEx(string strImage, string strTitle, string strText, IntPtr? hndWndCaller)
    {
      m_hndWndCaller = hndWndCaller;
      m_frm.FormBorderStyle = FormBorderStyle.FixedToolWindow;
      m_frm.StartPosition = FormStartPosition.CenterScreen;
      m_frm.ShowInTaskbar = false;
      m_frm.ControlBox = false;
      m_frm.TopMost = true;
      m_frm.ClientSize = new Size(380, 80);
      m_frm.Text = strTitle ?? "";
      m_lblText.Dock = DockStyle.Fill;
      m_lblText.TextAlign = ContentAlignment.MiddleCenter;
      m_lblText.Text = strText ?? "";
      m_frm.Controls.Add(m_lblText);
      if (!string.IsNullOrEmpty(strImage))
      {
        PictureBox pb = new PictureBox();
        pb.Image = ImageLib.GetInstanceImage(strImage);
        pb.SizeMode = PictureBoxSizeMode.CenterImage;
        pb.Dock = DockStyle.Left;
        pb.Width = 48;
        m_frm.Controls.Add(pb);
      }
      m_frm.Show();
      m_frm.Refresh();
    }

    public void SetText(string strText)
    {
      m_lblText.Text = strText ?? "";
      m_lblText.Refresh();
    }

    /// <summary>Closes the window; the caller's window is activated again when asked.</summary>
    public void Stop(bool bRestoreHndWndCaller)
    {
      m_frm.Close();
      m_frm.Dispose();
      if (bRestoreHndWndCaller && m_hndWndCaller.HasValue)
      {
        Form caller = Control.FromHandle(m_hndWndCaller.Value) as Form;
        if (caller != null && !caller.IsDisposed)
          caller.Activate();
      }
    }
  }

  /// <summary>
  /// The program's windows.
  /// </summary>
  public static class WndFrmHelper
  {
    /// <summary>The handle of the program's active window; none when no window of the program is active.</summary>
    public static IntPtr? GetActiveWindow()
    {
      Form frm = Form.ActiveForm;
      if (frm == null) return null;
      return frm.Handle;
    }
  }
}
