namespace SaPluginInterface
{
  /// <summary>
  /// The start window with a line of text; plug-ins show what they load in it.
  /// </summary>
  public interface ISplashWindow
  {
    void ShowSplash(string strText);
    void HideSplash();
  }
}
