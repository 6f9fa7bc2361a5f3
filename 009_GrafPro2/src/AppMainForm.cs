/*
 * Keeps the main form's language lists, licence state, navigation menu and IO-name sync up to
 * date. Language keys come from the "deu" column onward in XML tables under
 * DriveUtil.LanguagePfad(), and German plus English are used whenever a file has no "Strings"
 * table or no "deu" column. Licence installation copies a chosen file to GrafPro.lic in the start
 * directory and then re-reads it into the Globals.Lic* fields, after which the window title is
 * refreshed. EaChanged carries IO name changes for one CPU into function blocks and BACnet data
 * points of Daten.CurrentProjekt, stores the project once if anything changed, and shows all
 * collected messages in one dialog.
 */
#region Using directives

using System;
using System.IO;
using System.Text;
using System.Net.Sockets;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Drawing.Drawing2D;
using System.Security;
using System.Windows.Forms;

using Northwoods.Go;
using ICSharpCode.SharpZipLib.Zip;

using SaPluginInterface;
using GP_Main = IXRIRIO.GrafPro;

using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.GrafPro.SharedDlg;

using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.E33_Utils.GrafPro.Interface;
using IXRIRIO.E33_Utils.GrafPro.Text;
using IXRIRIO.E33_Utils.EventLog;
using IXRIRIO.E33_Utils.Trace;

using SA_GProManageDpLib;

using IXRIRIO.GrafPro.Properties;
using IXRIRIO.GrafPro.SymTab;
using System.Runtime.InteropServices;

#endregion

namespace GrafPro2
{
  using SA_GProManageDpLib;

  /// <summary>
  /// Class for GrafPro2 AppMainForm
  /// </summary>
  public partial class AppMainForm : Form, IEventLogNotiy, IMessengerNotify, IProjektDaten, ISaPluginHost, IAppForm, IAppForm_Base, IAppFormFunc, ISplashWindow, SaErrorMessageBox.IFrmGpErrorText
  {
    #region Controls

    private System.Windows.Forms.StatusStrip statusStrip;
    private System.Windows.Forms.ToolStrip toolStrip;
    private System.Windows.Forms.ToolStripButton toolBtnToggleModell;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    private System.Windows.Forms.ToolStripButton toolBtnZoom;
    private System.Windows.Forms.ToolStripButton toolBtnZoomToFit;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
    private System.Windows.Forms.ToolStripButton toolBtnZoomIn;
    private System.Windows.Forms.ToolStripButton toolBtnZoomOut;
    private System.Windows.Forms.ToolStripButton toolBtnZoomToOrg;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
    private System.Windows.Forms.ToolStripButton toolSplitBtnUndo;
    private System.Windows.Forms.ToolStripButton toolSplitBtnRedo;
    private System.Windows.Forms.ToolStripStatusLabel toolStripStatusMsg;
    private System.Windows.Forms.ToolStripStatusLabel toolStripStatusUndoManager;
    private System.Windows.Forms.ToolStripButton toolBtnSaveProject;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
    private System.Windows.Forms.MenuStrip menuStripTop;
    private System.Windows.Forms.HelpProvider helpProvider1;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
    private System.Windows.Forms.ToolStripButton toolBtnToggleOnline;
    private System.Windows.Forms.ToolStripLabel toolStripSignalOnline;
    private System.Windows.Forms.ToolStripLabel toolStripSignalOnlineEx;
    private System.Windows.Forms.ToolStripButton toolBtnSysStart;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
    private System.Windows.Forms.ToolStripSplitButton toolStripSplitButtonNavigate;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
    private System.Windows.Forms.ToolStripStatusLabel toolStripError;
    private System.Windows.Forms.ToolStripLabel toolStripSignalOnlineEx1;
    private System.Windows.Forms.ToolStripButton toolBtnRefresh;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
    private System.Windows.Forms.ToolStripButton toolBtnConsistencyCheck;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
    private System.Windows.Forms.ToolStripProgressBar toolStripProgressBar;
    private System.Windows.Forms.ToolStripButton toolBtnDatenpunkte;
    private System.Windows.Forms.Label labelTestVersion;

