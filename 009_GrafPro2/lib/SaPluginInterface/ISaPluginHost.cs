namespace SaPluginInterface
{
  /// <summary>
  /// What a plug-in's host (the main window or one of its panels) gives the plug-in.
  /// </summary>
  public interface ISaPluginHost
  {
    /// <summary>The window the plug-in docks its contents into.</summary>
    IMainForm IFMainForm { get; }

    /// <summary>A message of the plug-in to its host.</summary>
    void Feedback(string Feedback, ISaPlugin Plugin);
  }
}
