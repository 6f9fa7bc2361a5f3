using System.Collections;
using System.Windows.Forms;

namespace SaPluginInterface
{
  /// <summary>
  /// What the main window does for the rest of the program: status line, progress bar, the
  /// stations of the plans, dialogs.
  /// </summary>
  public interface IAppFormFunc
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
  }

  /// <summary>
  /// The BACnet object editor (GProFrmBacnetTypSil.dll): makes the modal dialog for an object.
  /// </summary>
  public interface IFfrmTypBacnet
  {
    Form FrmModalDialogBacnetTyp(object oBACnetGrafPro);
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
