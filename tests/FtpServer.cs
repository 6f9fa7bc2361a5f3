/*
 * Runs a real vsftpd process for the tests. The constructor builds a temporary directory that
 * holds the anonymous root, with the controller's folder tree under it, and an empty folder. It
 * then sets the permissions, picks a free loopback port, writes the config, starts the process and
 * waits until the port accepts connections. Root and Port can be used once the constructor has
 * returned. PathOf maps a remote path to the local file, so tests can check uploads on disk.
 * Dispose stops the process and removes the whole directory.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GrafPro.Tests
{
  /// <summary>
  /// The FTP server of a controller for the tests: Debian's vsftpd, started with a config file of
  /// its own on a free port of 127.0.0.1, anonymous access (no password) to a temporary root that
  /// holds the controller's folders.
  /// </summary>
  internal sealed class FtpServer : IDisposable
  {
    private Process m_proc;
    public string Root;
    public int Port;
    private string m_strDir;

    public FtpServer()
    {
      // The "N" format of a new GUID gives a unique folder, so parallel runs do not share a root.
      m_strDir = Path.Combine(Path.GetTempPath(), "GrafProFtp_" + Guid.NewGuid().ToString("N"));
      Root = Path.Combine(m_strDir, "root");
      // This empty folder is the secure_chroot_dir named in the config.
      Directory.CreateDirectory(Path.Combine(m_strDir, "empty"));
      foreach (string strSub in new string[] { "mnt/www/wctrl", "mnt/www/prozessview", "mnt/dataflash/anlage", "mnt/dataflash/config", "mnt/sram/dat",
        "mnt/sd_mmc/install_enc/update", "mnt/sd_mmc/install_enc/log" })
        Directory.CreateDirectory(Path.Combine(Root, strSub));
      // the anonymous root itself must not be writable; its folders are
      Run("chmod", "755 " + m_strDir + " " + Root);
      // Mode 777 on the whole tree lets anonymous uploads and mkdir succeed whatever user vsftpd
      // writes as.
      Run("chmod", "-R 777 " + Path.Combine(Root, "mnt"));

      // Port 0 lets the system pick a free port; the listener is stopped so vsftpd can bind that
      // port itself.
      TcpListener l = new TcpListener(IPAddress.Loopback, 0);
      l.Start();
      Port = ((IPEndPoint)l.LocalEndpoint).Port;
      l.Stop();

      string strConf = Path.Combine(m_strDir, "vsftpd.conf");
      File.WriteAllText(strConf, string.Join("\n", new string[] {
        "listen=YES", "listen_ipv6=NO", "listen_address=127.0.0.1", "listen_port=" + Port, "background=NO",
        "anonymous_enable=YES", "local_enable=NO", "no_anon_password=YES", "anon_root=" + Root,
        "write_enable=YES", "anon_upload_enable=YES", "anon_mkdir_write_enable=YES", "anon_other_write_enable=YES",
        "anon_world_readable_only=NO", "anon_umask=022", "pasv_enable=YES", "connect_from_port_20=NO",
        "seccomp_sandbox=NO", "isolate=NO", "isolate_network=NO", "secure_chroot_dir=" + Path.Combine(m_strDir, "empty"),
        "xferlog_enable=NO", "dirmessage_enable=NO", "use_localtime=NO", "" }));

      // With background=NO vsftpd stays in the foreground, so m_proc is the server itself and
      // killing it stops the server.
      m_proc = Process.Start(new ProcessStartInfo("/usr/sbin/vsftpd", strConf) { UseShellExecute = false });
      // Up to 100 attempts 50 ms apart, about five seconds; the first connection that succeeds
      // ends the constructor.
      for (int i = 0; i < 100; i++)
      {
        try
        {
          using (TcpClient c = new TcpClient("127.0.0.1", Port))
            return;
        }
        catch (SocketException)
        {
          Thread.Sleep(50);
        }
      }
      throw new InvalidOperationException("vsftpd does not answer on port " + Port);
    }

    /// <summary>
    /// Run waits for each chmod to finish, so the permissions are in place before vsftpd starts.
    /// </summary>
    private static void Run(string strCmd, string strArgs)
    {
      using (Process p = Process.Start(new ProcessStartInfo(strCmd, strArgs) { UseShellExecute = false }))
        p.WaitForExit();
    }

    public string PathOf(string strRemote)
    {
      // Leading slashes are trimmed because Path.Combine would otherwise return the rooted remote
      // path unchanged; "/mnt/sram/dat" becomes Root/mnt/sram/dat.
      return Path.Combine(Root, strRemote.TrimStart('/'));
    }

    public void Dispose()
    {
      try
      {
        // An InvalidOperationException from the process is swallowed, so the directory is still
        // deleted.
        if (!m_proc.HasExited) m_proc.Kill();
        m_proc.WaitForExit(5000);
      }
      catch (InvalidOperationException)
      {
      }
      try { Directory.Delete(m_strDir, true); } catch (IOException) { }
    }
  }
}
