// Stand-in for the controller device (automation station) that GrafPro talks to, written for this
// project. It listens on 127.0.0.1 and answers the command channel of lib/IXRIRIO.GrafPro.Socket
// (frames and commands: see the top of lib/IXRIRIO.GrafPro.Socket/StationConnection.cs). One process
// stands in for every controller whose address is 127.0.0.1; it keeps the state of each station
// number apart (Controller.cs), in memory only.
//
//   mono ControllerStandIn.exe [--port N] [--version V] [--revision R] [--modules FILE] [--ftp-root DIR]
//
//   --port      TCP port (default 50200, the default of the program's setting TcpSocketPort)
//   --version   firmware version in the status (section Modulversion, default 9.99)
//   --revision  firmware revision in the status (Revision=(R), default 9999)
//   --modules   text file of status sections added to every status answer (the I/O modules the
//               controller has, sections 0x82......)
//   --ftp-root  root folder of the FTP server that serves the controller's files: an uploaded
//               firmware update (mnt/sd_mmc/install_enc/update/update_*.enc) is "installed": its
//               progress is written to mnt/sd_mmc/install_enc/log/progress_bar.log; the symbol
//               tables are kept there (mnt/dataflash/anlage/symtab_bin, mnt/sram/dat/symtab_dynamic)
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace ControllerStandIn
{
  static class Program
  {
    const int HEAD = 24;

    static int Main(string[] args)
    {
      int iPort = 50200;
      string strFtpRoot = null;
      for (int i = 0; i + 1 < args.Length; i += 2)
      {
        switch (args[i])
        {
          case "--port": iPort = int.Parse(args[i + 1]); break;
          case "--version": Controller.Version = args[i + 1]; break;
          case "--revision": Controller.Revision = args[i + 1]; break;
          case "--modules": Controller.Modules = File.ReadAllText(args[i + 1]).Replace("\r\n", "\n"); break;
          case "--ftp-root": strFtpRoot = Controller.FtpRoot = args[i + 1]; break;
          default: Console.Error.WriteLine("unknown option " + args[i]); return 1;
        }
      }

      TcpListener listener = new TcpListener(IPAddress.Loopback, iPort);
      listener.Start();
      Console.WriteLine("Controller stand-in listening on 127.0.0.1:" + iPort);
      if (strFtpRoot != null)
        new Thread(() => Firmware.Run(strFtpRoot)) { IsBackground = true }.Start();

      while (true)
      {
        TcpClient client = listener.AcceptTcpClient();
        new Thread(Serve) { IsBackground = true }.Start(client);
      }
    }

    /// <summary>
    /// Answers the frames of one connection until the program closes it.
    /// </summary>
    static void Serve(object o)
    {
      using (TcpClient client = (TcpClient)o)
      {
        try
        {
          NetworkStream stream = client.GetStream();
          while (true)
          {
            byte[] len = ReadExact(stream, 4);
            if (len == null) break;
            int n = BitConverter.ToInt32(len, 0);
            if (n < HEAD) break;
            byte[] body = ReadExact(stream, n);
            if (body == null) break;

            uint uiStation = BitConverter.ToUInt32(body, 8);
            uint uiCmd = BitConverter.ToUInt32(body, 16);
            byte[] data = new byte[n - HEAD];
            Array.Copy(body, HEAD, data, 0, data.Length);

            int iStatus;
            byte[] answer;
            Controller ctl = Controller.Get(uiStation);
            lock (ctl) answer = ctl.Handle(uiCmd, data, out iStatus);
            Console.WriteLine("station {0}: command {1}, {2} bytes -> {3} bytes{4}", uiStation, uiCmd, data.Length, answer.Length, iStatus != 0 ? " (error " + iStatus + ")" : "");

            byte[] frame = new byte[4 + HEAD + answer.Length];
            BitConverter.GetBytes(HEAD + answer.Length).CopyTo(frame, 0);
            Array.Copy(body, 0, frame, 4, 20);               // TN, station, ticks, command
            BitConverter.GetBytes(iStatus).CopyTo(frame, 24);
            answer.CopyTo(frame, 4 + HEAD);
            stream.Write(frame, 0, frame.Length);
          }
        }
        catch (IOException) { }
        catch (SocketException) { }
      }
    }

    static byte[] ReadExact(NetworkStream stream, int n)
    {
      byte[] buf = new byte[n];
      for (int iPos = 0; iPos < n; )
      {
        int iRead = stream.Read(buf, iPos, n - iPos);
        if (iRead <= 0) return null;
        iPos += iRead;
      }
      return buf;
    }
  }
}