    #endregion

    #region Structures

    #endregion

    #region RtlGetVersion
    
    /// <summary>
    /// RtlGetVersion
    /// </summary>
    /// <param name="versionInfo"></param>
    /// <returns></returns>
    [DllImport("ntdll.dll", SetLastError = true)]
    [SecurityCritical]
    internal static extern bool RtlGetVersion(ref OSVERSIONINFOEX versionInfo);

    #endregion

    #region UILanguages

    /// <summary>
    /// Creates the supported UI languages.
    /// </summary>
    /// <returns></returns>
    private Dictionary<string, string> CreateSupportedUILanguages()
    {
      // Maps each UI language column name to its translation key, e.g. column "eng" gives
      // "GrafPro.Lang.eng".
      Dictionary<string, string> dicDefSupportedLanguage = new Dictionary<string, string>();

      string strFileName = DriveUtil.LanguagePfad() + "\\" + "GrafProLang.xml";

      // Template-Text-Datei einlesen
      DataSet dsLanguage = new DataSet("dsGPLanguages");
      // DataSet.ReadXml raises an exception for a missing or unreadable file; this method does not
      // catch it, so it reaches the caller.
      dsLanguage.ReadXml(strFileName);

      // An XML file without any table falls back to the two built-in languages, German and
      // English.
      if (dsLanguage.Tables.Count == 0)
      {
        dicDefSupportedLanguage.Add("deu", "GrafPro.Lang.deu");
        dicDefSupportedLanguage.Add("eng", "GrafPro.Lang.eng");
        return dicDefSupportedLanguage;
      }

      // DataTableCollection.IndexOf returns -1 when there is no table named "Strings", which takes
      // the same fallback.
      int idxTable = dsLanguage.Tables.IndexOf("Strings");

      if (idxTable == -1)
      {
        dicDefSupportedLanguage.Add("deu", "GrafPro.Lang.deu");
        dicDefSupportedLanguage.Add("eng", "GrafPro.Lang.eng");
        return dicDefSupportedLanguage;
      }

      // The "deu" column marks where the language columns begin; columns before it are skipped.
      // For columns [Key, deu, eng, dk] the start is 1, giving deu, eng and dk.
      int iLangStart = dsLanguage.Tables[idxTable].Columns.IndexOf("deu");
      if (iLangStart == -1)
      {
        dicDefSupportedLanguage.Add("deu", "GrafPro.Lang.deu");
        dicDefSupportedLanguage.Add("eng", "GrafPro.Lang.eng");
        return dicDefSupportedLanguage;
      }
      for (int am = iLangStart; am < dsLanguage.Tables[idxTable].Columns.Count; am++)
      {
        string strLangName = dsLanguage.Tables[idxTable].Columns[am].ColumnName;
        // DataTable column names are unique, so Add cannot meet a duplicate key here.
        dicDefSupportedLanguage.Add(strLangName, "GrafPro.Lang." + strLangName);
      }

      return dicDefSupportedLanguage;
    }

    #endregion

    #region ProjectLanguages

