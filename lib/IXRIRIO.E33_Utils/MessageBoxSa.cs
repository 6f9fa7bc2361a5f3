/*
 * Shows the program's message boxes: every overload fills in defaults for caption, buttons and
 * icon and ends in the four-argument Show, which parents the box to the main window when there is
 * one. MessageBoxEx adds a choice of default button but shows its box without an owner.
 */
using System.Windows.Forms;
using IXRIRIO.E33_Utils.GrafPro;

namespace IXRIRIO.E33_Utils
{
  /// <summary>
  /// The program's message box: caption "GrafPro" unless given, owned by the main window.
  /// </summary>
  public static partial class MessageBoxSa
  {
    /// <summary>
    /// Null when Globals.AppForm is null or not an IWin32Window; the box is then shown without
    /// owner.
    /// </summary>
    private static IWin32Window Owner { get { return Globals.AppForm as IWin32Window; } }

    public static DialogResult Show(string strText)
    {
      return Show(strText, "GrafPro");
    }

    public static DialogResult Show(string strText, string strCaption)
    {
      return Show(strText, strCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
    }

    public static DialogResult Show(string strText, string strCaption, MessageBoxButtons buttons, MessageBoxIcon icon)
    {
      IWin32Window owner = Owner;
      if (owner != null)
        return MessageBox.Show(owner, strText, strCaption, buttons, icon);
      return MessageBox.Show(strText, strCaption, buttons, icon);
    }

    /// <summary>The message of an exception, as an error.</summary>
    public static DialogResult ShowException(string strText)
    {
      return ShowException(strText, "GrafPro");
    }

    public static DialogResult ShowException(string strText, string strCaption)
    {
      return Show(strText, strCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
    }

    public static DialogResult Show(string strText, string strCaption, MessageBoxButtons buttons)
    {
      // Uses no icon, unlike the one- and two-argument overloads, which show the information icon.
      return Show(strText, strCaption, buttons, MessageBoxIcon.None);
    }

    /// <summary>
    /// Same box as ShowException with the default caption: OK button and error icon.
    /// </summary>
    public static DialogResult ShowError(string strText)
    {
      return Show(strText, "GrafPro", MessageBoxButtons.OK, MessageBoxIcon.Error);
    }
  }

  /// <summary>
  /// A message box with a chosen default button.
  /// </summary>
  public partial class MessageBoxEx
  {
    public static DialogResult Show(string strText, string strCaption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defButton)
    {
      return MessageBox.Show(strText, strCaption, buttons, icon, defButton);
    }
  }
}
