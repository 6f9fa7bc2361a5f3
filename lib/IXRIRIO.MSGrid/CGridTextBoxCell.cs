using System.Windows.Forms;

namespace IXRIRIO.MSGrid
{
  /// <summary>
  /// A text cell the user edits in a text box.
  /// </summary>
  public class CGridTextBoxCell : CGridTextCell
  {
    internal override Control CreateEditor()
    {
      TextBox tb = new TextBox();
      tb.Text = Value;
      tb.TextAlign = m_Align;
      return tb;
    }

    internal override void ReadEditor(Control ctrl)
    {
      Value = ctrl.Text;
    }
  }
}
