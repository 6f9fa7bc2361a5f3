using System.Collections.Generic;

namespace IXRIRIO.E33_Utils.GrafPro.Text
{
  public static partial class GrafProDpTextProperties
  {
    /// <summary>
    /// The project languages: language code of the text template (deu, eng, dk, ...) -> (in use in
    /// the project, culture code of its files, e.g. "de"). German and English are always in use.
    /// </summary>
    public static Dictionary<string, KeyValuePair<bool, string>> SupportedProjectLang = new Dictionary<string, KeyValuePair<bool, string>>
    {
      { "deu", new KeyValuePair<bool, string>(true, "de") },
      { "eng", new KeyValuePair<bool, string>(true, "en") },
    };

    /// <summary>The project languages (see <see cref="SupportedProjectLang"/>).</summary>
    public static Dictionary<string, KeyValuePair<bool, string>> EnumSupportedLanguage
    {
      get { return SupportedProjectLang; }
    }
  }
}
