using System.Drawing;

namespace SaPluginInterface
{
  /// <summary>
  /// A view (plan, hardware, ...) that a plug-in shows in the main window's tabbed area.
  /// </summary>
  public interface ISaFrmView
  {
    string AnlageName { get; }

    /// <summary>Plan or object ID the view shows.</summary>
    int ID { get; }

    /// <summary>The image of the view's tab.</summary>
    Image Image { get; }

    /// <summary>
    /// The view's key in the form manager: the first three characters give the view type (e.g.
    /// "PFB"), so a saved layout can ask the plug-ins to make the view again.
    /// </summary>
    string FrmAccessString();

    /// <summary>Position and zoom of the view's document, for a saved layout; false when the view has none.</summary>
    bool FrmRestoreInfo(ref PointF docPos, ref float fScale);

    /// <summary>The view became the active tab.</summary>
    void FrmSelected();
  }

  /// <summary>
  /// A process-view form: shown once per identifier, configuration and data sheet.
  /// </summary>
  public interface ISaFrmVisuView
  {
    string Ident { get; }
    string KonfigurationsGuid { get; }
    string DatenBlattGuid { get; }
  }

  /// <summary>
  /// A view that shows plant data and reads it again when the plant was restored.
  /// </summary>
  public interface ISaFrmData
  {
    string AnlageName { get; }
    void RestoreDataInView();
  }
}
