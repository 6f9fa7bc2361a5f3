namespace IXRIRIO.E33_Utils.GrafPro
{
  /// <summary>
  /// An item (menu item, tab page) whose text is the text of a language key: when the language
  /// changes, the item's text is set again from <see cref="IdTalStr"/>.
  /// </summary>
  public interface I_TALString
  {
    string IdTalStr();
  }

  /// <summary>
  /// The Tag of a menu item or tab page: its language key and, beside it, the data the item carries.
  /// </summary>
  public class TALtag : I_TALString
  {
    private string m_strIdTal;

    /// <summary>The data the item carries beside its language key.</summary>
    public object Tag;

    public TALtag(string strIdTal)
      : this(null, strIdTal)
    {
    }

    public TALtag(object objTag, string strIdTal)
    {
      Tag = objTag;
      m_strIdTal = strIdTal ?? "";
    }

    public string IdTalStr()
    {
      return m_strIdTal;
    }
  }
}
