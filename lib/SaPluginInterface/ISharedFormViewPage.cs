using System.Drawing;
using System.Windows.Forms;

namespace SaPluginInterface
{
  /// <summary>
  /// A list page of the shared view at the bottom of the main window (schedules, calendars,
  /// BACnet objects): its tab title, image and form.
  /// </summary>
  public interface ISharedFormViewPage
  {
    string Title { get; }
    Image Image { get; }
    Form Form { get; }
  }
}
