using Northwoods.Go;

namespace IXRIRIO.GrafPro.GoObjects
{
  /// <summary>The owner of a data-point dialog: takes the object the dialog hands back (null: cancelled).</summary>
  public interface IEditDpProp
  {
    /// <summary>false: the last history entry may be dropped.</summary>
    bool UpdateWithObject(object obj);
  }

  /// <summary>The view of the objects a dialog edits: removes one, finds the drawing of a parameter connection.</summary>
  public interface ISaGoUpdateWithObject
  {
    void RemoveObj(GoObject obj);
    GoObject GetSaParameterObject(uint uiID, string strSequence);
  }

  /// <summary>The program's help for data-point dialogs of the views (SaPluginInterface.ISaPluginHost.CreateDpHelper).</summary>
  public interface IDpHelper
  {
  }

  public static class Helper
  {
    /// <summary>The program's data-point helper.</summary>
    public class DpHelper : IDpHelper
    {
    }
  }

  /// <summary>What a data-point dialog works with: the owner it reports to, the view and the helper.</summary>
  public class GoObjectInfo
  {
    public readonly IEditDpProp DataPropOwner;
    public readonly ISaGoUpdateWithObject GoTemp;
    public readonly IDpHelper Dps;

    public GoObjectInfo(IEditDpProp dataPropOwner, ISaGoUpdateWithObject goTemp, IDpHelper dps)
    {
      DataPropOwner = dataPropOwner;
      GoTemp = goTemp;
      Dps = dps;
    }
  }
}