    /// <summary>
    /// Creates the supported project languages.
    /// </summary>
    private void CreateSupportedProjectLanguages()
    {
      // The key is the template column name; the value pairs a flag saying whether the language is
      // active with the culture code used for it.
      Dictionary<string, KeyValuePair<bool, string>> dicDefSupportedLanguage = new Dictionary<string, KeyValuePair<bool, string>>();

      // Project languages come from a separate template file, read with the same table and column
      // rules as the UI language list.
      string strFileName = DriveUtil.LanguagePfad() + "\\" + "GrafProLangTemplate.xml";

      // Template-Text-Datei einlesen
      DataSet dsLanguage = new DataSet("dsGPTextTempl");
      dsLanguage.ReadXml(strFileName);

      if (dsLanguage.Tables.Count == 0)
      {
        CreateStandardProjectLanguages(dicDefSupportedLanguage);
        return;
      }

      int idxTable = dsLanguage.Tables.IndexOf("Strings");

      if (idxTable == -1)
      {
        CreateStandardProjectLanguages(dicDefSupportedLanguage);
        return;
      }

      int iLangStart = dsLanguage.Tables[idxTable].Columns.IndexOf("deu");
      if (iLangStart == -1)
      {
        CreateStandardProjectLanguages(dicDefSupportedLanguage);
        return;
      }
      for (int am = iLangStart; am < dsLanguage.Tables[idxTable].Columns.Count; am++)
      {
        // deu and eng are always active. The column "dk" is stored under culture code "da" and is
        // checked against "da". Any other column uses its own name as both key and code, e.g. "fr"
        // with $SelectedLanguages "da;fr" gives (true, "fr").
        if (dsLanguage.Tables[idxTable].Columns[am].ColumnName == "deu")
          dicDefSupportedLanguage.Add("deu", new KeyValuePair<bool, string>(true, "de"));
        else if (dsLanguage.Tables[idxTable].Columns[am].ColumnName == "eng")
          dicDefSupportedLanguage.Add("eng", new KeyValuePair<bool, string>(true, "en"));
        else if (dsLanguage.Tables[idxTable].Columns[am].ColumnName == "dk")
        {
          dicDefSupportedLanguage.Add("dk", new KeyValuePair<bool, string>(HasProjectLanguage("da"), "da"));
        }
        else
        {
          string strLangName = dsLanguage.Tables[idxTable].Columns[am].ColumnName;
          dicDefSupportedLanguage.Add(strLangName, new KeyValuePair<bool, string>(HasProjectLanguage(strLangName), strLangName));
        }
      }

      // Every path through this method publishes a dictionary to this static property, either here
      // or inside CreateStandardProjectLanguages.
      GrafProDpTextProperties.SupportedProjectLang = dicDefSupportedLanguage;
    }

    /// <summary>
    /// Creates the standard project languages ( de, en ).
    /// </summary>
    /// <param name="dicDefSupportedLanguage">The dic def supported language.</param>
    private void CreateStandardProjectLanguages(Dictionary<string, KeyValuePair<bool, string>> dicDefSupportedLanguage)
    {
      // Adds German and English, both active, to the dictionary passed in and then publishes it as
      // the supported project languages.
      dicDefSupportedLanguage.Add("deu", new KeyValuePair<bool, string>(true, "de"));
      dicDefSupportedLanguage.Add("eng", new KeyValuePair<bool, string>(true, "en"));
      GrafProDpTextProperties.SupportedProjectLang = dicDefSupportedLanguage;
    }

    /// <summary>
    /// Has the project language.
    /// </summary>
    /// <param name="strLangID">The string lang ID.</param>
    /// <returns></returns>
    private bool HasProjectLanguage(string strLangID)
    {
      // Stays null when the project has no "$SelectedLanguages" property or that property has no
      // "Wert" item, and in that case the result is false.
      string[] colLang = null;
      // If Globals.ProjektInfo is not an SaProjektInfo, no language counts as selected.
      SaProjektInfo prjInfo = Globals.ProjektInfo as SaProjektInfo;
      if (prjInfo != null)
      {
        SaProperty propLangSelection = prjInfo.Eigenschaften.FindBezeichnung("$SelectedLanguages");

        if (propLangSelection != null)
        {
          if (propLangSelection.GetItem("Wert") != null)
          {
            // The stored value is a semicolon-separated list. Entries are compared as split,
            // without trimming, so "da; fr" matches "da" but not "fr".
            colLang = propLangSelection.GetItem("Wert").Wert.Split(';');
          }
        }


        if (colLang != null)
        {
          foreach (string at in colLang)
          {
            // The comparison ignores case, so a stored "DA" matches "da".
            if (at.Equals(strLangID, StringComparison.OrdinalIgnoreCase))
              return true;
          }
        }
      }
      // Reached when there is no project info, no selection list, or no matching entry.
      return false;
    }

