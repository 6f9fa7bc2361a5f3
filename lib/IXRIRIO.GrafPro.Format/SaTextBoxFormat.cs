using System.Windows.Forms;

namespace IXRIRIO.GrafPro.Format
{
  /// <summary>
  /// The input rule of a grid cell, kept as the cell's tag: which characters a text box takes, how
  /// long the text may be and how the value is written. ToString() is the cell's key.
  /// </summary>
  public abstract class SaTextBoxFormat
  {
    private readonly string m_strName;

    protected SaTextBoxFormat(string strName)
    {
      m_strName = strName ?? "";
    }

    /// <summary>0 = no limit.</summary>
    protected virtual int MaxLength { get { return 0; } }

    protected abstract bool IsAllowed(char c);

    /// <summary>Makes the edit control (a text or combo box) take only what the rule allows.</summary>
    public void InitTextBox(Control ctrl)
    {
      if (ctrl == null) return;
      if (MaxLength > 0)
      {
        if (ctrl is TextBoxBase) ((TextBoxBase)ctrl).MaxLength = MaxLength;
        else if (ctrl is ComboBox) ((ComboBox)ctrl).MaxLength = MaxLength;
      }
      ctrl.KeyPress += delegate(object sender, KeyPressEventArgs e)
      {
        if (!char.IsControl(e.KeyChar) && !IsAllowed(e.KeyChar)) e.Handled = true;
      };
    }

    /// <summary>The value as the rule writes it.</summary>
    public abstract string BuildFormattedString(string strValue);

    public override string ToString()
    {
      return m_strName;
    }
  }
}
