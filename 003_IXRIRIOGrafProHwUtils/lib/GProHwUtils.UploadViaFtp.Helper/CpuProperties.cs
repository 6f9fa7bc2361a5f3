using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using IXRIRIO.E33_Utils;
using IXRIRIO.GrafPro.Ftp;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.GrafPro.WmBibliothek;
using Newtonsoft.Json;

namespace GProHwUtils.UploadViaFtp.Helper
{
  /// <summary>
  /// A window that shows how the FTP access of an application went.
  /// </summary>
  public interface IWriteFtpResult
  {
    void WriteFtpResult(string strText);
  }

  /// <summary>
  /// Masks of file names: * any characters, ? one character; case is ignored.
  /// </summary>
  public static class PatternMatcher
  {
    public static bool StrictMatchPattern(string strMask, string strName)
    {
      if (strMask == null || strName == null) return false;
      string pattern = "^" + System.Text.RegularExpressions.Regex.Escape(strMask).Replace("\\*", ".*").Replace("\\?", ".") + "$";
      return System.Text.RegularExpressions.Regex.IsMatch(strName, pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
    }
  }

  /// <summary>
  /// What the program needs to know to reach a controller by FTP: its type, address and port,
  /// the formats it takes and its FTP access (secure or not, users, the folders of the
  /// applications, the files saved by a backup, the files a reset deletes). The access is part
  /// of the controller's library entry (section Ftp of its HW*.xml); the controller's property
  /// FtpPort names a port other than the section's. The properties of each controller reached
  /// are kept in a cache file (CpuProperties.json in the plants' folder, by IP address), so a
  /// controller can be reached by its address alone.
  /// </summary>
  public static class CpuProperties
  {
    public class Data
    {
      public string Geraetetyp = "";
      public string IpAdresse = "";
      public bool SupportCpuUtf8_JsonFormat = false;
      public bool SupportMultiLanguage_JsonFormat = false;
      /// <summary>The masks (item Wert) of the graphic files the controller shows; null = none.</summary>
      public List<SaProperty> SupportGrafikFiles = null;
      public SecureInfo SecInfo = null;

      public class UserPassword
      {
        public string UserName = "";
        public string Password = "";
      }

      /// <summary>An application of the FTP access: its user and folder on the controller.</summary>
      public class FtpApplication
      {
        public string Name = "";
        public string UserName = "";
        public string DefaultPath = "";
      }

      /// <summary>A file of the station: where it goes on the controller and with which user.</summary>
      public class FtpFileToPath
      {
        public string File = "";
        public string UserName = "";
        public string Path = "";
      }

      /// <summary>A file the backup copies from the controller to the PC (Required: also when missing).</summary>
      public class FtpBackupFile
      {
        public string File = "";
        public string UserName = "";
        public string PathCpu = "";
        public string PathPC = "";
        public bool Required = false;
      }

      /// <summary>A file (or with FilterMask a mask, or a list of masks) a reset to factory settings deletes.</summary>
      public class FtpFileToDel
      {
        public string File = null;
        public bool FilterMask = false;
        public List<string> RegExFilterList = null;
      }

      public class SecureInfo
      {
        /// <summary>True: FTPS (AUTH TLS), else plain FTP.</summary>
        public bool Secure = false;
        public int Port = 21;
        public List<UserPassword> Users = new List<UserPassword>();
        public List<FtpApplication> Applications = new List<FtpApplication>();
        public List<FtpFileToPath> Files = new List<FtpFileToPath>();
        public List<FtpBackupFile> ListFtpBackupFile = new List<FtpBackupFile>();
        public List<FtpFileToDel> ListFtpDelFileWE = new List<FtpFileToDel>();

        public FtpApplication GetFtpApp(string strApp)
        {
          return Applications.Find(a => a.Name == strApp);
        }

        public FtpFileToPath GetFtpPathFromFile(string strFile)
        {
          return Files.Find(f => string.Equals(f.File, strFile, StringComparison.OrdinalIgnoreCase));
        }

        public UserPassword GetPasswordFromUser(string strUser)
        {
          return Users.Find(u => u.UserName == strUser);
        }

        /// <summary>
        /// The FTP access of the application (logged in as its user, in its folder); null when
        /// the controller does not offer the application.
        /// </summary>
        public FTP_Interface GetFtpApplicationAccess(string strApp, int iTimeout, IWriteFtpResult wnd = null)
        {
          FtpApplication app = GetFtpApp(strApp);
          UserPassword up = app != null ? GetPasswordFromUser(app.UserName) : null;
          if (app == null || up == null)
          {
            if (wnd != null) wnd.WriteFtpResult("FTP: " + strApp + " not supported");
            return null;
          }
          FTP_Interface ftp = Secure ? (FTP_Interface)new FtpSecureV3() : new FtpClient(Port);
          if (iTimeout > 0) ftp.Timeout = iTimeout;
          ftp.setRemoteUser(up.UserName);
          ftp.setRemotePass(up.Password);
          ftp.DefaultPath = app.DefaultPath;
          if (wnd != null) wnd.WriteFtpResult("FTP" + (Secure ? "S" : "") + ": " + strApp + " (" + up.UserName + ")");
          return ftp;
        }

        /// <summary>
        /// "" when an FTP access can be made; else the reason (the FTPS component fails).
        /// </summary>
        public static string IsFtpInstanceFunctional()
        {
          try
          {
            FtpSecureV3 ftp = new FtpSecureV3();
            ftp.Dispose();
            return "";
          }
          catch (Exception e)
          {
            return "FTP: " + e.Message;
          }
        }
      }
    }