    /// <summary>
    /// Creates the culture info strings ( de / en ...).
    /// </summary>
    /// <param name="strLanguage">The string language.</param>
    /// <returns></returns>
    private string CreateCultureInfoString(string strLanguage)
    {
      // Upper-casing has no effect on the result because every StartsWith below ignores case. For
      // example, " English " trims to "ENGLISH" and gives "en", "dk" gives "da", and anything
      // unrecognised gives "de". A null argument throws at Trim.
      string strLangReal = strLanguage.Trim().ToUpper();

      // deutsch
      if (strLangReal.StartsWith("deu", StringComparison.OrdinalIgnoreCase))
        return "de";
      // englisch
      if (strLangReal.StartsWith("eng", StringComparison.OrdinalIgnoreCase))
        return "en";
      // daenisch
      if (strLangReal.StartsWith("dk", StringComparison.OrdinalIgnoreCase))
        return "da";

      // Default deutsch
      return "de";
    }

    #endregion

    #region GrafPro Licence

    /// <summary>
    /// Does the install licence.
    /// </summary>
    private void DoInstallLicence()
    {
      // Any exception from the dialog, the delete or the copy is shown in a message box and ends
      // the method; the licence is then not re-read.
      try
      {
        // The installed licence always lives in the application start directory under a fixed
        // name.
        string strLicFile = System.IO.Path.Combine(Application.StartupPath, "GrafPro.lic");

        // Wenn GrafPro.lic bereits installiert ist, wird sie zurückgesetzt
        OpenFileDialog openFileDialog = new OpenFileDialog();

        openFileDialog.Title = LangUtils.Translate("GrafPro.LicenceInstall_Title");
        openFileDialog.Filter = LangUtils.Translate("GrafPro.LicenceInstall_Filtertext") + " (*.lic)|*.lic";
        openFileDialog.FilterIndex = 1;
        openFileDialog.InitialDirectory = Application.StartupPath;
        openFileDialog.RestoreDirectory = true;
        // Cancelling the dialog changes nothing.
        if (openFileDialog.ShowDialog() == DialogResult.OK)
        {
          string strNewLicFile = openFileDialog.FileName;

          // The old licence is deleted before the copy, and Copy is also told to overwrite, so an
          // existing file never blocks the install.
          if(File.Exists(strLicFile))
            File.Delete(strLicFile);

          File.Copy(strNewLicFile, strLicFile, true);

          string strSuccess = LangUtils.Translate("GrafPro.LicenceInstall_Erfolgreich");

          // The restart note is added only when Environment.OSVersion reports a major version of 6
          // or higher.
          if (Environment.OSVersion.Version.Major >= 6)
          {
            strSuccess += "\r\n\r\n" + LangUtils.Translate("GrafPro.LicenceInstall_RestartGrafPro");
          }

          MessageBox.Show(strSuccess, LangUtils.Translate("GrafPro.FullTitle"));

          //  Lizenz neu bestimmen: ( Wert, ZG, Lic-Status, User )
          HandleGrafProLicence();
        }
      }
      catch (System.Exception ex)
      {
        // The message is built from the raw exception text with a fixed prefix and is not
        // translated.
        MessageBox.Show("ERROR DoInstallLicence(): " + ex.Message);
        return;
      }
    }

