using System.Windows.Forms;
using IXRIRIO.E33_Utils.GrafPro;

namespace IXRIRIO.ResourceManager
{
  /// <summary>
  /// The program's texts in the current language (<c>Manager["key"]</c>), and the texts of a form's
  /// controls: a control named "m_ctrl..." shows the text of its name as language key.
  /// </summary>
  public class CLanguageResourceManager : LangUtilsTexte
  {
    public CLanguageResourceManager()
      : base(null)
    {
    }

    /// <summary>
    /// Sets the text of every control of the form (at any depth) whose name starts with "m_ctrl"
    /// and is a key of the language file; other controls keep their text.
    /// </summary>
    public void initForm(Control ctrl)
    {
      if (ctrl == null) return;
      foreach (Control c in ctrl.Controls)
      {
        if (c.Name != null && c.Name.StartsWith("m_ctrl") && LangUtils.IsDefTranslate(c.Name))
          c.Text = LangUtils.Translate(c.Name);
        initForm(c);
      }
    }
  }
}
