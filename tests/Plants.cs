using System.Collections;
using System.IO;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro;
using Xunit;

namespace GrafPro.Tests
{
  /// <summary>The plant tests share the program's globals (Daten, Globals) and run one after another.</summary>
  [CollectionDefinition("Anlage", DisableParallelization = true)]
  public class AnlageCollection : ICollectionFixture<AnlageCollection.Aufraeumen>
  {
    /// <summary>Deletes the plants' folder after the tests.</summary>
    public sealed class Aufraeumen : System.IDisposable
    {
      public void Dispose()
      {
        if (Plants.Dir != null && Directory.Exists(Plants.Dir))
          Directory.Delete(Plants.Dir, true);
      }
    }
  }

  /// <summary>
  /// The start of the program as far as the plant jobs need it: settings, texts, libraries (Daten.InitDaten),
  /// a main window that shows nothing, and a folder of its own for the plants.
  /// </summary>
  internal static class Plants
  {
    private static bool s_bInit = false;

    /// <summary>The main window's services (status line, progress bar, PDF viewer, the open plant and
    /// the settings for the controller connections); no dialogs.</summary>
    private class AppForm : SaPluginInterface.IAppFormFunc, SaPluginInterface.IProjektDaten, IXRIRIO.E33_Utils.GrafPro.Interface.IAppForm_Base
    {
      public SaPluginInterface.IRegDaten RegDaten { get { return Registry.Daten; } }
      public string GetCurrentAnlageName() { return Daten.CurrentProjekt != null ? Daten.CurrentProjekt.Name : ""; }
      public void WriteStatusMessage(string strText) { Status = strText; }
      public void ShowExtPdfViewer(string strGroup, string strPdfFile) { PdfGroup = strGroup; PdfDatei = strPdfFile; }
      public IHwInfo GetHwInfo() { return new IXRIRIO.GrafPro.HwUtils.HwInfo(); }
      public void SetProgressBar(int iPercent) { }
      public void ResetProgressBar() { }
      /// <summary>Plan ID -> station number of the controller the plan runs on.</summary>
      public Hashtable CreateTabPlanIDtoStationNr(string strAnlagenName)
      {
        IXRIRIO.GrafPro.DataBase.Anlage anlage = Daten.GetProjekt(strAnlagenName);
        if (anlage == null) return null;
        Hashtable tab = new Hashtable();
        foreach (IXRIRIO.GrafPro.Bibliothek.CSaGProItemFbProzessModell plan in anlage.FbCfg.PM.GetAll())
          tab[(uint)plan.ID] = anlage.FbCfg.PM.StationOfPlan((uint)plan.ID);
        return tab;
      }
      public bool EditBACnetZpgmObject(uint uiId, string strName, string strDescription, ref string strEffectivePeriod,
                                       ref string strWeeklySchedule, ref string strExceptionSchedule, ref string strScheduleDefault,
                                       ref string strDateList, Hashtable tabCalendarName, Hashtable tabCalendarDateList) { return false; }
      public bool MakePDFfromCSVfile(string strTyp, string strCSVfilename, SaInterface.CSVTyp typ) { return false; }
      public bool AddWaiter(int iTypWaiter, string strName, string strText = "", string strTitle = null, System.IntPtr? hndWndCaller = null) { return true; }
      public bool RemoveWaiter(string strName, bool bRestoreHndWndCaller = true) { return true; }
      public object CopyDataObject { get; set; }
      public bool NavigateTo(uint uiID) { return false; }
      public SaPluginInterface.IDpHelper CreateDpHelper() { return null; }
      public bool SendParaToPlanStation(object obj, uint uiPlanID, uint uiTimeout, SaPluginInterface.SendParaToStation oAction, object sender) { return false; }
    }

    public static string Dir;

    /// <summary>The last status text; the last PDF shown and its viewer group.</summary>
    public static string Status, PdfGroup, PdfDatei;

    /// <summary>The file of the named plant (its folder made), as the program names it.</summary>
    public static string Datei(string strName)
    {
      Init();
      string strDir = DriveUtil.ProjektDirectoryVorlage(strName);
      DriveUtil.CreateDirectoryGP(strDir);
      return strDir + "\\" + strName + ".xml";
    }

    public static void Init()
    {
      if (s_bInit) return;
      s_bInit = true;
      Dir = Path.Combine(Path.GetTempPath(), "GrafProTests_" + System.Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(Dir);
      // a user's home has a desktop: Mono's file dialog opens there when the folder it used last (a
      // test's folder) is gone
      Directory.CreateDirectory(System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory));
      DriveUtil.SetAnlagenPfad(Dir);
      Globals.AppForm = new AppForm();
      Registry.Daten.Load(null);
      LangUtils.Init();
      Daten.InitDaten();
    }
  }
}