    private static string CacheFile()
    {
      return Path.Combine(DriveUtil.AnlagenPfad(), "CpuProperties.json");
    }

    private static Dictionary<string, Data> ReadCache()
    {
      try
      {
        if (File.Exists(CacheFile()))
          return JsonConvert.DeserializeObject<Dictionary<string, Data>>(File.ReadAllText(CacheFile())) ?? new Dictionary<string, Data>();
      }
      catch (Exception)
      {
      }
      return new Dictionary<string, Data>();
    }

    private static void WriteCache(Data data)
    {
      try
      {
        Dictionary<string, Data> cache = ReadCache();
        cache[data.IpAdresse] = data;
        File.WriteAllText(CacheFile(), JsonConvert.SerializeObject(cache, Newtonsoft.Json.Formatting.Indented));
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// The properties of the station's controller (kept in the cache), or with bFromCache those
    /// the cache holds for the IP address; null when neither is known.
    /// </summary>
    public static Data Create(uint uiStation, bool bFromCache, string strIpAdr = null)
    {
      if (bFromCache)
      {
        Data cached;
        return ReadCache().TryGetValue(strIpAdr ?? "", out cached) ? cached : null;
      }
      CpuInfo cpu = HwInfo.FindCpuByAdr(uiStation);
      if (cpu == null || cpu.Geraet == null) return null;
      Data data = Read(cpu.Geraet);
      WriteCache(data);
      return data;
    }

    private static Data Read(XML_Zentralgeraet zg)
    {
      Data data = new Data();
      data.Geraetetyp = zg.Geraetetyp;
      data.IpAdresse = zg.IpAdr;
      data.SecInfo = new Data.SecureInfo();
      string strFile = zg.FullXMLFilename;
      if (strFile.Length > 0 && File.Exists(strFile))
      {
        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.Load(strFile);
        XmlElement ftp = doc.DocumentElement["Ftp"];
        if (ftp != null)
          ReadFtp(data, ftp, zg.StationUInt);
      }
      int iPort = GpConvert.ToInt(zg.Eigenschaften.GetValue("FtpPort"));
      if (iPort > 0) data.SecInfo.Port = iPort;
      return data;
    }

    /// <summary>
    /// Reads the section Ftp of a controller's library entry:
    /// <code>
    /// &lt;Ftp Secure="0" Port="21" Utf8Json="1" MultiLanguageJson="1"&gt;
    ///   &lt;Benutzer Name="..." Passwort="..."/&gt;
    ///   &lt;Anwendung Name="UploadFilesViaFtp" Benutzer="..." Pfad="/"/&gt;
    ///   &lt;Datei Name="mbtcp.conf" Benutzer="..." Pfad="/mnt/dataflash/config" Zwingend="0"/&gt;
    ///   &lt;Loeschen Name="*_ETHERNET_.xml" Maske="1"/&gt;
    ///   &lt;Grafik Wert="PV_*.svg"/&gt;
    /// &lt;/Ftp&gt;
    /// </code>
    /// The files (Datei) are the ones a backup saves in the station's backup folder and that are
    /// uploaded again from there.
    /// </summary>
    private static void ReadFtp(Data data, XmlElement ftp, uint uiStation)
    {
      Data.SecureInfo sec = data.SecInfo;
      sec.Secure = GpConvert.ToBool(ftp.GetAttribute("Secure"));
      if (ftp.HasAttribute("Port")) sec.Port = GpConvert.ToInt(ftp.GetAttribute("Port"));
      data.SupportCpuUtf8_JsonFormat = GpConvert.ToBool(ftp.GetAttribute("Utf8Json"));
      data.SupportMultiLanguage_JsonFormat = GpConvert.ToBool(ftp.GetAttribute("MultiLanguageJson"));
      foreach (XmlNode node in ftp.ChildNodes)
      {
        XmlElement el = node as XmlElement;
        if (el == null) continue;
        string strName = el.GetAttribute("Name");
        string strUser = el.GetAttribute("Benutzer");
        string strPfad = el.GetAttribute("Pfad");
        switch (el.Name)
        {
          case "Benutzer":
            sec.Users.Add(new Data.UserPassword { UserName = strName, Password = el.GetAttribute("Passwort") });
            break;
          case "Anwendung":
            sec.Applications.Add(new Data.FtpApplication { Name = strName, UserName = strUser, DefaultPath = strPfad });
            break;
          case "Datei":
            sec.Files.Add(new Data.FtpFileToPath { File = strName, UserName = strUser, Path = strPfad });
            sec.ListFtpBackupFile.Add(new Data.FtpBackupFile { File = strName, UserName = strUser, PathCpu = strPfad,
              PathPC = DriveUtil.BackupPfad(uiStation), Required = GpConvert.ToBool(el.GetAttribute("Zwingend")) });
            break;
          case "Loeschen":
            Data.FtpFileToDel del = new Data.FtpFileToDel { File = strName, FilterMask = GpConvert.ToBool(el.GetAttribute("Maske")) };
            if (strName.Length == 0)
            {
              del.File = null;
              del.RegExFilterList = new List<string>(el.GetAttribute("Masken").Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
            }
            sec.ListFtpDelFileWE.Add(del);
            break;
          case "Grafik":
            if (data.SupportGrafikFiles == null) data.SupportGrafikFiles = new List<SaProperty>();
            data.SupportGrafikFiles.Add(new SaProperty(el));      // the mask is its item "Wert" (UploadFiles_66xx reads it so)
            break;
        }
      }
    }
  }
}
