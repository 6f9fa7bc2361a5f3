using System.Windows.Forms;

namespace SaPluginInterface
{
  /// <summary>
  /// A plug-in (a public class in a DLL of the plug-in folder whose assembly names its group with
  /// <see cref="AssemblyPlugInGroupAttribute"/>). The host is set before Initialize.
  /// </summary>
  public interface ISaPlugin
  {
    ISaPluginHost Host { get; set; }

    /// <summary>The plug-in's own control (e.g. the page it gives the shared view); null when none.</summary>
    object MainInterface { get; }

    void Initialize();

    void Dispose();

    /// <summary>
    /// Makes the view of the given kind (the first characters of the view's access string) for a
    /// plant object, at a document position and zoom; null when the kind is not the plug-in's.
    /// </summary>
    Form CreateForm(string strIdent, string strAnlage, string strID, string strXPos, string strYPos, string strScale);

    /// <summary>The plug-in's control of that class name (for the main window); null when it has none.</summary>
    Control Control(string strClassName);
  }
}