    /// <summary>
    /// Handles the graf pro licence.
    /// </summary>
    private bool HandleGrafProLicence()
    {
      // Demo defaults are set first, so a missing file, or one for which GetLicInfo returns null,
      // leaves demo mode with level "0", one central device and no user.
      Globals.LicText = LangUtils.Translate("$DemoMode"); ;
      Globals.LicUser = "";
      Globals.LicWert = "0";
      Globals.LicZG = "1";

      // The same path that DoInstallLicence writes to.
      string strLicFile = System.IO.Path.Combine(Application.StartupPath, "GrafPro.lic");

      if (File.Exists(strLicFile))
      {
        // Lizenz prüfen
        string strGPWert;
        // The licence contents come back as a property with named items; only LizenzStufe,
        // AnzahlZentralGeraete and User are read below.
        SaProperty propLicInfo = GProLic.Main.GetLicInfo(out strGPWert, strLicFile);

        if (propLicInfo != null)
        {
          // An empty item keeps the default set above, so a licence without a level stays at "0".
          string strLicInfoWert = propLicInfo.GetItemValue("LizenzStufe").Trim();
          if (strLicInfoWert.Length > 0)
            Globals.LicWert = strLicInfoWert;

          string strLicInfoZG = propLicInfo.GetItemValue("AnzahlZentralGeraete").Trim();
          if (strLicInfoZG.Length > 0)
            Globals.LicZG = strLicInfoZG;

          string strLicStatus = "$DemoMode";
          // The level is mapped to a status key: 1 and 2 give the limited variants, 3 or more
          // gives unlimited, and anything else keeps "$DemoMode". For example, "2" gives
          // "$LicenceWithLimit2".
          int iLizenz = GpConvert.ToInt(strLicInfoWert);

          if (iLizenz == 1)
            strLicStatus = "$LicenceWithLimit1";
          else if (iLizenz == 2)
            strLicStatus = "$LicenceWithLimit2";
          else if (iLizenz >= 3)
            strLicStatus = "$LicenceWithoutLimit";

          // Here the status is stored as its "$" key, whereas the default above is stored already
          // translated.
          Globals.LicText = strLicStatus;

          // The user is copied only when the level item was non-empty.
          string strUser = propLicInfo.GetItemValue("User").Trim();
          if (strLicInfoWert.Length > 0)
            Globals.LicUser = strUser;
        }
      }

      // The title is rebuilt after every licence evaluation so it reflects the new state.
      this.SetMainTitle(IXRIRIO.GrafPro.Daten.CurrentProjektName);

      // The result is true on every path.
      return true;
    }
    #endregion

    #region Navigate

