// Stand-in for the Windows text editor notepad.exe, written for this project: shows the text of the
// file named on the command line in a read-only window.

using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Notepad
{
  public static class Program
  {
    [STAThread]
    public static void Main(string[] args)
    {
      string strDatei = string.Join(" ", args);
      TextBox text = new TextBox
      {
        Multiline = true,
        ReadOnly = true,
        ScrollBars = ScrollBars.Both,
        WordWrap = false,
        Dock = DockStyle.Fill,
        Font = new Font(FontFamily.GenericMonospace, 9),
        Text = File.Exists(strDatei) ? File.ReadAllText(strDatei) : "",
      };
      Form form = new Form { Text = Path.GetFileName(strDatei) + " - Editor", Size = new Size(900, 600) };
      form.Controls.Add(text);
      Application.Run(form);
    }
  }
}
