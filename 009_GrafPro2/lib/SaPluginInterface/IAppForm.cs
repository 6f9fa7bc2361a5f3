using System.Collections;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Common;

namespace SaPluginInterface
{
  /// <summary>
  /// The main window as the plug-ins see it: its style and menus.
  /// </summary>
  public interface IAppForm
  {
    VisualStyle GProStyle { get; }

    MenuStrip MainMenu { get; }

    /// <summary>Fills the table (menu text key -> null) with the menu items of those keys.</summary>
    void FindTopMenus(Hashtable tabMC);
  }
}
