namespace SaPluginInterface
{
  /// <summary>
  /// Where an object edited in the properties dialog (Dlg_DpProp) comes from: its owner, which
  /// takes the edited copy back (and, as <see cref="IFbGraphDoc"/>, is the view the sheets ask),
  /// the view's object that shows it, and the helper that finds its plan and controller (when
  /// none is given, the main window makes one, see <see cref="ISaPluginHost.CreateDpHelper"/>).
  /// </summary>
  public class GoObjectInfo : IGoObjectInfo
  {
    private IEditDpProp m_Owner;
    private ISaGoUpdateWithObject m_GoObject;
    private IDpHelper m_Helper;

    public GoObjectInfo(IEditDpProp gDataPropOwner, ISaGoUpdateWithObject goTemp, IDpHelper gDps)
    {
      m_Owner = gDataPropOwner;
      m_GoObject = goTemp;
      m_Helper = gDps;
    }

    /// <summary>The owner of the edited object.</summary>
    public IEditDpProp Owner
    {
      get { return m_Owner; }
    }

    /// <summary>The view's object that shows the edited object.</summary>
    public ISaGoUpdateWithObject GoObject
    {
      get { return m_GoObject; }
    }

    public IFbGraphDoc View
    {
      get { return m_Owner as IFbGraphDoc; }
    }

    public IDpHelper GetHelperInstance
    {
      get
      {
        if (m_Helper == null && IXRIRIO.E33_Utils.GrafPro.Globals.AppForm != null)
          m_Helper = IXRIRIO.E33_Utils.GrafPro.Globals.AppForm.CreateDpHelper();
        return m_Helper;
      }
    }
  }
}
