namespace SaPluginInterface
{
  /// <summary>
  /// What a panel does with a plug-in's docked content the next time the panel is shown.
  /// </summary>
  public class PanelPluginState
  {
    public enum NextPluginState
    {
      None,
      /// <summary>Show the content.</summary>
      Show,
      /// <summary>Hide the content.</summary>
      Hide,
      /// <summary>The plug-in is called first; the content's state is left as it is.</summary>
      NextPluginCall,
    }

    public NextPluginState NextState { get; private set; }

    /// <summary>The unique name of the plug-in's content ("Name:GUID").</summary>
    public string PluginUniqueName { get; private set; }

    public PanelPluginState(NextPluginState state, string strPluginUniqueName)
    {
      NextState = state;
      PluginUniqueName = strPluginUniqueName ?? "";
    }
  }
}
