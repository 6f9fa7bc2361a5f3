namespace IXRIRIO.E33_Utils.GrafPro.Interface
{
  /// <summary>
  /// What the parts ask of the main window besides IAppFormFunc: the PDF viewer and the hardware
  /// information of the plant in work.
  /// </summary>
  public interface IAppForm_Base
  {
    /// <summary>Shows the PDF file in the viewer group ("LISTE", "HW", "BACNET", "HELP", ...).</summary>
    void ShowExtPdfViewer(string strGroup, string strPdfFile);

    IHwInfo GetHwInfo();

    /// <summary>A helper that finds the plan and controller of an object of a plan.</summary>
    SaPluginInterface.IDpHelper CreateDpHelper();

    /// <summary>
    /// Writes the value of a parameter (schedule, calendar) to the station of the plan while online;
    /// false when offline or not sent.
    /// </summary>
    bool SendParaToPlanStation(object obj, uint uiPlanID, uint uiTimeout, SaPluginInterface.SendParaToStation oAction, object sender);
  }
}
