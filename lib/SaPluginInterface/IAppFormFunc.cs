using System.Collections;
using System.Windows.Forms;

namespace SaPluginInterface
{
  /// <summary>
  /// What the main window does for the rest of the program: status line, progress bar, the
  /// stations of the plans, dialogs.
  /// </summary>
  public interface IAppFormFunc : IXRIRIO.E33_Utils.GrafPro.Interface.IAppForm_Base
  {
    void WriteStatusMessage(string strText);
    void SetProgressBar(int iPercent);
    void ResetProgressBar();

    /// <summary>Plan ID -> station number (uint) of the plant's plans.</summary>
    Hashtable CreateTabPlanIDtoStationNr(string strAnlagenName);

    bool EditBACnetZpgmObject(uint uiId, string strName, string strDescription, ref string strEffectivePeriod,
                              ref string strWeeklySchedule, ref string strExceptionSchedule, ref string strScheduleDefault,
                              ref string strDateList, Hashtable tabCalendarName, Hashtable tabCalendarDateList);

    bool MakePDFfromCSVfile(string strTyp, string strCSVfilename, SaInterface.CSVTyp typ);

    /// <summary>
    /// Shows a wait window (one per name, names compared in upper case) while a longer task runs;
    /// false when one of that name is already shown.
    /// </summary>
    bool AddWaiter(int iTypWaiter, string strName, string strText = "", string strTitle = null, System.IntPtr? hndWndCaller = null);

    /// <summary>Closes the wait window of that name; false when there is none.</summary>
    bool RemoveWaiter(string strName, bool bRestoreHndWndCaller = true);

    /// <summary>The plan data copied last (pasted into another plan or plant).</summary>
    object CopyDataObject { get; set; }

    /// <summary>Shows the plant object of the ID in its plan; false when it cannot be shown.</summary>
    bool NavigateTo(uint uiID);
  }

  /// <summary>
  /// The BACnet object editor (GProFrmBacnetTypSil.dll): makes the modal dialog for an object.
  /// </summary>
  public interface IFfrmTypBacnet
  {
    Form FrmModalDialogBacnetTyp(SaInterface.IBACnetGrafPro oBACnetGrafPro);

    /// <summary>The editing sheet of the object (a data point, parameter or admin object); null when none fits.</summary>
    Form FrmTyp(object obj, IDlgEditDP IFDlg, IGoObjectInfo IFinfo);

    /// <summary>The sheet of the object's external reference; null when it has none.</summary>
    Form FrmExternTyp(object obj, IDlgEditDP IFDlg, IGoObjectInfo IFinfo);
  }

  /// <summary>
  /// The function-block configuration of a plant (the plant in work and a plant read only).
  /// </summary>
  public interface IAnlageFbCfg
  {
    uint FindUniqueName(string strSearchUniqueName);
    object DP(uint uiID);
    string FullPathFromPlanID(int iIdPM);
  }
}
