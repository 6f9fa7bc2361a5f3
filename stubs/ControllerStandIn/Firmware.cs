// Stand-in for the controller device, written for this project: the firmware update. The program
// uploads update_*.enc by FTP into the controller's update folder; the stand-in "installs" it and
// writes the progress where the program reads it (progress_bar.log, first line
// "[ | <percent>% done | <text> ]").
using System;
using System.Globalization;
using System.IO;
using System.Threading;

namespace ControllerStandIn
{
  static class Firmware
  {
    internal static void Run(string strFtpRoot)
    {
      string strUpdate = Path.Combine(strFtpRoot, "mnt/sd_mmc/install_enc/update");
      string strLog = Path.Combine(strFtpRoot, "mnt/sd_mmc/install_enc/log");
      while (true)
      {
        Thread.Sleep(500);
        if (!Directory.Exists(strUpdate)) continue;
        foreach (string strFile in Directory.GetFiles(strUpdate, "update_*.enc"))
        {
          Console.WriteLine("firmware update " + Path.GetFileName(strFile));
          Directory.CreateDirectory(strLog);
          for (int p = 0; p <= 100; p += 20)
          {
            File.WriteAllText(Path.Combine(strLog, "progress_bar.log"),
              string.Format(CultureInfo.InvariantCulture, "[ | {0,6:F2}% done | {1} ]\n", p, p < 100 ? "Installing firmware update." : "Update finished."));
            Thread.Sleep(1000);
          }
          File.Delete(strFile);
        }
      }
    }
  }
}
