using System;
using System.IO;
using IXRIRIO.E33_Utils.GrafPro;

namespace IXRIRIO.E33_Utils
{
  /// <summary>
  /// The folders the main program uses: its own data beside the executable (language texts,
  /// documents, firmware, web fonts) and the data of the plant in work inside the plant's folder
  /// (logs and backups per station, parameter exports, lists).
  /// </summary>
  public static partial class DriveUtil
  {
    private static string m_strUserProzessviewBibPfad = "";

    /// <summary>The language files (GrafProLang.xml, GrafProLangTemplate.xml, ...).</summary>
    public static string LanguagePfad()
    {
      return Path.Combine(ProgrammPfad(), "Language");
    }

    /// <summary>The program's documents (help PDFs).</summary>
    public static string DokumentenPfad()
    {
      return Path.Combine(ProgrammPfad(), "Dokumente");
    }

    /// <summary>The firmware update files (*.wup).</summary>
    public static string FirmwarePfad()
    {
      return Path.Combine(ProgrammPfad(), "Firmware");
    }

    /// <summary>The program's data templates (e.g. one folder per web terminal).</summary>
    public static string DatenPfad()
    {
      return Path.Combine(ProgrammPfad(), "Daten");
    }

    /// <summary>The fonts the web and process-view files name.</summary>
    public static string WebFonts
    {
      get { return Path.Combine(ProgrammPfad(), "WebFonts"); }
    }

    /// <summary>The user's process-view library; "" when none is set.</summary>
    public static string UserProzessviewBibPfad()
    {
      return m_strUserProzessviewBibPfad;
    }

    public static void SetUserProzessviewBibPfad(string strPfad)
    {
      m_strUserProzessviewBibPfad = strPfad ?? "";
    }

    /// <summary>
    /// The folder of the plant in work (the plant's folder in the plants' folder when the plant
    /// did not name one).
    /// </summary>
    public static string ProjektPfad()
    {
      if (!string.IsNullOrEmpty(Globals.ProjektPfad))
        return Globals.ProjektPfad.TrimEnd('\\', '/');
      return ProjektDirectoryVorlage(Globals.AnlageName);
    }

    /// <summary>A sub-folder of the named plant's folder.</summary>
    public static string ProjektSubDir(string strAnlage, string strSubDir)
    {
      return Path.Combine(ProjektDirectoryVorlage(strAnlage), strSubDir ?? "");
    }

    /// <summary>Where a plant is saved to when the program ends by an error (restored at the next start).</summary>
    public static string ExceptionDumpPfad()
    {
      return Path.Combine(AnlagenPfad(), "ExceptionDump");
    }

    /// <summary>The parameter exports of the plant in work.</summary>
    public static string ExportParaPfad()
    {
      return Path.Combine(ProjektPfad(), "ParaExport");
    }

    /// <summary>The folder of one parameter export run (named after its time).</summary>
    public static string ExportParaPfad(DateTime dt)
    {
      return Path.Combine(ExportParaPfad(), dt.ToString("yyyyMMdd_HHmmss"));
    }

    /// <summary>The Modbus slave profiles of the plant in work.</summary>
    public static string ModbusProjPath()
    {
      return Path.Combine(ProjektPfad(), "Modbus");
    }

    /// <summary>The backups (symbol tables, configuration files) of a station of the plant in work.</summary>
    public static string BackupPfad(uint uiStation)
    {
      return Path.Combine(Path.Combine(ProjektPfad(), "Backup"), uiStation.ToString());
    }

    /// <summary>The logs of the plant in work.</summary>
    public static string LogPfad()
    {
      return Path.Combine(ProjektPfad(), "Log");
    }

    /// <summary>The logs of a station of the plant in work.</summary>
    public static string LogPfad(uint uiStation)
    {
      return Path.Combine(LogPfad(), uiStation.ToString());
    }

    /// <summary>The station's log file (full path).</summary>
    public static string LogFilename(uint uiStation)
    {
      return Path.Combine(LogPfad(uiStation), "Station" + uiStation + ".log");
    }

    /// <summary>The station's previous log file (full path).</summary>
    public static string LogFilename_m1(uint uiStation)
    {
      return Path.Combine(LogPfad(uiStation), "Station" + uiStation + "_m1.log");
    }

    /// <summary>Deletes everything inside the folder; the folder itself stays.</summary>
    public static void DeleteAllSubfolders(string strPfad)
    {
      DirectoryInfo di = new DirectoryInfo(strPfad);
      if (!di.Exists) return;
      foreach (FileInfo fi in di.GetFiles())
        fi.Delete();
      foreach (DirectoryInfo sub in di.GetDirectories())
        sub.Delete(true);
    }
  }
}
