using System.Collections;

namespace SaPluginInterface
{
  /// <summary>
  /// An editing sheet of a data point or BACnet object in the dialog (<see cref="IDlgEditDP"/>).
  /// </summary>
  public interface ISheetEditDP
  {
    /// <summary>Shows the values read from the controller (accessManager: the dialog's data-point manager).</summary>
    void UpdateOnlineValue(object accessManager);
    /// <summary>The dialog took the working copy over.</summary>
    void DoPostApplyButtonClick();
    void DoSelect(string strSelector);
    /// <summary>Another sheet changed the working copy: show it again.</summary>
    void UpdateDlgValue();
    /// <summary>The features whose configured value differs from the controller's (keys: feature numbers).</summary>
    Hashtable DetectDiffDBtoOnline();
  }
}