    /// <summary>
    /// Create im Menu 'Navigieren' mit Untermenues
    /// </summary>
    /// <param name="oMenu"></param>
    /// <param name="col"></param>
    private void CreateNavigateMenu(object oMenu, ToolStripItemCollection col)
    {
      // Builds four navigation entries. Each gets its own drop-down selector: DropDownOpening is
      // wired to the handler that fills the list, and the selector's DoAction to the handler that
      // navigates to the chosen item.
      ToolStripMenuItem itemGotoFBEx = new System.Windows.Forms.ToolStripMenuItem();
      ToolStripMenuItem itemGotoSignaleEx = new System.Windows.Forms.ToolStripMenuItem();
      ToolStripMenuItem itemGotoParamEx = new System.Windows.Forms.ToolStripMenuItem();
      ToolStripMenuItem itemGotoCommentEx = new System.Windows.Forms.ToolStripMenuItem();

      // Reused for each entry, but a new container is created each time, so no two entries share a
      // selector.
      ToolStripDropDownContainer ddContainer = null;

      // FB ..........................................................................
      ddContainer = new ToolStripDropDownContainer();
      // The FB selector reports a choice through toolStripGotoFbEx_Navigate.
      ddContainer.Selector.DoAction += new OnActionDpSelector(toolStripGotoFbEx_Navigate);
      // 
      itemGotoFBEx.DropDown = ddContainer;
      // Item names are set explicitly so the entries can be found by Name in the collection.
      itemGotoFBEx.Name = "toolStripGotoFbEx";
      itemGotoFBEx.Text = LangUtils.Translate("GrafPro.Navi_FB");
      itemGotoFBEx.DropDownOpening += new System.EventHandler(toolStripGotoFbEx_DropDownOpening);

      // Entries are appended in the order FB, signals, parameters, comments, which is the order
      // they appear in the menu.
      col.Add(itemGotoFBEx);

      // Signale .....................................................................
      ddContainer = new ToolStripDropDownContainer();
      // Signals use their own navigate and opening handlers, wired the same way as the FB entry.
      ddContainer.Selector.DoAction += new OnActionDpSelector(toolStripGotoSignaleEx_Navigate);
      // 
      itemGotoSignaleEx.DropDown = ddContainer;
      itemGotoSignaleEx.Name = "toolStripGotoSignaleEx";
      itemGotoSignaleEx.Text = LangUtils.Translate("GrafPro.Navi_Sig");
      itemGotoSignaleEx.DropDownOpening += new System.EventHandler(toolStripGotoSignaleEx_DropDownOpening);

      col.Add(itemGotoSignaleEx);

      // Parameter ...................................................................
      ddContainer = new ToolStripDropDownContainer();
      // Parameters follow the same wiring with their own handlers.
      ddContainer.Selector.DoAction += new OnActionDpSelector(toolStripGotoParamEx_Navigate);
      // 
      itemGotoParamEx.DropDown = ddContainer;
      itemGotoParamEx.Name = "toolStripGotoParamEx";
      itemGotoParamEx.Text = LangUtils.Translate("GrafPro.Navi_Par");
      itemGotoParamEx.DropDownOpening += new System.EventHandler(toolStripGotoParamEx_DropDownOpening);

      col.Add(itemGotoParamEx);

      // Kommantare ...................................................................
      ddContainer = new ToolStripDropDownContainer();
      // Comments follow the same wiring with their own handlers.
      ddContainer.Selector.DoAction += new OnActionDpSelector(toolStripGotoCommentEx_Navigate);
      // 
      itemGotoCommentEx.DropDown = ddContainer;
      itemGotoCommentEx.Name = "toolStripGotoCommentEx";
      itemGotoCommentEx.Text = LangUtils.Translate("GrafPro.Navi_Comment");
      itemGotoCommentEx.DropDownOpening += new System.EventHandler(toolStripGotoCommentEx_DropDownOpening);

      col.Add(itemGotoCommentEx);
    }

    #endregion

    #region Current CPUs ( Zentralgeraete ) im Projekt berechnen

    /// <summary>
    /// Calcs the current CPUs.
    /// </summary>
    /// <returns></returns>
    private int CalcCurrentCPUs()
    {
      // Returns 0 when no project is loaded; otherwise the count comes from the static
      // HwInfo.CpuListe and not from the project object.
      int iSuccess = 0;

      Anlage prj = Daten.CurrentProjekt;
      if (prj != null)
      {
        iSuccess = HwInfo.CpuListe.Count;
      }

      return iSuccess;
    }

    #endregion

    #region IOs alle Zuordnungen prüfen - 50101

    /// <summary>
    /// Checks the assoc H wto pm.
    /// </summary>
    /// <returns></returns>
    private bool CheckAssocHWtoPM()
    {
      // Always reports false.
      return false;
    }

    #endregion

    #region EigenName auf IO-Ebene verändert:

