using System.Collections;

namespace SaPluginInterface
{
  /// <summary>
  /// The dialog that hosts the editing pages of a data point or parameter (the pages come from
  /// GProFrmBacnetTypSil.dll, <see cref="IFfrmTypBacnet.FrmTyp"/>): a page tells it what changed.
  /// </summary>
  public interface IDlgEditDP
  {
    /// <summary>The working copy differs from the plant's object (true) or not.</summary>
    void ApplyButton(bool bEnable);

    /// <summary>The working copy may be taken over (false while a value is invalid).</summary>
    void OKButton(bool bEnable);

    /// <summary>The working copy changed: the other pages show it anew.</summary>
    void UpdateBACnetEditFrm();

    /// <summary>The page shows the online value of the object with that ID.</summary>
    void AdviseDP(uint uiId);
  }

  /// <summary>An editing page of a data point or parameter, hosted by an <see cref="IDlgEditDP"/>.</summary>
  public interface ISheetEditDP
  {
    /// <summary>Reads and shows the online values through the access manager (an AccessHandleDpManager).</summary>
    void UpdateOnlineValue(object accessManager);

    /// <summary>The working copy was taken over into the plant.</summary>
    void DoPostApplyButtonClick();

    void DoSelect(string strSelector);

    /// <summary>Shows the working copy anew.</summary>
    void UpdateDlgValue();

    /// <summary>The values whose plant value differs from the online value (key -> null).</summary>
    Hashtable DetectDiffDBtoOnline();
  }

  /// <summary>
  /// Where an edited object comes from: the view that shows it (<see cref="View"/>), the helper
  /// that finds its plan and controller, and the object that takes the edited values.
  /// </summary>
  public interface IGoObjectInfo
  {
    IEditDpProp View { get; }

    IDpHelper GetHelperInstance { get; }

    /// <summary>Takes over the working copy (Apply); null when nothing does.</summary>
    ISaGoUpdateWithObject GoObject { get; }
  }

  /// <summary>A view in which data points and parameters are edited (a plan, the data-point list).</summary>
  public interface IEditDpProp
  {
    /// <summary>The plan (or list) the edited object is shown in.</summary>
    IFbGraphDoc IFDoc { get; }

    /// <summary>True while the program is online with the controllers.</summary>
    bool OnlineBetrieb();

    /// <summary>The administration objects' roles the object has (bits; 0 = none).</summary>
    uint AssocByAdmin(uint uiId);
  }

  /// <summary>Takes over the edited working copy of an object (a data point, a parameter).</summary>
  public interface ISaGoUpdateWithObject
  {
    /// <summary>obj: the working copy (null: editing cancelled); false: the undo history may drop its last entry.</summary>
    bool UpdateWithObject(object obj);
  }

  /// <summary>Finds the plan and controller an object of a plan (or list) is used in.</summary>
  public interface IDpHelper
  {
    /// <summary>The ID of the controller the object runs on; 0 when none.</summary>
    uint GetIdCPU(IFbGraphDoc doc, uint uiId);

    /// <summary>The ID of the plan the object is used in.</summary>
    uint GetPlanId(IFbGraphDoc doc, uint uiId);

    /// <summary>The object's controller is a Modbus slave; null when it has none.</summary>
    bool? IsModbusSlaveCPU(IFbGraphDoc doc, uint uiId);
  }
}
