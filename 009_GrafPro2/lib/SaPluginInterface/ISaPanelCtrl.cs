namespace SaPluginInterface
{
  /// <summary>
  /// A panel of the main window that holds the plug-ins of one group (see PanelCfgFrm).
  /// </summary>
  public interface ISaPanelCtrl
  {
  }
}