    /// <summary>
    /// EaChangeds the specified sh.
    /// </summary>
    /// <param name="sh">The sh.</param>
    private void EaChanged(SaSubHint sh)
    {
      // Collects every message from the renaming pass, including any exception text, for the
      // single dialog shown at the end.
      StringBuilder sbMissingDP = new StringBuilder();

      // Times the whole update for the debug trace written after the try block.
      IXRIRIO.E33_Utils.Timer.Stopwatch stw = new IXRIRIO.E33_Utils.Timer.Stopwatch();
      stw.Start();
      try
      {
        // Station im der MANS ermitteln:
        CpuInfo cpu = HwInfo.FindCpuById((int)sh.ID);
        // If no CPU matches the hint's ID, no data is touched; only the timing trace runs.
        if (cpu != null)
        {
          Anlage prj = Daten.CurrentProjekt;
          HwInfo hw = new HwInfo();

          // The hint data is expected to be a Hashtable keyed by PIO. If it is missing or of
          // another type, no EA passes the check below and nothing is changed.
          Hashtable htPioChg = sh.Daten as Hashtable;

          // alle EAs hier ..
          List<EaInfo> list = hw.FindLinkedEa(cpu.Station, uint.MaxValue);

          // alle DP-Knoten einlesen die im System verwendet werden: 
          Hashtable htDpTabOfEas = new Hashtable();
          // The Hashtable serves as a set of distinct FB IDs with null values, so each FB is
          // fetched only once in the bulk lookup that follows.
          foreach (EaInfo ea in list)
          {
            if (!htDpTabOfEas.ContainsKey(ea.FbID))
              htDpTabOfEas.Add(ea.FbID, null);
          }

          // alle FBs ziehen
          Hashtable hFbDP = prj.FbCfg.FB.GetAllFBsInTabIds(htDpTabOfEas);
          // Counts every data point change; the project is stored only if it is above zero.
          int idxEa = 0;
          foreach (EaInfo ea in list)
          {
            // Only EAs whose PIO appears in the hint are processed.
            if (htPioChg != null && htPioChg.ContainsKey(ea.PIO))
            {

              // Fb in der FB-Tabelle finden
              CSaGPItemFunktionsbaustein fb = hFbDP[ea.FbID] as CSaGPItemFunktionsbaustein;
              // Set whenever the FB takes a new name, which makes the uniqueness check below run.
              bool bScAdptNameEA = false;

              // If another FB already uses the new proper name, the FB gets its generated default
              // name and a message is recorded; otherwise it takes the EA's name.
              if (ea.Eigenname != fb.Name)
              {
                // Eigenname war geändert: Eigenname in Fb-Tabelle übernehmen wenn nicht vorhanden
                ArrayList colFBs = prj.FbCfg.FB.FindName(ea.Eigenname);
                if (colFBs.Count > 0)
                {
                  sbMissingDP.AppendLine(LangUtils.Translate("GrafPro.Meldung.Text1"));
                  fb.Name = SymbTabValue.CreateIoFBDefaultName(fb.ID, fb.IDBibFb);
                }
                else
                  fb.Name = ea.Eigenname;

                bScAdptNameEA = true;

              }

              // IO-Objekte für IOs holen / anpassen: 
              List<IoAutoCfgObj> objIOs = GP_Main.XmlObjFactory.SaIOCircuit.CreateListAutoCfgObj(prj, fb, ea);

              // A negative result from FindUniqueNameWithTab drops the IO list, so no data point
              // is updated and message Text2 is recorded. A positive result records Text3 but
              // still applies the updates.
              if (bScAdptNameEA)
              {

                int iScchIOConf = prj.FbCfg.FindUniqueNameWithTab(objIOs);
                if (iScchIOConf < 0)
                {
                  objIOs = null;
                  sbMissingDP.AppendLine(LangUtils.Translate("GrafPro.Meldung.Text2"));
                }
                else if (iScchIOConf > 0)
                {
                  sbMissingDP.AppendLine(LangUtils.Translate("GrafPro.Meldung.Text3"));
                }
              }

              if (objIOs != null && objIOs.Count > 0)
              {
                // jetzt alle Datenpunkte von objIOs überarbeiten ...
                foreach (IoAutoCfgObj cfgIO in objIOs)
                {
                  // Data points that are not found, or are not IBACnet_Object, are skipped.
                  IBACnet_Object dp = prj.FbCfg.DP((uint)cfgIO.IdDP) as IBACnet_Object;
                  if (dp != null)
                  {
                    // Renaming and description updates here apply only when the IO object allows
                    // port name changes.
                    if (cfgIO.CanChgPortName)
                    {

                      // Datenpunkt-Name kann sich geändert haben aber nur wenn noch der Defaultwert verwendet wird: 
                      // ansonst bleibt der DP unverändert.
                      if (dp.Object_Name != cfgIO.PortName)
                      {
                        // A name is replaced only if it still looks generated, meaning it ends
                        // with the port designation or equals the default name for its identifier;
                        // otherwise a name chosen by the user is kept.
                        if (dp.Object_Name.EndsWith(cfgIO.PortBezeichnung) || dp.Object_Name == SymbTabValue.CreateDpDefaultName(dp.Object_Identifier))
                        {
                          dp.Object_Name = cfgIO.PortName;
                          idxEa++;
                        }
                      }
                      // Each changed field adds to idxEa separately, so one data point can count
                      // more than once.
                      if (dp.Object_Description != cfgIO.Comment)
                      {
                        dp.Object_Description = cfgIO.Comment;
                        idxEa++;
                      }
                    }

                    // Dimension and state-text updates depend on ChgDimText and not on
                    // CanChgPortName.
                    if (cfgIO.ChgDimText)
                    {
                      // Wraps the data point's property string so single attributes can be set and
                      // then written back with BuildPropertyString.
                      Ixririo_BACnetXmlAtt sca = new Ixririo_BACnetXmlAtt(dp.Properties);
                      if (dp.Object_Type == BACnet_Object_Type.ANALOG_VALUE)
                      {
                        // Analog values get only the unit from the IO dimension.
                        sca.SetBACnetProp(cfgIO.Dimension, "Units");
                        dp.Properties = sca.BuildPropertyString();
                        idxEa++;
                      }
                      else if (dp.Object_Type == BACnet_Object_Type.BINARY_VALUE)
                      {
                        // Binary values get the two state texts.
                        sca.SetBACnetProp(cfgIO.ES0, "txt0");
                        sca.SetBACnetProp(cfgIO.ES1, "txt1");
                        dp.Properties = sca.BuildPropertyString();
                        idxEa++;
                      }
                      else if (dp.Object_Type == BACnet_Object_Type.MULTISTATE_VALUE)
                      {
                        // Multistate values are set to two states carrying the same two texts as a
                        // binary value.
                        sca.SetBACnetProp("2", "states");
                        sca.SetBACnetProp(cfgIO.ES0, "txt0");
                        sca.SetBACnetProp(cfgIO.ES1, "txt1");
                        dp.Properties = sca.BuildPropertyString();
                        idxEa++;
                      }

                      // Repeats the description update for IOs that skip the port-name branch;
                      // when it has already been set, the equality check prevents a second count.
                      if (dp.Object_Description != cfgIO.Comment)
                      {
                        dp.Object_Description = cfgIO.Comment;
                        idxEa++;
                      }
                    }


                  }
                }
              }
            }
          }

          // Stores once for the whole pass rather than once per data point.
          if (idxEa > 0)
            prj.store("Properties IO");

          // Updaten DBView
          Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.DatenAssistentAnhalten, (string)null));
        }
      }

      catch (Exception ex)
      {
        // Exceptions are not rethrown; their message joins the dialog text, and any changes made
        // before the failure stay in memory unstored.
        sbMissingDP.AppendLine(ex.Message);
      }


      // The elapsed time is formatted with three decimals for the trace line.
      string strProtokoll = stw.GetSplitTimeInMilliseconds().ToString("f3");
      GProTraceMsg.Debug.Send("EigennameChanged [" + strProtokoll + " ms]");

      // The dialog appears only when at least one message or error was recorded.
      if (sbMissingDP.Length > 0)
      {
        FormShowRTF dlgMissingDp = new FormShowRTF(LangUtils.Translate("GrafPro.AenderungEigenname"),
                                               LangUtils.Translate("GrafPro.AenderungEigennameHeader"),
                                               sbMissingDP.ToString());
        dlgMissingDp.ShowDialog();

      }
    }
    #endregion
  }
}
