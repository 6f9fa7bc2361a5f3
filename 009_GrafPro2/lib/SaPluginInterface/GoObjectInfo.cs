namespace SaPluginInterface
{
  /// <summary>
  /// Where an object edited in <c>Dlg_DpProp</c> comes from: the view it is edited in, the object
  /// that takes the edited values and the helper that finds its plan and controller (when none is
  /// given, the main window makes one, see <see cref="ISaPluginHost.CreateDpHelper"/>).
  /// </summary>
  public class GoObjectInfo : IGoObjectInfo
  {
    private IEditDpProp m_View;
    private ISaGoUpdateWithObject m_GoObject;
    private IDpHelper m_Helper;

    public GoObjectInfo(IEditDpProp gDataPropOwner, ISaGoUpdateWithObject goTemp, IDpHelper gDps)
    {
      m_View = gDataPropOwner;
      m_GoObject = goTemp;
      m_Helper = gDps;
    }

    public IEditDpProp View
    {
      get { return m_View; }
    }

    public ISaGoUpdateWithObject GoObject
    {
      get { return m_GoObject; }
    }

    public IDpHelper GetHelperInstance
    {
      get
      {
        if (m_Helper == null && IXRIRIO.E33_Utils.GrafPro.Globals.AppForm is ISaPluginHost)
          m_Helper = ((ISaPluginHost)IXRIRIO.E33_Utils.GrafPro.Globals.AppForm).CreateDpHelper();
        return m_Helper;
      }
    }
  }
}
