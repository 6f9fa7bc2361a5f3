using System;
using System.Collections.Generic;
using System.IO;
using GProHwUtils.UploadViaFtp.Helper;
using IXRIRIO.GrafPro.Ftp;

namespace IXRIRIO.GrafPro.HwUtils.UploadViaFtp
{
  /// <summary>
  /// The firmware update of a 6610 controller, reached by its IP address (the station's FTP
  /// access of UploadFilesViaFtp): the update file goes to /mnt/sd_mmc/install_enc/update, the
  /// controller reports its progress in /mnt/sd_mmc/install_enc/log/progress_bar.log.
  /// </summary>
  public class UploadFiles_6610
  {
    private const string PFAD_UPDATE = "/mnt/sd_mmc/install_enc/update";
    private const string PFAD_LOG = "/mnt/sd_mmc/install_enc/log";

    private static FTP_Interface Login(string strIpAdr, int iLogAdr)
    {
      CpuProperties.Data cpu = CpuProperties.Create((uint)iLogAdr, false, null) ?? CpuProperties.Create(0, true, strIpAdr);
      if (cpu == null) throw new Exception("CPU not available");
      FTP_Interface ftp = cpu.SecInfo.GetFtpApplicationAccess("UploadFilesViaFtp", Registry.Daten.FTPtransmission_Timeout);
      if (ftp == null) throw new Exception("FTP-Instance not available");
      ftp.setRemoteHost(strIpAdr);
      ftp.login();
      if (!ftp.Connected) throw new Exception(ftp.Errors.Count > 0 ? ftp.Errors[0] : "Connection fails");
      ftp.setBinaryMode(true);
      return ftp;
    }

    private static string Fehler(FTP_Interface ftp)
    {
      return ftp.Errors.Count > 0 ? string.Join("\r\n", ftp.Errors) : "";
    }

    /// <summary>
    /// Uploads the update file and renames it to the name the controller installs; "" when done.
    /// </summary>
    public static string DoFirmwareUpdate(string strIpAdr, string strWupFile, string strOldName, string strNewName)
    {
      FTP_Interface ftp = null;
      try
      {
        ftp = Login(strIpAdr, 0);
        ftp.chdir(PFAD_UPDATE);
        ftp.upload(strWupFile);
        ftp.renameRemoteFile(strOldName, strNewName);
        string str = Fehler(ftp);
        ftp.close();
        return str;
      }
      catch (Exception e)
      {
        if (ftp != null) ftp.close();
        return e.Message;
      }
    }

    /// <summary>
    /// The files in the controller's update folder (an update runs while others than the *.WUP
    /// file are there); "" when read.
    /// </summary>
    public static string GetStatusFirmwareUpdate(out List<string> listFiles, string strIpAdr, int iLogAdr)
    {
      listFiles = null;
      FTP_Interface ftp = null;
      try
      {
        ftp = Login(strIpAdr, iLogAdr);
        listFiles = new List<string>(ftp.getFileList("*", PFAD_UPDATE, true));
        string str = Fehler(ftp);
        ftp.close();
        return str;
      }
      catch (Exception e)
      {
        if (ftp != null) ftp.close();
        return e.Message;
      }
    }

    /// <summary>
    /// The controller's progress log when it was written after the update started; "" when read.
    /// </summary>
    public static string GetProcessbarFirmwareUpdate(out MemoryStream msFile, string strIpAdr, int iLogAdr, DateTime dtModulOnStartUpdate)
    {
      msFile = null;
      FTP_Interface ftp = null;
      try
      {
        ftp = Login(strIpAdr, iLogAdr);
        ftp.chdir(PFAD_LOG);
        DateTime dt = DateTime.MinValue;
        if (ftp.fileDate(ref dt, "progress_bar.log") && DateTime.Compare(dt.ToLocalTime(), dtModulOnStartUpdate) > 0)
          ftp.download("progress_bar.log", ref msFile, false);
        ftp.close();
        return "";
      }
      catch (Exception e)
      {
        if (ftp != null) ftp.close();
        return e.Message;
      }
    }
  }
}
