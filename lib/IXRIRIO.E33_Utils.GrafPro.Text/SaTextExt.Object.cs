using Newtonsoft.Json.Linq;

namespace IXRIRIO.E33_Utils.GrafPro.Text
{
  /// <summary>
  /// A multilingual text held as an object (the JSON form of <see cref="SaTextExt"/>): named texts,
  /// each in one or more languages. A text set without a language (a translation key such as
  /// "$Betrieb") stands under the fallback language, which every language falls back to.
  /// </summary>
  public partial class SaTextExt
  {
    private JObject m_oTexts = new JObject();

    public static SaTextExt CreateFromString(string strJson)
    {
      SaTextExt text = new SaTextExt();
      text.m_oTexts = Parse(strJson);
      return text;
    }

    /// <summary>True when the named text has a text in some language.</summary>
    public bool IsDefText(string strName)
    {
      foreach (JProperty lang in m_oTexts.Properties())
      {
        JObject oLang = lang.Value as JObject;
        if (oLang != null && oLang[strName] != null && ((string)oLang[strName]).Length > 0)
          return true;
      }
      return false;
    }

    /// <summary>
    /// The named text; a non-empty strText (a translation key) is set as its text for every language.
    /// </summary>
    public SaTextExtObject.TextItem SetOrAdd(string strName, string strText)
    {
      SaTextExtObject.TextItem item = new SaTextExtObject.TextItem(m_oTexts, strName);
      if (!string.IsNullOrEmpty(strText))
        item.Set(new SaTextExtObject.TextItem.TextLangItem(GrafProDpTextProperties.FallbackLanguage, strText));
      return item;
    }

    /// <summary>The JSON form.</summary>
    public string ConvertToString()
    {
      return m_oTexts.ToString(Newtonsoft.Json.Formatting.None);
    }
  }

  /// <summary>The parts of a <see cref="SaTextExt"/>.</summary>
  public class SaTextExtObject
  {
    /// <summary>One named text of a SaTextExt.</summary>
    public class TextItem
    {
      private readonly JObject m_oTexts;
      public readonly string Name;

      internal TextItem(JObject oTexts, string strName)
      {
        m_oTexts = oTexts;
        Name = strName;
      }

      /// <summary>Sets the text in one language.</summary>
      public void Set(TextLangItem item)
      {
        JObject oLang = m_oTexts[item.Language] as JObject;
        if (oLang == null)
        {
          oLang = new JObject();
          m_oTexts[item.Language] = oLang;
        }
        oLang[Name] = item.Text ?? "";
      }

      /// <summary>A text in one language.</summary>
      public class TextLangItem
      {
        public string Language;
        public string Text;

        public TextLangItem(string strLanguage, string strText)
        {
          Language = strLanguage;
          Text = strText;
        }
      }
    }
  }

  /// <summary>The JSON texts of <see cref="SaTextExt"/> read and written on the text itself.</summary>
  public static class SaTextExtString
  {
    public static string GetFromJsonStringEx(this string strJson, string strKey, string strDefault, string strLanguage)
    {
      return SaTextExt.GetFromJsonStringEx(strJson, strKey, strDefault, strLanguage);
    }

    public static string SetInsideJsonStringEx(this string strJson, string strKey, string strValue, string strLanguage)
    {
      return SaTextExt.SetInsideJsonStringEx(strJson, strKey, strValue, strLanguage);
    }
  }
}
