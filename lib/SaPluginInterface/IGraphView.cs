namespace SaPluginInterface
{
  /// <summary>
  /// A plug-in's graphic view as the main window's zoom and select items drive it.
  /// </summary>
  public interface IGraphView
  {
    void ZoomIn();
    void ZoomOut();
    void ZoomToFit();
    /// <summary>Back to the original size.</summary>
    void ZoomNormal();
    /// <summary>Zoom to the selection.</summary>
    void Zoom();
    /// <summary>Zoom to a scale in percent.</summary>
    void ZoomScale(int iPercent);
    void SelectAll();
  }
}
