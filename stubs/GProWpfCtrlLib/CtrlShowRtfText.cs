// Stand-in for GProWpfCtrlLib, written for this project: the text report window, as plain Windows Forms.

using System.Drawing;
using System.Windows.Forms;

namespace GProWpfCtrlLib
{
  /// <summary>Shows a report text (RTF when it starts with "{\rtf", else plain) under a caption and heading.</summary>
  public class CtrlShowRtfText : Form
  {
    public CtrlShowRtfText(string strCaption, string strHeader, string strText)
    {
      Text = strCaption ?? "";
      Size = new Size(640, 480);
      StartPosition = FormStartPosition.CenterParent;
      ShowInTaskbar = false;
      RichTextBox rtb = new RichTextBox { Dock = DockStyle.Fill, ReadOnly = true };
      if (strText != null && strText.StartsWith("{\\rtf")) rtb.Rtf = strText; else rtb.Text = strText ?? "";
      Label header = new Label { Text = strHeader ?? "", Dock = DockStyle.Top, Height = strHeader != null && strHeader.Length > 0 ? 24 : 0 };
      Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
      Controls.Add(rtb);
      Controls.Add(header);
      Controls.Add(ok);
      AcceptButton = ok;
      CancelButton = ok;
    }
  }
}
