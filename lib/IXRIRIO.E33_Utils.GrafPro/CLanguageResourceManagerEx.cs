namespace IXRIRIO.E33_Utils.GrafPro
{
  /// <summary>
  /// The language manager the forms subscribe to: <see cref="doUpdateLanguage"/> is raised when the
  /// program's language changes.
  /// </summary>
  public class CLanguageResourceManagerEx : IXRIRIO.ResourceManager.CLanguageResourceManager
  {
    public delegate void OnUpdateLanguage();

    public event OnUpdateLanguage doUpdateLanguage;

    internal void RaiseUpdateLanguage()
    {
      OnUpdateLanguage handler = doUpdateLanguage;
      if (handler != null)
        handler();
    }
  }
}
