namespace SaPluginInterface
{
  /// <summary>
  /// The dialog that holds the editing sheets of a data point or BACnet object: the sheets switch
  /// its buttons, ask it to show their changes on the other sheets and name the data points it
  /// reads from the controller while online.
  /// </summary>
  public interface IDlgEditDP
  {
    void ApplyButton(bool bEnable);
    void OKButton(bool bEnable);
    /// <summary>The working copy changed: the other sheets show it again.</summary>
    void UpdateBACnetEditFrm();
    /// <summary>The data point's value is read from its controller while the dialog is open and online.</summary>
    void AdviseDP(uint uiIdDP);
  }
}
