/*
 * Shows a caption, a bold heading and read-only text in a dialog centred on its parent, closed by
 * one OK button.
 */
using System.Drawing;
using System.Windows.Forms;

namespace IXRIRIO.GrafPro.SharedDlg
{
  /// <summary>
  /// Shows a report: a caption, a heading and the text (RTF when it starts with "{\rtf", else plain).
  /// </summary>
  public class FormShowRTF : Form
  {
    public FormShowRTF(string strCaption, string strHeader, string strText)
    {
      Text = strCaption ?? "";
      Size = new Size(640, 480);
      StartPosition = FormStartPosition.CenterParent;
      MinimizeBox = false;
      ShowInTaskbar = false;
      RichTextBox rtb = new RichTextBox { Dock = DockStyle.Fill, ReadOnly = true };
      // Only text that begins with the RTF header goes in as RTF; null or other text shows as
      // plain.
      if (strText != null && strText.StartsWith("{\\rtf"))
        rtb.Rtf = strText;
      else
        rtb.Text = strText ?? "";
      Label header = new Label { Text = strHeader ?? "", Dock = DockStyle.Top, AutoSize = false, Height = 24, Font = new Font(Font, FontStyle.Bold) };
      Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
      // Added first, the fill box lets the heading and button claim their edges before it takes
      // the rest.
      Controls.Add(rtb);
      Controls.Add(header);
      Controls.Add(ok);
      // Enter and Escape both close the dialog with DialogResult.OK.
      AcceptButton = ok;
      CancelButton = ok;
    }
  }
}
