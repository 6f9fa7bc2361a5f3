using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace IXRIRIO.GrafPro.Utils
{
  /// <summary>
  /// Shows the problems of a run (a text line and the list of messages) in a window with OK.
  /// </summary>
  public class FormError : Form
  {
    public FormError(string strTitle, string strText, StringBuilder sbErrors)
    {
      Text = strTitle ?? "";
      Size = new Size(560, 360);
      StartPosition = FormStartPosition.CenterParent;
      MinimizeBox = false;
      MaximizeBox = false;

      Label label = new Label();
      label.Text = strText ?? "";
      label.Dock = DockStyle.Top;
      label.Height = 32;

      TextBox tb = new TextBox();
      tb.Multiline = true;
      tb.ReadOnly = true;
      tb.ScrollBars = ScrollBars.Both;
      tb.Dock = DockStyle.Fill;
      tb.Text = sbErrors != null ? sbErrors.ToString() : "";
      // the window opens with OK focused, not the text: the upload and export threads show it on a
      // thread of their own, and Mono's one text caret of all windows is not safe between two threads
      tb.TabStop = false;

      Button btnOK = new Button();
      btnOK.Text = "OK";
      btnOK.DialogResult = DialogResult.OK;
      btnOK.Dock = DockStyle.Bottom;
      AcceptButton = btnOK;

      Controls.Add(tb);
      Controls.Add(btnOK);
      Controls.Add(label);
    }
  }
}
