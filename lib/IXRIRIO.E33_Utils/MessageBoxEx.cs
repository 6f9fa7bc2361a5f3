using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IXRIRIO.E33_Utils.GrafPro;

namespace IXRIRIO.E33_Utils
{
  /// <summary>
  /// A message box with buttons of its own texts (<see cref="SetButtons"/>, <see cref="Show()"/>
  /// gives the number of the button chosen), or with a check box under the text (e.g. "for all").
  /// </summary>
  public partial class MessageBoxEx
  {
    private readonly string m_strText;
    private readonly string m_strCaption;
    private string[] m_arrButtons = new string[] { "OK" };

    public MessageBoxEx(string strText, string strCaption)
    {
      m_strText = strText ?? "";
      m_strCaption = strCaption ?? "";
    }

    /// <summary>The texts of the buttons, from the left.</summary>
    public void SetButtons(params string[] arrTexts)
    {
      m_arrButtons = arrTexts;
    }

    /// <summary>Shows the box; the number of the button chosen (from 0), -1 when it was closed otherwise.</summary>
    public int Show()
    {
      int iChosen = -1;
      using (Form frm = CreateForm(m_strText, m_strCaption, MessageBoxIcon.Question, null))
      {
        FlowLayoutPanel panel = (FlowLayoutPanel)frm.Controls["buttons"];
        for (int i = m_arrButtons.Length - 1; i >= 0; i--)
        {
          int iNr = i;
          Button btn = new Button { Text = m_arrButtons[i], AutoSize = true };
          btn.Click += delegate { iChosen = iNr; frm.Close(); };
          panel.Controls.Add(btn);
        }
        frm.ShowDialog(Globals.AppForm as IWin32Window);
      }
      return iChosen;
    }

    /// <summary>
    /// A message box with a check box (text: the language key strCheckText) under the text;
    /// bChecked gives its start state and takes the state it was left in.
    /// </summary>
    public static DialogResult Show(string strText, string strCaption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defButton, string strCheckText, ref bool bChecked)
    {
      DialogResult res = DialogResult.Cancel;
      CheckBox chk = new CheckBox { Text = LangUtils.Translate(strCheckText), Checked = bChecked, AutoSize = true };
      using (Form frm = CreateForm(strText, strCaption, icon, chk))
      {
        FlowLayoutPanel panel = (FlowLayoutPanel)frm.Controls["buttons"];
        DialogResult[] results;
        switch (buttons)
        {
          case MessageBoxButtons.OKCancel: results = new[] { DialogResult.Cancel, DialogResult.OK }; break;
          case MessageBoxButtons.YesNo: results = new[] { DialogResult.No, DialogResult.Yes }; break;
          case MessageBoxButtons.YesNoCancel: results = new[] { DialogResult.Cancel, DialogResult.No, DialogResult.Yes }; break;
          case MessageBoxButtons.RetryCancel: results = new[] { DialogResult.Cancel, DialogResult.Retry }; break;
          case MessageBoxButtons.AbortRetryIgnore: results = new[] { DialogResult.Ignore, DialogResult.Retry, DialogResult.Abort }; break;
          default: results = new[] { DialogResult.OK }; break;
        }
        int iDefault = results.Length - 1 - (defButton == MessageBoxDefaultButton.Button2 ? 1 : defButton == MessageBoxDefaultButton.Button3 ? 2 : 0);
        for (int i = 0; i < results.Length; i++)
        {
          Button btn = new Button { Text = results[i].ToString(), DialogResult = results[i], AutoSize = true };
          panel.Controls.Add(btn);
          if (i == iDefault)
          {
            frm.AcceptButton = btn;
            // the default button has the focus: Enter answers it
            frm.ActiveControl = btn;
          }
          if (results[i] == DialogResult.Cancel || results.Length == 1) frm.CancelButton = btn;
        }
        res = frm.ShowDialog(Globals.AppForm as IWin32Window);
        bChecked = chk.Checked;
      }
      return res;
    }

    private static Form CreateForm(string strText, string strCaption, MessageBoxIcon icon, Control extra)
    {
      Form frm = new Form
      {
        Text = strCaption,
        FormBorderStyle = FormBorderStyle.FixedDialog,
        StartPosition = FormStartPosition.CenterParent,
        MinimizeBox = false,
        MaximizeBox = false,
        ShowInTaskbar = false,
        AutoSize = true,
        AutoSizeMode = AutoSizeMode.GrowAndShrink,
        Padding = new Padding(10),
      };
      FlowLayoutPanel buttons = new FlowLayoutPanel { Name = "buttons", Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
      frm.Controls.Add(buttons);
      if (extra != null)
      {
        extra.Dock = DockStyle.Bottom;
        frm.Controls.Add(extra);
      }
      Label label = new Label { Text = strText, AutoSize = true, MaximumSize = new Size(500, 0), Dock = DockStyle.Top, Padding = new Padding(0, 0, 0, 10) };
      frm.Controls.Add(label);
      // Mono sizes an auto-sized form without the width of its docked controls and wraps no label text: the box is sized when shown
      frm.Load += delegate
      {
        label.AutoSize = frm.AutoSize = false;
        Size text = TextRenderer.MeasureText(strText, label.Font, label.MaximumSize, TextFormatFlags.WordBreak);
        label.Height = text.Height + label.Padding.Vertical;
        frm.ClientSize = new Size(frm.Controls.Cast<Control>().Max(c => c == label ? text.Width : c.PreferredSize.Width), frm.Controls.Cast<Control>().Sum(c => c.Height)) + frm.Padding.Size;
      };
      return frm;
    }
  }
}
